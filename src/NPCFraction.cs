/// <summary>FractionMap sizes its relation table by the count of these.</summary>
public enum NPCFraction
{
    StandartNPC
}
