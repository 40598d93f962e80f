// Build scene 3, Cleaner: GameCleaner only (it drops the kept managers and moves on).
public static class CleanerScene
{
    public static void Build()
    {
        Wiring.Add<GameCleaner>("GameCleaner");
    }
}
