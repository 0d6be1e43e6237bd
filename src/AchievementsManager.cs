public static class AchievementsManager
{
    public static int Gold { get; private set; }

    public static void AddGold(int gold)
    {
        Gold += gold;
    }
}
