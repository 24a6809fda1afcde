/*
 * Carries the Vid and Token that most IClient calls take as identity.
 */
namespace Branerex.Model.Data
{
	internal class IdData
	{
		public string Vid { get; set; }
		public string Token { get; set; }
	}
}
