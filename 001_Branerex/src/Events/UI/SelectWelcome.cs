namespace Branerex.Events.UI
{
    /// <summary>
    /// Has no members; the type alone is the event.
    /// </summary>
    public class SelectWelcome
    {
    }
}
