using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Host;
using Branerex.Common.Launchers;
using Branerex.Common.Loggers;
using Branerex.Common.Serializers;
using Branerex.Common.Timers;
using Branerex.Common.Updaters;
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

namespace Branerex
{
    /// <summary>
    /// Composition root of the WPF client, the windows aside. Each class is created once, handed
    /// to those that take it and served through IoC; Dispose releases them in reverse order.
    /// </summary>
    public class Bootstrapper : IDisposable
    {
        private readonly List<object> _instances = new List<object>();

        public void Compose()
        {
            // Views look up the event aggregator and their view models here, so IoC is set
            // before anything else. Every class takes what it needs through its constructor, so
            // BuildUp has nothing to inject.
            IoC.GetInstance = (type, key) => _instances.FirstOrDefault(instance => (type ?? typeof(object)).IsInstanceOfType(instance) && (key == null || instance.GetType().Name == key));
            IoC.GetAllInstances = type => _instances.Where(type.IsInstanceOfType);
            IoC.BuildUp = instance => { };

            var aggregator = Add(new EventAggregator());

            var environment = Add(new ProcessEnvironment());
            var logger = Add(new Logger(environment));
            var settings = Add(new PresentationSettings());
            logger.Initialize(settings.SentryDsnFeature, settings.SentrySampleRateFeature);

            var proxy = Add(new Proxy());
            var serializer = Add(new JsonSerializer());
            var platform = Add(new Platform(logger, proxy));
            var analytic = Add(new Analytic(logger, proxy));
            analytic.Init();

            // Each HttpClient is its own: both classes configure the client they are given.
            var featureRepository = Add(new FeatureRepository(Add(new HttpClient()), serializer, proxy, logger, settings));
            var netClient = Add(new NetClient(Add(new HttpClient()), environment, serializer));
            var provider = Add(new Provider(netClient, platform));

            var identifier = Add(new Identifier(logger, provider, settings));
            var information = Add(new Information(provider));
            var streaming = Add(new Streaming(provider));
            var terms = Add(new Terms(provider));
            var worker = Add(new Worker(logger, identifier, proxy, settings, featureRepository, featureRepository));
            var service = Add(new Service(logger, provider, identifier, information, streaming, terms, worker, featureRepository, featureRepository));

            var uriEnricher = Add(new UriEnricher(settings, logger));
            var externalLinkManager = Add(new ExternalLinkManager(featureRepository, featureRepository));
            var couponDescriptionManager = Add(new CouponDescriptionManager(featureRepository, featureRepository));
            var emailValidator = Add(new EmailValidator());
            var passwordValidator = Add(new PasswordValidator());
            var themeManager = Add(new ThemeManager(aggregator, settings));
            var runtime = Add(new Runtime());
            var launcher = Add(new Launcher());

            // As the tray program's updater: the first check 5 minutes after start, then every
            // 24 hours.
            var updater = Add(new Updater(logger, Add(new ThreadingTimer())));
            updater.Schedule(TimeSpan.FromMinutes(5), TimeSpan.FromHours(24));

            // One instance of each view model: views locate them again and again, and each
            // subscribes to the publishers once. Those no view locates run only because they
            // are created here. MainViewModel hears each message before DashboardViewModel, so
            // on an expired session the window is shown after it is hidden.
            Add(new MainViewModel(aggregator, service, analytic, logger, service, service, information, worker, terms));
            Add(new DashboardViewModel(aggregator, settings, featureRepository, uriEnricher, terms, terms, service, service, featureRepository, information));
            Add(new AuthenticationViewModel(aggregator, settings));
            Add(new AccountWalletsViewModel(aggregator, featureRepository, settings, uriEnricher, externalLinkManager, service, information, featureRepository));
            Add(new ChangePasswordViewModel(aggregator, passwordValidator, analytic, logger, service, service));
            Add(new CouponViewModel(service, analytic, logger, couponDescriptionManager, featureRepository));
            Add(new DeviceViewModel());
            Add(new DeviceAccountViewModel(aggregator, uriEnricher, externalLinkManager, service));
            Add(new DeviceCreditsViewModel(aggregator, externalLinkManager, information, information));
            Add(new DeviceStatusViewModel(platform, runtime, featureRepository, aggregator, service, streaming, information, worker, featureRepository));
            Add(new ForgotViewModel(aggregator, service, emailValidator, analytic, logger));
            Add(new HeaderViewModel(aggregator, service, settings, analytic, logger, service, service, identifier, streaming, worker, terms));
            Add(new LoginViewModel(aggregator, service, emailValidator, passwordValidator, analytic, logger, featureRepository, featureRepository));
            Add(new SettingsViewModel(aggregator, service, externalLinkManager, information, service, terms));
            Add(new SettingsDeviceViewModel(launcher, service, analytic, logger, themeManager, featureRepository, worker, featureRepository));
            Add(new SignupViewModel(aggregator, service, emailValidator, passwordValidator, analytic, logger, featureRepository, featureRepository));
            Add(new StreamingViewModel(service, analytic, logger, externalLinkManager, streaming, worker));
            Add(new TermsViewModel(logger, service, analytic, themeManager, terms, service));
            Add(new WalletBranerexViewModel(uriEnricher, information));
            Add(new WalletSydevikViewModel(information));
            Add(new WelcomeViewModel(aggregator, settings, service, streaming, terms));
        }

        /// <summary>
        /// The last created is released first, so nothing is used after its dependencies are
        /// gone.
        /// </summary>
        public void Dispose()
        {
            for (int i = _instances.Count - 1; i >= 0; i--)
            {
                (_instances[i] as IDisposable)?.Dispose();
            }

            _instances.Clear();
        }

        private T Add<T>(T instance)
        {
            _instances.Add(instance);

            return instance;
        }
    }
}
