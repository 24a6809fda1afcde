/*
 * Describes the Windows host: a fixed platform name, manufacturer and model read from WMI on each
 * access, OS name and version from the runtime, and an id taken once from the proxy at
 * construction. A proxy id equal to the built-in default is kept as is, but an info line is
 * logged.
 */
using System.Management;
using Branerex.Common.Loggers;
using Branerex.Proxies;
using Microsoft.DotNet.PlatformAbstractions;

namespace Branerex.Common.Host
{
    public class Platform : IPlatform
    {
        private static readonly string _defaultId = "da39a3ee5e6b4b0d3255bfef95601890afd80709";
        /// <summary>
        /// A searcher is created inside the callers' try blocks on every property read, so a host
        /// without WMI gives empty values; results are not cached.
        /// </summary>
        private static ManagementObjectSearcher CreateSearcher() => new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct");

        private readonly string _id;

        /// <summary>
        /// The id is read only here, so later changes to the proxy's id don't reach Id.
        /// </summary>
        public Platform(ILogger logger, IProxy proxy)
        {
            _id = proxy.Id;

            if (_id == _defaultId)
            {
                logger.Info("Default platform id");
            }
        }

        public string Name
        {
            get { return "windows"; }
        }
        public string Manufacturer
        {
            get { return GetManufacturer(); }
        }
        public string Model
        {
            get { return GetModel(); }
        }
        public string Os
        {
            get { return RuntimeEnvironment.OperatingSystem.ToLower(); }
        }
        public string OsVersion
        {
            get { return RuntimeEnvironment.OperatingSystemVersion; }
        }
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Takes Vendor from the first Win32_ComputerSystemProduct row and stops. No rows, a WMI
        /// failure, or a null Vendor (ToString then throws) all give an empty string.
        /// </summary>
        private static string GetManufacturer()
        {
            var result = string.Empty;
            try
            {
                using (var products = CreateSearcher().Get())
                {
                    foreach (var product in products)
                    {
                        using (product)
                            result = product["Vendor"].ToString();
                        break;
                    }
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Same pattern as GetManufacturer, but it reads the Version property.
        /// </summary>
        private static string GetModel()
        {
            var result = string.Empty;
            try
            {
                using (var products = CreateSearcher().Get())
                {
                    foreach (var product in products)
                    {
                        using (product)
                            result = product["Version"].ToString();
                        break;
                    }
                }
            }
            catch { }
            return result;
        }
    }
}
