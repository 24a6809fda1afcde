namespace Branerex.Common.WebView2
{
    public enum WebViewMode
    {
        /// <summary>
        /// Default is first, so it is the enum's zero value.
        /// </summary>
        Default,
        WebView2,
        Legacy,
        // The views' names for the same modes.
        AutoNative = Default,
        Native = WebView2,
        Auto = Default,
        Chromium = WebView2
    }
}
