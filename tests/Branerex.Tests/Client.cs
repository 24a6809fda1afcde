using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ApiServer;
using Branerex.Configuration;
using Branerex.Core;
using Branerex.Proxies;
using Branerex.Utilities.Theme;
using Branerex.ViewModels;
using Caliburn.Micro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branerex.Tests
{
    /// <summary>
    /// The WPF client's classes joined by its start's Bootstrapper, the windows aside, against the API
    /// stand-in on the address that the test's .config gives NetClient and FeatureRepository.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public const string Password = "secret-password";
        /// <summary>The account that the stand-in has earn through Sydevik.</summary>
        public const string SydevikEmail = "sydevik@example.com";

        public readonly int Port = new Uri(ConfigurationManager.AppSettings["ApiUri"]).Port;
        public readonly Server Server;
        public readonly Bootstrapper Bootstrapper = new Bootstrapper();
        public readonly Recorder Messages = new Recorder();

        public PresentationSettings Settings => IoC.Get<PresentationSettings>();
        public Proxy Proxy => IoC.Get<Proxy>();
        public IService Service => IoC.Get<IService>();
        public MainViewModel Shell => IoC.Get<MainViewModel>();
        public DashboardViewModel Dashboard => IoC.Get<DashboardViewModel>();
        public LoginViewModel Login => IoC.Get<LoginViewModel>();
        public SignupViewModel Signup => IoC.Get<SignupViewModel>();
        public ForgotViewModel Forgot => IoC.Get<ForgotViewModel>();
        public ChangePasswordViewModel ChangePassword => IoC.Get<ChangePasswordViewModel>();
        public CouponViewModel Coupon => IoC.Get<CouponViewModel>();
        public TermsViewModel Terms => IoC.Get<TermsViewModel>();
        public WelcomeViewModel Welcome => IoC.Get<WelcomeViewModel>();
        public HeaderViewModel Header => IoC.Get<HeaderViewModel>();
        public SettingsViewModel SettingsPage => IoC.Get<SettingsViewModel>();
        public SettingsDeviceViewModel SettingsDevice => IoC.Get<SettingsDeviceViewModel>();
        public StreamingViewModel Streaming => IoC.Get<StreamingViewModel>();
        public DeviceStatusViewModel DeviceStatus => IoC.Get<DeviceStatusViewModel>();
        public DeviceCreditsViewModel DeviceCredits => IoC.Get<DeviceCreditsViewModel>();
        public AccountWalletsViewModel Wallets => IoC.Get<AccountWalletsViewModel>();
        public WalletBranerexViewModel WalletBranerex => IoC.Get<WalletBranerexViewModel>();

        static Client()
        {
            NewSettingsFolder();
            // The classes read the program's version from the entry assembly, which xunit's domain has not got:
            // running this assembly's empty Main sets it, as starting the program does.
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(Client).Assembly.Location);
        }

        static void Main() { }

        /// <summary>
        /// User settings made from now on go to a new folder, so no leftovers of earlier runs or tests are read,
        /// and what the classes of an earlier test still write goes to that test's folder.
        /// </summary>
        private static void NewSettingsFolder() =>
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "branerex-tests-" + Guid.NewGuid().ToString("N")));

        public Client(params string[] badIps)
        {
            Server = new Server(Port, 0, badIps, new[] { SydevikEmail });
            Server.Start();
            NewSettingsFolder();
            // Sentry's DSN on this machine, as the stand-in's features give it.
            new PresentationSettings().SentryDsnFeature = $"http://public@127.0.0.1:{Port}/1";

            Bootstrapper.Compose();
            IoC.Get<IEventAggregator>().SubscribeOnPublishedThread(Messages);
            IoC.Get<IThemeManager>().Initialize();
        }

        /// <summary>Starts as the window's Initialize does, and waits for the terms a new device is shown.</summary>
        public void Start()
        {
            Shell.Initialize();
            Until(() => Terms.CanAccept);
        }

        /// <summary>Starts and signs up an account (by default a new address) through the service; gives its e-mail address.</summary>
        public async Task<string> SignUpAsync(string coupon = null, string email = null)
        {
            email = email ?? Guid.NewGuid().ToString("N") + "@example.com";
            Start();
            await Service.SignUpAsync(email, Password, coupon, CancellationToken.None);
            return email;
        }

        /// <summary>
        /// Signs up a new account, signs out as the settings page does, and waits for the terms of the device
        /// it gets then, as a user does before logging in again.
        /// </summary>
        public async Task<string> SignedOutAsync()
        {
            var email = await SignUpAsync();
            await SettingsPage.Logout(CancellationToken.None);
            Until(() => SettingsPage.Enabled);
            return email;
        }

        /// <summary>Waits up to 20 s, or the timeout given, for a condition the view-models reach on other threads.</summary>
        public static void Until(Func<bool> condition, int timeout = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(timeout);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition was not reached.");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            Bootstrapper.Dispose();
            Server.Dispose();
        }
    }

    /// <summary>Every message published on the aggregator, kept for the test to wait on.</summary>
    public sealed class Recorder : IHandle<object>
    {
        private readonly List<object> _messages = new List<object>();

        public Task HandleAsync(object message, CancellationToken cancellationToken)
        {
            lock (_messages)
                _messages.Add(message);
            return Task.CompletedTask;
        }

        public void Clear()
        {
            lock (_messages)
                _messages.Clear();
        }

        public List<object> All
        {
            get
            {
                lock (_messages)
                    return _messages.ToList();
            }
        }

        /// <summary>The first message of type T that matches, waited for up to 20 s or the timeout given.</summary>
        public T Wait<T>(Func<T, bool> match = null, int timeout = 20)
        {
            T found = default;
            Client.Until(() => (found = All.OfType<T>().FirstOrDefault(m => match == null || match(m))) != null, timeout);
            return found;
        }
    }
}
