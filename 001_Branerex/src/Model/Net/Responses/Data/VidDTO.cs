/*
 * Response payload carrying the vid string returned by SendVidsAsync.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class VidDTO
	{
		public string vid;
	}
}
