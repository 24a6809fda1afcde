using System.Threading;
using System.Threading.Tasks;
using Branerex.Events.UI;
using Xunit;

namespace Branerex.Tests
{
    /// <summary>The WPF client's start, the windows aside: the Bootstrapper's composition against the API stand-in.</summary>
    public class StartTests
    {
        [Fact]
        public async Task Start_registers_the_device_and_the_view_models_hear_of_it()
        {
            using (var c = new Client())
            {
                await c.Service.InitiateAsync(CancellationToken.None);

                Assert.NotEmpty(c.Settings.Vid);
                Assert.True(c.Header.Promote);
                Assert.False(c.Messages.Wait<DisplayAccount>().Authorized);
            }
        }
    }
}
