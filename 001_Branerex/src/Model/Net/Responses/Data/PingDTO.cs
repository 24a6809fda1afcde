/*
 * Ping response holding only the streaming eligibility flag.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class PingDTO
	{
		public bool streaming_eligible;
	}
}
