/*
 * Logging contract with five severity levels, each of which accepts either an exception or a plain
 * text message.
 */
using System;

namespace Branerex.Common.Loggers
{
    public interface ILogger
    {
        /// <summary>
        /// Takes a connection string named dsn and a sample rate as a float; the interface sets no
        /// range for either.
        /// </summary>
        void Initialize(string dsn, float sampleRate);

        void Debug(Exception exception);
        void Debug(string message);

        void Error(Exception exception);
        void Error(string message);

        void Fatal(Exception exception);
        void Fatal(string message);

        void Info(Exception exception);
        void Info(string message);

        void Warning(Exception exception);
        void Warning(string message);
    }
}
