namespace Branerex.Events.UI
{
    public class DisplayAccount
    {
        /// <summary>
        /// Left unset, Authorized is false.
        /// </summary>
        public bool Authorized { get; set; }
    }
}
