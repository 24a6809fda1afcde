/*
 * Exposes a stored IdData and a NotifyStreaming flag as read-write properties.
 */
using Branerex.Model.Data;

namespace Branerex.Model.Storages
{
	internal interface IStorage
	{
		IdData Id { get; set; }
		bool NotifyStreaming { get; set; }
	}
}
