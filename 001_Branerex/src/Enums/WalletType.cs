/*
 * Wallet kinds with no unknown member, so Branerex is the zero default.
 */
namespace Branerex.Enums
{
    public enum WalletType
    {
        Branerex,
        Sydevik
    }
}
