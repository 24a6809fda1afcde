/*
 * Ping request body carrying only the vid.
 */
namespace Branerex.Model.Net.Requests
{
	internal class PingRequestDTO
	{
		public string vid;
	}
}
