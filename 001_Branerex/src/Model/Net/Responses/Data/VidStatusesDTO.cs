/*
 * Status payload with one flag, streaming, read through SendVidsStatusesAsync.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class VidStatusesDTO
	{
		public bool streaming;
	}
}
