/*
 * Starts and stops the hgwin Handler for a vid, with a lock that keeps Start and Stop from
 * interleaving. _started changes only after the Handler call returns normally, so a failed Start
 * can be retried and repeated Starts do nothing. Exceptions are logged and never rethrown.
 */
using System;

using hgwin;

namespace Branerex.Model.Workers
{
  internal class Worker : IWorker
  {
    private readonly object _guard = new object();

    private bool _started;

    public void Start(string vid)
    {
      lock (_guard)
      {
        // A null or empty vid is ignored without any log entry.
        if (!_started && !String.IsNullOrEmpty(vid))
        {
          try
          {
            Handler.Start(true, vid);
            _started = true;
            Logger.Instance.Debug("SDK started!");
          }
          catch (Exception ex)
          {
            Logger.Instance.Debug(ex);
          }
        }
      }
    }

    public void Stop()
    {
      lock (_guard)
      {
        if (_started)
        {
          try
          {
            // If Stop throws, _started stays true, so a later Stop tries again.
            Handler.Stop();
            _started = false;
            Logger.Instance.Debug("SDK Stopped!");
          }
          catch (Exception ex)
          {
            Logger.Instance.Debug(ex);
          }
        }
      }
    }
  }
}
