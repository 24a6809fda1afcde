namespace Branerex.Enums
{
    /// <summary>
    /// Unknown is zero, so Branerex is 1 here but 0 in WalletType.
    /// </summary>
    public enum WalletStatus
    {
        Unknown,
        Branerex,
        Sydevik
    }
}
