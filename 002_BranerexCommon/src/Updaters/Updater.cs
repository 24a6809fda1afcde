/*
 * Runs an external updater executable from the entry assembly's folder on a timer supplied by the
 * caller, with Schedule setting the timer's due time and period. On each tick the updater is
 * started with a check argument. If that run exits with code 0 within three minutes, the updater
 * is started again with an update argument and is not waited on. Errors from either launch are
 * caught and passed to the logger's Debug method.
 */
using Branerex.Common.Loggers;
using Branerex.Common.Timers;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Branerex.Common.Updaters
{
    public class Updater : IDisposable, IUpdater
    {
        private bool                _disposed;
        private readonly string     _path;
        private readonly string     _argsCheck = "/justcheck";
        private readonly string     _argsUpdate = "/checknow";
        private readonly string     _name = "BranerexUpdater.exe";
        private readonly ILogger    _logger;
        private readonly TimeSpan   _checkTimeout = TimeSpan.FromMinutes(3);
        /// <summary>
        /// Injected and subscribed in the constructor; Dispose only unhooks the handler, so the
        /// timer's lifetime stays with whoever supplied it.
        /// </summary>
        private readonly IThreadingTimer _timer;
        
        public Updater(
            ILogger logger,
            IThreadingTimer timer)
        {
            _path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            _logger = logger;
            _timer = timer;
            _timer.Tick += HandleTimerTick;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    _timer.Tick -= HandleTimerTick;
                
                _disposed = true;
            }
        }
        public void Schedule(TimeSpan dueTime, TimeSpan period) =>
            _timer.Change(dueTime, period);
        private void HandleTimerTick(object sender, EventArgs e)
        {
            try
            {
                if (Check())
                    Update();
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
            }
        }
        private bool Check()
        {
            using (var process = new Process())
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WorkingDirectory = _path;
                process.StartInfo.FileName = Path.Combine(_path, _name);
                process.StartInfo.Arguments = _argsCheck;
                process.Start();
                process.WaitForExit((int)_checkTimeout.TotalMilliseconds);
                // A check still running after the timeout counts as no update; HasExited is tested
                // first because ExitCode throws for a running process.
                return process.HasExited && process.ExitCode == 0;
            }
        }
        private void Update()
        {
            using (var process = new Process())
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WorkingDirectory = _path;
                process.StartInfo.FileName = Path.Combine(_path, _name);
                process.StartInfo.Arguments = _argsUpdate;
                // Disposing the Process object only releases its handle and leaves the updater
                // running.
                process.Start();
            }
        }
    }
}
