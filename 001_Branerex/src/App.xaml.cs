using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using Branerex.Utilities.Theme;
using Branerex.Views;

namespace Branerex
{
    /// <summary>
    /// The WPF client's start. Windows only hide, so the application ends only through Shutdown
    /// (the tray's Quit); what the start created is then disposed in reverse.
    /// </summary>
    public partial class App : Application, IRunner
    {
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private Mutex _mutex;

        /// <summary>
        /// Launcher writes "-silent" into the Run key, so a start at logon stays in the tray.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (!Run(e.Args.Contains("-silent")))
            {
                Shutdown();
            }
        }

        /// <summary>
        /// The tray program's named mutex allows one instance per logon session. A second
        /// instance sees created as false and quits.
        /// </summary>
        public bool Run(bool silent = false)
        {
            _mutex = new Mutex(true, @"Local\{98F72542-2C4D-4442-91B8-D9AB188E2DD9}", out bool created);

            if (!created)
            {
                return false;
            }

            // Both are set before the first view is built: its constructor subscribes on the UI
            // thread and looks up what the bootstrapper created.
            PlatformProvider.Current = new DispatcherPlatformProvider();
            _bootstrapper.Compose();

            var aggregator = IoC.Get<IEventAggregator>();
            var mainView = new MainView(aggregator);
            // Owned by the main window, which their modal display disables meanwhile.
            new AuthenticationView(aggregator) { Owner = mainView };
            new ChangePasswordView(aggregator) { Owner = mainView };

            // The windows listen now, so the stored theme reaches them.
            IoC.Get<IThemeManager>().Initialize();

            // The icon is otherwise created only when the main window first loads, and it starts
            // hidden. Efficiency Mode stays off: the app keeps sharing in the background.
            mainView.Tray.ForceCreate(enablesEfficiencyMode: false);
            mainView.Initialize(silent);

            return true;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _bootstrapper.Dispose();
            _mutex.Dispose();

            base.OnExit(e);
        }
    }
}
