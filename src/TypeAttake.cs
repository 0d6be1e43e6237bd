public enum TypeAttake
{
    None,
    Melee
}
