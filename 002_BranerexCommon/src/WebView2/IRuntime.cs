/*
 * Reports whether a WebView2 runtime is available and its version string, and creates a
 * CoreWebView2Environment asynchronously.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Threading.Tasks;

namespace Branerex.Common.WebView2
{
    public interface IRuntime
    {
        bool Available { get; }
        string Version { get; }

        Task<CoreWebView2Environment> CreateEnvironmentAsync();
    }
}
