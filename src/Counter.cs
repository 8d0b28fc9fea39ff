/// <summary>
/// The in-game counters, cleared when a battle's panel is set up. This part of the game keeps none
/// yet, so there is nothing to reset.
/// </summary>
public static class Counter
{
    public static void Clear()
    {
    }
}
