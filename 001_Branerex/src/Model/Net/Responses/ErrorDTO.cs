/*
 * Error payload: a numeric type plus a title and details text.
 */
namespace Branerex.Model.Net.Responses
{
	internal class ErrorDTO
	{
		public int type;
		public string title;
		public string details;
	}
}
