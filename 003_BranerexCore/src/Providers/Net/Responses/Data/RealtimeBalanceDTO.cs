/*
 * Wraps one BalanceDTO, created up front so it is not null initially.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class RealtimeBalanceDTO
    {
        public BalanceDTO balance = new();
    }
}
