namespace Branerex.Events.UI
{
    public class DisplaySignupCompleted
    {
        /// <summary>
        /// Left unset, Succeeded is false.
        /// </summary>
        public bool Succeeded { get; set; }
    }
}
