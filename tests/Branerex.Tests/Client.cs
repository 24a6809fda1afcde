using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ApiServer;
using Branerex.Common.Analytics;
using Branerex.Common.Host;
using Branerex.Common.Launchers;
using Branerex.Common.Loggers;
using Branerex.Common.Serializers;
using Branerex.Common.WebView2;
using Branerex.Configuration;
using Branerex.Core;
using Branerex.Core.Components;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Providers;
using Branerex.Core.Providers.Net;
using Branerex.Proxies;
using Branerex.Utilities.Coupons;
using Branerex.Utilities.ExternalLinks;
using Branerex.Utilities.Theme;
using Branerex.Validators;
using Branerex.ViewModels;
using Caliburn.Micro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branerex.Tests
{
    /// <summary>
    /// The WPF client's classes joined as its start joins them: one instance of each view-model over the
    /// real Service, components and Caliburn's EventAggregator, against the API stand-in on the address
    /// that the test's .config gives NetClient and FeatureRepository.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public const string Password = "secret-password";

        public readonly Server Server;
        public readonly PresentationSettings Settings;
        public readonly Proxy Proxy = new Proxy();
        public readonly Logger Logger = new Logger(new ProcessEnvironment());
        public readonly EventAggregator Aggregator = new EventAggregator();
        public readonly Recorder Messages = new Recorder();
        public readonly FeatureRepository Features;
        public readonly Worker Worker;
        public readonly Service Service;
        public readonly Analytic Analytic;
        public readonly ThemeManager Theme;

        public readonly MainViewModel Shell;
        public readonly DashboardViewModel Dashboard;
        public readonly AuthenticationViewModel Authentication;
        public readonly LoginViewModel Login;
        public readonly SignupViewModel Signup;
        public readonly ForgotViewModel Forgot;
        public readonly ChangePasswordViewModel ChangePassword;
        public readonly CouponViewModel Coupon;
        public readonly TermsViewModel Terms;
        public readonly WelcomeViewModel Welcome;
        public readonly HeaderViewModel Header;
        public readonly SettingsViewModel SettingsPage;
        public readonly SettingsDeviceViewModel SettingsDevice;
        public readonly StreamingViewModel Streaming;
        public readonly DeviceStatusViewModel DeviceStatus;
        public readonly DeviceCreditsViewModel DeviceCredits;
        public readonly DeviceAccountViewModel DeviceAccount;
        public readonly AccountWalletsViewModel Wallets;
        public readonly WalletBranerexViewModel WalletBranerex;
        public readonly WalletSydevikViewModel WalletSydevik;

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
            Server = new Server(new Uri(ConfigurationManager.AppSettings["ApiUri"]).Port, 0, badIps);
            Server.Start();
            NewSettingsFolder();
            Settings = new PresentationSettings();

            var serializer = new JsonSerializer();
            Features = new FeatureRepository(new HttpClient(), serializer, Proxy, Logger, Settings);
            var platform = new Platform(Logger, Proxy);
            var provider = new Provider(new NetClient(new HttpClient(), new ProcessEnvironment(), serializer), platform);
            var identifier = new Identifier(Logger, provider, Settings);
            var information = new Information(provider);
            var streaming = new Core.Components.Streaming(provider);
            var terms = new Core.Components.Terms(provider);
            Worker = new Worker(Logger, identifier, Proxy, Settings, Features, Features);
            Service = new Service(Logger, provider, identifier, information, streaming, terms, Worker, Features, Features);
            Analytic = new Analytic(Logger, Proxy);
            Theme = new ThemeManager(Aggregator, Settings);
            var enricher = new UriEnricher(Settings, Logger);
            var links = new ExternalLinkManager(Features, Features);
            var coupons = new CouponDescriptionManager(Features, Features);
            var email = new EmailValidator();
            var password = new PasswordValidator();

            Aggregator.SubscribeOnPublishedThread(Messages);
            Shell = new MainViewModel(Aggregator, Service, Analytic, Logger, Service, Service, information, Worker, terms);
            Dashboard = new DashboardViewModel(Aggregator, Settings, Features, enricher, terms, terms, Service, Service, Features, information);
            Authentication = new AuthenticationViewModel(Aggregator, Settings);
            Login = new LoginViewModel(Aggregator, Service, email, password, Analytic, Logger, Features, Features);
            Signup = new SignupViewModel(Aggregator, Service, email, password, Analytic, Logger, Features, Features);
            Forgot = new ForgotViewModel(Aggregator, Service, email, Analytic, Logger);
            ChangePassword = new ChangePasswordViewModel(Aggregator, password, Analytic, Logger, Service, Service);
            Coupon = new CouponViewModel(Service, Analytic, Logger, coupons, Features);
            Terms = new TermsViewModel(Logger, Service, Analytic, Theme, terms, Service);
            Welcome = new WelcomeViewModel(Aggregator, Settings, Service, streaming, terms);
            Header = new HeaderViewModel(Aggregator, Service, Settings, Analytic, Logger, Service, Service, identifier, streaming, Worker, terms);
            SettingsPage = new SettingsViewModel(Aggregator, Service, links, information, Service, terms);
            SettingsDevice = new SettingsDeviceViewModel(new Launcher(), Service, Analytic, Logger, Theme, Features, Worker, Features);
            Streaming = new StreamingViewModel(Service, Analytic, Logger, links, streaming, Worker);
            DeviceStatus = new DeviceStatusViewModel(platform, new Runtime(), Features, Aggregator, Service, streaming, information, Worker, Features);
            DeviceCredits = new DeviceCreditsViewModel(Aggregator, links, information, information);
            DeviceAccount = new DeviceAccountViewModel(Aggregator, enricher, links, Service);
            Wallets = new AccountWalletsViewModel(Aggregator, Features, Settings, enricher, links, Service, information, Features);
            WalletBranerex = new WalletBranerexViewModel(enricher, information);
            WalletSydevik = new WalletSydevikViewModel(information);
            Analytic.Init();
            Theme.Initialize();
        }

        /// <summary>Starts as the window's Initialize does, and waits for the terms a new device is shown.</summary>
        public void Start()
        {
            Shell.Initialize();
            Until(() => Terms.CanAccept);
        }

        /// <summary>Starts and signs up a new account through the service; gives its e-mail address.</summary>
        public async Task<string> SignUpAsync(string coupon = null)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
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

        /// <summary>Waits up to 20 s for a condition the view-models reach on other threads.</summary>
        public static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition was not reached.");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            Service.Dispose();
            Worker.Dispose();
            Features.Dispose();
            Analytic.Dispose();
            Server.Dispose();
            Logger.Dispose();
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

        /// <summary>The first message of type T that matches, waited for up to 20 s.</summary>
        public T Wait<T>(Func<T, bool> match = null)
        {
            T found = default;
            Client.Until(() => (found = All.OfType<T>().FirstOrDefault(m => match == null || match(m))) != null);
            return found;
        }
    }
}
