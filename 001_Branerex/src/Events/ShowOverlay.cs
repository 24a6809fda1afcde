namespace Branerex.Events
{
    /// <summary>
    /// Has no members; the type alone is the event.
    /// </summary>
    public class ShowOverlay
    {
    }
}
