/*
 * Periodically launches a separate updater executable found next to the application's own
 * assembly. The timer is armed at construction and stopped by Dispose, so updates can run only
 * while an Updater is alive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Branerex
{
    internal class Updater : IDisposable
    {
        private const string Name = "BranerexUpdater.exe";
        private const string Args = "/silentall -nofreqcheck -nogui";
        /// <summary>
        /// 300000 ms is five minutes before the first run, and Interval, 86400000 ms, repeats it
        /// every 24 hours.
        /// </summary>
        private const int Delay = 300000;
        private const int Interval = 86400000;

        bool _disposed;

        private readonly Timer _timer;

        public Updater()
        {
            string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _timer = new Timer(Update, currentDir, Delay, Interval);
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
                {
                    _timer?.Dispose();
                }

                _disposed = true;
            }
        }

        private void Update(object dir)
        {
            try
            {
                // Runs on a thread-pool thread; disposing the Process only releases its handle, so
                // the launched updater keeps running. A failed launch, such as a missing file, is
                // logged, and the timer tries again on the next tick.
                using (Process p = new Process())
                {
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.WorkingDirectory = (string)dir;
                    p.StartInfo.FileName = Path.Combine((string)dir, Name);
                    p.StartInfo.Arguments = Args;
                    p.Start();
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Debug(exception);
            }
        }
    }
}
