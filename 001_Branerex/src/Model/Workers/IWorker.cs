/*
 * Starts work for a given vid string and stops it with no arguments.
 */
namespace Branerex.Model.Workers
{
	internal interface IWorker
	{
		void Start(string vid);
		void Stop();
	}
}
