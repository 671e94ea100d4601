/// <summary>
/// Raw buddy evolve row. Its item and chance columns stay JSON strings until BuddyEvolveInfo
/// expands them.
/// </summary>
public class BuddyEvolveCSV
{
    public int BuddyEvolveStep = 0;
    public string GainAbilityItemId;
    public string Chance;//col:3
    public int EvolvePriceItemId = 0;
    public int EvolvePriceValue = 0;
    public int EvolveTime = 0;
    public int TimePrice = 0;

    public BuddyEvolveCSV() { }
}
