// Plain stand-in for hgwin, the native sharing engine: it holds only the members
// the tray program's Platform.cs and Worker.cs call, and shares nothing.
namespace hgwin
{
    public static class Handler
    {
        public static string Id => "stub-uid";

        public static void Start(bool streaming, string vid)
        {
        }

        public static void Stop()
        {
        }
    }
}
