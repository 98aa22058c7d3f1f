namespace IxmeRio
{
    /// <summary>
    /// Listed in lifecycle order, from spawning through idle and dying to dead.
    /// </summary>
    public enum MenuScreenState
    {
        Spawning, // For window spawning effects.
        Idle,
        Dying, // For window despawning effects.
        Dead
    }
}
