/*
 * Describes the running device to the backend. The name is fixed as "windows", the OS name is
 * lowercased and the OS version comes from RuntimeEnvironment. Manufacturer and model come from
 * the first Win32_ComputerSystemProduct row in WMI, and the uid comes from the hgwin Handler.
 * Every property is computed again on each read, and nothing is cached.
 */
using System;
using System.Management;

using Branerex.Exceptions;

using Microsoft.DotNet.PlatformAbstractions;

namespace Branerex.Model.Platforms
{
  internal class Platform : IPlatform
  {
    /// <summary>
    /// Each lookup creates its searcher inside its try block, where a missing WMI (as on Mono)
    /// yields an empty string, and each call queries WMI again.
    /// </summary>
    private static ManagementObjectSearcher CreateSearcher() =>
      new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct");

    public string Name => "windows";

    public string Manufacturer => GetManufacturer();

    public string Model => GetModel();

    /// <summary>
    /// Lowercasing makes the reported OS name independent of how the runtime capitalizes it.
    /// </summary>
    public string Os => RuntimeEnvironment.OperatingSystem.ToLower();

    public string OsVersion => RuntimeEnvironment.OperatingSystemVersion;

    public string Uid => hgwin.Handler.Id;

    private static string GetManufacturer()
    {
      var result = String.Empty;

      try
      {
        // Get runs the query, and disposing the collection releases the WMI results.
        using (var managementObjects = CreateSearcher().Get())
        {
          foreach (ManagementObject managementObject in managementObjects)
          {
            // Only the first row is used. A null Vendor value or a failed lookup ends in the catch
            // below, which leaves the result empty.
            using (managementObject)
              result = managementObject["Vendor"].ToString();
            break;
          }
        }
      }
      catch
      {
        // ignored
      }

      return result;
    }

    private static string GetModel()
    {
      var result = String.Empty;

      try
      {
        using (var managementObjects = CreateSearcher().Get())
        {
          foreach (ManagementObject managementObject in managementObjects)
          {
            using (managementObject)
              result = managementObject["Version"].ToString();
            break;
          }
        }
      }
      catch
      {
        // ignored
      }

      return result;
    }
  }
}
