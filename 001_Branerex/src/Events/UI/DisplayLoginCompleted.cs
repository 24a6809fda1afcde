namespace Branerex.Events.UI
{
    public class DisplayLoginCompleted
    {
        /// <summary>
        /// Left unset, Succeeded is false.
        /// </summary>
        public bool Succeeded { get; set; }
    }
}
