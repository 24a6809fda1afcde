namespace Branerex.Events.UI
{
    public class DisplaySettings
    {
        /// <summary>
        /// Left unset, Authorized is false.
        /// </summary>
        public bool Authorized { get; set; }
    }
}
