using Branerex.Enums;

namespace Branerex.Events.UI
{
    public class DisplayWallet
    {
        /// <summary>
        /// Left unset, Type is the zero value of WalletType.
        /// </summary>
        public WalletType Type { get; set; }
    }
}
