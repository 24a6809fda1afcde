/*
 * Groups user credit values; only Earned is declared nullable, so it may be absent.
 */
namespace Branerex.Core.Data
{
    public class CreditsUserData
    {
        public CreditsData? Earned { get; set; }
        public CreditsData Payout { get; set; }
        public CreditsData Today { get; set; }
        public CreditsData Total { get; set; }
    }
}
