/*
 * Checks for an installed WebView2 runtime and creates environments. Version queries it on each
 * read and is null when none is found or the query throws; Available is that null check.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace Branerex.Common.WebView2
{
    public class Runtime : IRuntime
    {
        public bool Available => Version != null;
        public string Version
        {
            get
            {
                string version = null;
                try
                {
                    version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                }
                catch { }
                return version;
            }
        }

        public Task<CoreWebView2Environment> CreateEnvironmentAsync()
        {
            // The null browser folder selects the installed runtime; user data goes in a Branerex
            // folder under temp.
            string userDataFolder = Path.Combine(Path.GetTempPath(), "Branerex");
            return CoreWebView2Environment.CreateAsync(null, userDataFolder);
        }
    }
}
