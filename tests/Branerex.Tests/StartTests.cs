using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ApiServer;
using Branerex.Configuration;
using Branerex.Core;
using Branerex.Core.Configuration;
using Branerex.Events.UI;
using Branerex.ViewModels;
using Caliburn.Micro;
using Xunit;

namespace Branerex.Tests
{
    /// <summary>The WPF client's start, the windows aside: the Bootstrapper's composition against the API stand-in.</summary>
    public class StartTests
    {
        [Fact]
        public async Task Start_registers_the_device_and_the_view_models_hear_of_it()
        {
            // The test domain's set-up: a new user settings folder and an entry assembly.
            RuntimeHelpers.RunClassConstructor(typeof(Client).TypeHandle);
            var port = new Uri(ConfigurationManager.AppSettings["ApiUri"]).Port;

            using (var server = new Server(port, 0, null))
            using (var bootstrapper = new Bootstrapper())
            {
                server.Start();
                // A first start: no device yet, and Sentry's DSN on this machine, as the features give it.
                var settings = new PresentationSettings();
                settings.Reset();
                settings.SentryDsnFeature = $"http://public@127.0.0.1:{port}/1";

                bootstrapper.Compose();
                var messages = new Recorder();
                IoC.Get<IEventAggregator>().SubscribeOnPublishedThread(messages);

                await IoC.Get<IService>().InitiateAsync(CancellationToken.None);

                Assert.NotEmpty(IoC.Get<IIdentifierSettings>().Vid);
                Assert.True(IoC.Get<HeaderViewModel>().Promote);
                Assert.False(messages.Wait<DisplayAccount>().Authorized);
            }
        }
    }
}
