/*
 * Single eligibility flag, the result IClient.PingAsync returns.
 */
namespace Branerex.Model.Data
{
	internal class PermissionData
	{
		public bool Eligible { get; set; }
	}
}
