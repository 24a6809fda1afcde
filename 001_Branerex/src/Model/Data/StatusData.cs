/*
 * One Enabled flag, both read and reported through the streaming status calls of IClient.
 */
namespace Branerex.Model.Data
{
	internal class StatusData
	{
		public bool Enabled { get; set; }
	}
}
