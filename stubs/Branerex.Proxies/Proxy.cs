// Plain stand-in for the native sharing engine (Branerex.Proxies): it holds
// only the members Common and Core call, shares nothing, and only records what it was told.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Branerex.Proxies
{
    public enum ProxyMode
    {
        Default
    }

    public interface IProxy
    {
        string Id { get; }
        string Error { get; }
        string Event { get; }

        void Start(string vid);
        void Stop();
        void SetMode(ProxyMode mode);
    }

    public class Proxy : IProxy
    {
        public string Id { get; } = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
        public string Error => null;
        public string Event => null;
        public bool Started { get; private set; }
        public string Vid { get; private set; }
        public ProxyMode Mode { get; private set; }

        public void Start(string vid)
        {
            Vid = vid;
            Started = true;
        }

        public void Stop() => Started = false;

        public void SetMode(ProxyMode mode) => Mode = mode;
    }
}
