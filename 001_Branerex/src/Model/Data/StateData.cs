/*
 * Wraps one flag saying whether streaming is currently active.
 */
namespace Branerex.Model.Data
{
	internal class StateData
	{
		public bool Active { get; set; }
	}
}
