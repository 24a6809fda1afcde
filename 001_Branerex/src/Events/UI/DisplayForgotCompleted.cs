namespace Branerex.Events.UI
{
    public class DisplayForgotCompleted
    {
        /// <summary>
        /// Left unset, Succeeded is false.
        /// </summary>
        public bool Succeeded { get; set; }
    }
}
