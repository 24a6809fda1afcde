/*
 * Entry point that starts Sentry logging and allows only one running instance per session. It then
 * brackets the message loop with an analytics session and the background updater. Compose builds
 * the object graph bottom-up, from network client through model, view model and presenter to the
 * forms, and wires every event subscription before the main form runs. Unhandled exceptions are
 * reported as Fatal; UI-thread ones also exit the application.
 */
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;
using UnhandledExceptionMode = System.Windows.Forms.UnhandledExceptionMode;
using Branerex.Presenters;
using Branerex.Views;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;

namespace Branerex
{
    internal static class Program
    {
        private static void ApplicationExceptionHandler(object sender, ThreadExceptionEventArgs args)
        {
            // With CatchException mode, UI-thread exceptions arrive here instead of the default
            // error dialog, and the application closes after logging.
            Logger.Instance.Fatal(args.Exception);

            Application.Exit();
        }

        private static void DomainExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // Raised for exceptions on any thread that nothing caught; logging is all that happens
            // here.
            Logger.Instance.Fatal((Exception)args.ExceptionObject);
        }

        private static void Setup()
        {
            AppDomain.CurrentDomain.UnhandledException += DomainExceptionHandler;

            Application.ThreadException += ApplicationExceptionHandler;

            // WinForms rejects these calls once a window exists, which is why Setup runs before
            // Compose creates the forms.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }

        private static Form Compose()
        {
            var httpClient = new HttpClient();

            var jsonSerializer = new Model.Serialization.JsonSerializer();

            var netClient = new Model.Net.NetClient(httpClient, jsonSerializer);

            var platform = new Model.Platforms.Platform();

            var client = new Model.Client(netClient, platform);

            var settingsStorage = new Model.Storages.SettingsStorage();

            var worker = new Model.Workers.Worker();

            var user = new Model.User(client, settingsStorage, worker);

            var viewModel = new ViewModels.MainViewModel();

            var presenter = new MainPresenter(user, viewModel);

            // Model events drive the presenter and presenter events drive the form; all of this is
            // wired before Application.Run shows the form.
            user.AuthorizationChanged += presenter.AuthorizationChangedEventHandler;
            user.CreditsChanged += presenter.CreditsChangedEventHandler;
            user.StreamingPermissionChanged += presenter.StreamingPermissionChangedEventHandler;
            user.StreamingStateChanged += presenter.StreamingStateChangedEventHandler;
            user.StreamingStatusChanged += presenter.StreamingStatusChangedEventHandler;
            user.UserInfoChanged += presenter.UserInfoChangedEventHandler;

            var contentDeliveryForm = new ContentDeliveryForm();

            var mainForm = new MainForm(presenter, viewModel, contentDeliveryForm);

            presenter.LoggedIn += mainForm.LoggedInEventHandler;
            presenter.LoggedOut += mainForm.LoggedOutEventHandler;
            presenter.PingReceived += mainForm.PingReceivedEventHandler;
            presenter.CouponVerified += mainForm.CouponVerifiedEventHandler;
            presenter.NotifyingCredits += mainForm.NotifyingCreditsEventHandler;
            presenter.NotifyingStreaming += mainForm.NotifyingStreamingEventHandler;

            viewModel.PropertyChanged += mainForm.PropertyChangedEventHandler;

            contentDeliveryForm.StreamingSelected += mainForm.StreamingSelectedEventHandler;

            return mainForm;
        }

        private static void Run()
        {
            // Disposal runs in reverse order: when the message loop ends, the updater timer stops
            // first and then the analytics session ends.
            using (Analytics.Instance.Init())
            using (new Updater())
            {
                Setup();

                Application.Run(Compose());
            }
        }

        private static void RunUnique()
        {
            try
            {
                // The first instance owns the named mutex; a later one sees created as false and
                // returns without running. The Local\ prefix scopes the name to the current
                // session.
                using (new Mutex(true, @"Local\{98F72542-2C4D-4442-91B8-D9AB188E2DD9}", out bool created))
                {
                    if (created)
                    {
                        Run();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Fatal(exception);
            }
        }

        [STAThread]
        private static void Main()
        {
            try
            {
                // Sentry wraps everything else, so Fatal reports from RunUnique are sent before
                // the SDK is disposed; the catch keeps any failure, Sentry's own included, from
                // leaving Main.
                using (Logger.Instance.Init())
                {
                    RunUnique();
                }
            }
            catch
            {

            }
        }
    }
}
