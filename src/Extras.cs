/// <summary>
/// Small shared types that belong to no single class.
/// </summary>
public static class Extras
{
    /// <summary>
    /// Which way a stage link leads: back to the previous map stage or on to the next one.
    /// </summary>
    public enum direction
    {
        Previous,
        Next,
    }
}
