using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Common.Host;
using Branerex.Common.Loggers;
using Branerex.Common.Observers;
using Branerex.Common.Serializers;
using Branerex.Core.Components;
using Branerex.Core.Configuration;
using Branerex.Core.Data;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Core.Providers;
using Branerex.Core.Providers.Net;
using Branerex.Proxies;
using ApiServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branerex.Core.Tests
{
    /// <summary>
    /// Core's classes joined as the program's start joins them, against the API stand-in started on the address
    /// that the test's .config gives NetClient and FeatureRepository.
    /// </summary>
    public sealed class Stack : IDisposable
    {
        public const string Password = "secret-password";

        public readonly Server Server;
        public readonly CoreSettings Settings;
        public readonly Proxy Proxy = new Proxy();
        public readonly Logger Logger = new Logger(new ProcessEnvironment());
        public readonly FeatureRepository Features;
        public readonly Provider Provider;
        public readonly Identifier Identifier;
        public readonly Information Information;
        public readonly Streaming Streaming;
        public readonly Terms Terms;
        public readonly Worker Worker;
        public readonly Service Service;

        public readonly Inbox<AuthMessage> Auth = new Inbox<AuthMessage>();
        public readonly Inbox<ErrorMessage> Errors = new Inbox<ErrorMessage>();
        public readonly Inbox<IdentifierMessage> Identified = new Inbox<IdentifierMessage>();
        public readonly Inbox<CreditsMessage> Credits = new Inbox<CreditsMessage>();
        public readonly Inbox<HistoryMessage> History = new Inbox<HistoryMessage>();
        public readonly Inbox<UserInfoMessage> UserInfo = new Inbox<UserInfoMessage>();
        public readonly Inbox<StreamingMessage> Streamings = new Inbox<StreamingMessage>();
        public readonly Inbox<TermsMessage> TermsAccepted = new Inbox<TermsMessage>();
        public readonly Inbox<TermsTextMessage> TermsText = new Inbox<TermsTextMessage>();
        public readonly Inbox<WorkerMessage> Workers = new Inbox<WorkerMessage>();

        static Stack()
        {
            // The classes read the program's version from the entry assembly, which xunit's domain has not got:
            // running this assembly's empty Main sets it, as starting the program does.
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(Stack).Assembly.Location);
        }

        static void Main() { }

        public static void Prepare() { }

        public Stack(int networkLimit = 0, params string[] badIps)
        {
            Server = new Server(new Uri(ConfigurationManager.AppSettings["ApiUri"]).Port, networkLimit, badIps);
            Server.Start();
            // User settings go to a new folder, so no leftovers of earlier runs or tests are read.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "branerex-core-tests", Guid.NewGuid().ToString("N")));
            Settings = new CoreSettings();

            var serializer = new JsonSerializer();
            Features = new FeatureRepository(new HttpClient(), serializer, Proxy, Logger, Settings);
            Provider = new Provider(new NetClient(new HttpClient(), new ProcessEnvironment(), serializer), new Platform(Logger, Proxy));
            Identifier = new Identifier(Logger, Provider, Settings);
            Information = new Information(Provider);
            Streaming = new Streaming(Provider);
            Terms = new Terms(Provider);
            Worker = new Worker(Logger, Identifier, Proxy, Settings, Features, Features);
            Service = new Service(Logger, Provider, Identifier, Information, Streaming, Terms, Worker, Features, Features);

            Service.Subscribe(Auth);
            Service.Subscribe(Errors);
            Identifier.Subscribe(Identified);
            Information.Subscribe(Credits);
            Information.Subscribe(History);
            Information.Subscribe(UserInfo);
            Streaming.Subscribe(Streamings);
            Terms.Subscribe(TermsAccepted);
            Terms.Subscribe(TermsText);
            Worker.Subscribe(Workers);
        }

        public IdData Id => new IdData { Vid = Settings.Vid, Token = Settings.Token };

        /// <summary>Starts the service and waits for the terms it shows a new device.</summary>
        public async Task<TermsTextMessage> StartAsync()
        {
            await Service.InitiateAsync(CancellationToken.None);
            return await TermsText.Wait(m => m.Text != null);
        }

        public async Task AcceptAsync()
        {
            var terms = await StartAsync();
            await Service.SetTosStatusAsync(true, terms.Version, terms.Vid, CancellationToken.None);
        }

        /// <summary>Starts the service and signs up a new account; gives its e-mail address.</summary>
        public async Task<string> SignUpAsync(string coupon)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            await StartAsync();
            await Service.SignUpAsync(email, Password, coupon, CancellationToken.None);
            return email;
        }

        public void Dispose()
        {
            Service.Dispose();
            Worker.Dispose();
            Features.Dispose();
            Server.Dispose();
            Logger.Dispose();
        }
    }

    /// <summary>What a publisher sent, kept for the test to wait on.</summary>
    public sealed class Inbox<T> : ISubscriber<T> where T : class
    {
        private readonly List<T> _messages = new List<T>();

        public void Receive(T message)
        {
            lock (_messages)
                _messages.Add(message);
        }

        public void Clear()
        {
            lock (_messages)
                _messages.Clear();
        }

        /// <summary>
        /// The first message since the last Clear that matches, waited for up to 20 s without blocking the
        /// test's thread (continuations of the product's calls may need it).
        /// </summary>
        public async Task<T> Wait(Func<T, bool> match)
        {
            for (var end = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < end; await Task.Delay(20))
            {
                lock (_messages)
                {
                    var found = _messages.FirstOrDefault(match);
                    if (found != null)
                        return found;
                }
            }
            lock (_messages)
                throw new TimeoutException($"No {typeof(T).Name} matched; got {_messages.Count}.");
        }
    }
}
