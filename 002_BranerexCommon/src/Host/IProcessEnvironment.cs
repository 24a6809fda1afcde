/*
 * Describes the current process and OS: elevation, OS and process bitness, product type, version
 * text and a check of a module by name.
 */
namespace Branerex.Common.Host
{
    public interface IProcessEnvironment
    {
        ElevationType Elevation { get; }
        ArchType Platform { get; }
        ArchType Process { get; }
        OsType OsType { get; }
        string OsVersion { get; }

        bool CheckModule(string name);
    }
}
