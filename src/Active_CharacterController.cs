/*
 * Keeps at most one character model and one buddy model under the scene's CharacterParent object,
 * destroying the old model each time another is shown. A model's prefab is found by the item
 * table's prefab name through the object manager. A missing parent or prefab leaves nothing shown.
 * The static index remembers the displayed character and falls back to the player's current
 * character while it is 0.
 */
using UnityEngine;
using RennoTro;

// Shows the chosen character and a buddy as models under the scene's "CharacterParent".
public class Active_CharacterController : MonoSingleton<Active_CharacterController>
{
    public static bool CharacterGachaUnLock;

    /// <summary>
    /// 0 means no character has been chosen; Awake resets it, so a new controller starts from the
    /// player's current character.
    /// </summary>
    private static int characterIndex;

    public bool ClickCharacterListItem;

    private GameObject characterParent;
    private GameObject displayedCharacter;
    private GameObject displayedBuddy;
    private int displayedBuddyId;

    // Until another is shown, the character shown is the player's main runner.
    public static int GetCharacterIndex()
    {
        if (characterIndex == 0)
        {
            characterIndex = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        }
        return characterIndex;
    }

    private void Awake()
    {
        characterIndex = 0;
    }

    public static void SetCharacterIndex(int charID)
    {
        characterIndex = charID;
        instance.setActive_DisplayedCharacter_Handler(true, charID);
    }

    public void setActive_DisplayedCharacter_Handler(bool active, int charID)
    {
        Destroy(displayedCharacter);
        // Passing false clears the shown character without showing another.
        displayedCharacter = active ? ShowModel(charID) : null;
    }

    public void ShowBuyBuddyShop(int itemId)
    {
        Destroy(displayedBuddy);
        displayedBuddy = ShowModel(itemId);
        displayedBuddyId = itemId;
    }

    public void OffBuddy(int itemId)
    {
        // Only the buddy currently shown is removed; any other id is ignored.
        if (displayedBuddyId == itemId)
        {
            Destroy(displayedBuddy);
            displayedBuddyId = 0;
        }
    }

    public void SetDisplayedCharacterParentActive(bool active)
    {
        GameObject parent = GetCharacterParent();
        if (parent != null)
        {
            parent.SetActive(active);
        }
    }

    private GameObject GetCharacterParent()
    {
        // The parent is cached after the first find. Unity's null check is also true for a
        // destroyed object, so the next scene's CharacterParent is looked up again.
        if (characterParent == null)
        {
            characterParent = GameObject.Find("CharacterParent");
        }
        return characterParent;
    }

    private GameObject ShowModel(int itemId)
    {
        GameObject parent = GetCharacterParent();
        string prefabName = MonoSingleton<ItemTableMgr>.instance.GetItemPrefabName(itemId);
        // An empty prefab name, as an unknown item id gives, skips the object manager lookup.
        GameObject prefab = string.IsNullOrEmpty(prefabName) ? null : MonoSingleton<ObjectMgr>.instance.GetObject(prefabName);
        if (parent == null || prefab == null)
        {
            return null;
        }
        // false keeps the prefab's local position, rotation and scale relative to CharacterParent.
        return Instantiate(prefab, parent.transform, false);
    }
}
