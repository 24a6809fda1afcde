namespace Branerex.Events
{
    public class UpdateLoading
    {
        /// <summary>
        /// Left unset, Loaded is false.
        /// </summary>
        public bool Loaded { get; set; }
    }
}
