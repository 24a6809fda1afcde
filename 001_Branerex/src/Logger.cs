/*
 * Routes application logging to Sentry through a singleton created on first access. Init starts
 * the SDK and returns its disposable, so the caller keeps Sentry alive for the scope of a using
 * block. The level methods map onto Sentry levels: exceptions go through a temporary scope and
 * messages through CaptureMessage.
 */
using SentryLevel = Sentry.Protocol.SentryLevel;
using SentryScope = Sentry.Scope;
using SentrySdk = Sentry.SentrySdk;
using SentryOptions = Sentry.SentryOptions;
using Dsn = Sentry.Dsn;
using System;

namespace Branerex
{
    internal sealed class Logger
    {
        private static readonly Logger _instance;

        static Logger()
        {
            _instance = new Logger();
        }

        private Logger()
        {
            SentrySdk.ConfigureScope(scope => scope.Level = SentryLevel.Fatal);
        }

        public static Logger Instance => _instance;

        public IDisposable Init()
        {
            return SentrySdk.Init(options =>
            {
                options.Dsn = new Dsn("https://SENTRY_PUBLIC_KEY@sentry.product.example/0");
                // The SDK keeps about three quarters of error events, chosen at random, and drops
                // the rest.
                options.SampleRate = 0.75F;
            });
        }

        private void Log(SentryLevel level, Exception exception)
        {
            // WithScope confines the level change to this single capture, so later events keep the
            // level set on the shared scope.
            SentrySdk.WithScope(scope =>
            {
                scope.Level = level;

                SentrySdk.CaptureException(exception);
            });
        }

        private void Log(SentryLevel level, string message)
        {
            // Messages take the level as an argument, so no scope push is needed.
            SentrySdk.CaptureMessage(message, level);
        }

        public void Debug(Exception exception)
        {
        }

        public void Debug(string message)
        {
        }

        public void Info(Exception exception)
        {
            Log(SentryLevel.Info, exception);
        }

        public void Info(string message)
        {
            Log(SentryLevel.Info, message);
        }

        public void Warning(Exception exception)
        {
            Log(SentryLevel.Warning, exception);
        }

        public void Warning(string message)
        {
            Log(SentryLevel.Warning, message);
        }

        public void Error(Exception exception)
        {
            Log(SentryLevel.Error, exception);
        }

        public void Error(string message)
        {
            Log(SentryLevel.Error, message);
        }

        public void Fatal(Exception exception)
        {
            Log(SentryLevel.Fatal, exception);
        }

        public void Fatal(string message)
        {
            Log(SentryLevel.Fatal, message);
        }
    }
}
