// Item ids of the currencies the shop popups sell with (Item sheet: coin 1, diamond 2, mystic material 12).
public enum ConsumableEnum
{
    ShopGold = 1,
    ShopDiamond = 2,
    ShopCrystalPiece = 12,
}
