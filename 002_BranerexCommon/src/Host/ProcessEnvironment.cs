/*
 * Reports facts about the running Windows process through Win32 and .NET calls: elevation, OS and
 * process bitness, workstation versus server product type, OS version text, and whether a DLL
 * loads. Elevation, OsType and CheckModule swallow every exception and fall back to Unknown or
 * false, so a failure looks like an answer. Nothing is cached; each read repeats its query.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Branerex.Common.Host
{
    public enum ArchType
    {
        x32,
        x64
    }

    /// <summary>
    /// Values are the condition codes VerSetConditionMask takes, from 1 for equal through 7 for or.
    /// </summary>
    enum ConditionType
    {
        Equal = 1,
        Greater = 2,
        GreaterOrEqual = 3,
        Less = 4,
        LessOrEqual = 5,
        And = 6,
        Or = 7
    }

    public enum ElevationType
    {
        Unknown,
        Default,
        Full,
        Limited
    }

    public enum OsType
    {
        Unknown,
        Server,
        Workstation
    }

    enum PermissionType
    {
        Unknown,
        Administrator,
        Other
    }
    /// <summary>
    /// Sequential layout mirroring the Win32 OSVERSIONINFOEX structure; OSVersionInfoSize must hold
    /// the marshaled size before the call, as OsType sets it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct OsVersionInfoEx
    {
        public uint OSVersionInfoSize;
        public uint MajorVersion;
        public uint MinorVersion;
        public uint BuildNumber;
        public uint PlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string CSDVersion;
        public ushort ServicePackMajor;
        public ushort ServicePackMinor;
        public ushort SuiteMask;
        public byte ProductType;
        public byte Reserved;
    }

    /// <summary>
    /// Numbers match the product type values Windows reports in ProductType.
    /// </summary>
    enum ProductType
    {
        Workstation = 1,
        DomainController = 2,
        Server = 3
    }
    /// <summary>
    /// Numbered from 1 to match the values GetTokenInformation writes for a token's elevation type.
    /// </summary>
    enum TokenElevationType
    {
        Default = 1,
        Full,
        Limited
    }
    enum TokenInformationClass
    {
        /// <summary>
        /// Class number passed to GetTokenInformation to ask for the elevation type.
        /// </summary>
        TokenElevationType = 18
    }

    public class ProcessEnvironment : IProcessEnvironment
    {
        /// <summary>
        /// Serves both as the field selector for VerifyVersionInfo and as the bit whose condition
        /// VerSetConditionMask sets.
        /// </summary>
        private const uint VerProductType = (uint)TypeMask.ProductType;

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool FreeLibrary(IntPtr module);

        [DllImport("advapi32.dll")]
        private static extern bool GetTokenInformation(IntPtr TokenHandle, TokenInformationClass TokenInformationClass, IntPtr TokenInformation,
            uint TokenInformationLength, out uint ReturnLength);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibrary(string name);

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool VerifyVersionInfo([In] ref OsVersionInfoEx lpVersionInfo, uint dwTypeMask, ulong dwlConditionMask);

        [DllImport("kernel32.dll")]
        static extern ulong VerSetConditionMask(ulong dwlConditionMask, UInt32 dwTypeBitMask, byte dwConditionMask);

        /// <summary>
        /// A member of the Administrators role counts as Full without a token query, and others get
        /// the token's elevation type. Any exception, including one from that lookup, gives
        /// Unknown.
        /// </summary>
        public ElevationType Elevation
        {
            get
            {
                var elevation = ElevationType.Unknown;
                try
                {
                    using (var identity = WindowsIdentity.GetCurrent())
                    {
                        var principal = new WindowsPrincipal(identity);
                        if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            elevation = ElevationType.Full;
                        }
                        else
                        {
                            elevation = NativeFindElevation(identity);
                        }
                    }
                }
                catch { }
                return elevation;
            }
        }
        /// <summary>
        /// Platform and Process differ for a 32-bit process on 64-bit Windows: Platform is x64,
        /// Process is x32.
        /// </summary>
        public ArchType Platform
        {
            get
            {
                return (!Environment.Is64BitOperatingSystem) ? ArchType.x32 : ArchType.x64;
            }
        }
        public ArchType Process
        {
            get
            {
                return (!Environment.Is64BitProcess) ? ArchType.x32 : ArchType.x64;
            }
        }
        /// <summary>
        /// Asks whether the product type equals Workstation. A false answer, whether from a server,
        /// a domain controller or a failed check, is reported as Server, while an exception gives
        /// Unknown.
        /// </summary>
        public OsType OsType
        {
            get
            {
                var os = OsType.Unknown;
                try
                {
                    var os_info = new OsVersionInfoEx
                    {
                        OSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OsVersionInfoEx)),
                        ProductType = (byte)ProductType.Workstation
                    };

                    var condition = VerSetConditionMask(0, VerProductType, (byte)ConditionType.Equal);
                    os = VerifyVersionInfo(ref os_info, VerProductType, condition) ? OsType.Workstation : OsType.Server;
                }
                catch { }
                return os;
            }
        }
        public string OsVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }
        /// <summary>
        /// A module counts as installed only if LoadLibrary returns a handle, and that handle is
        /// freed at once, so the check doesn't keep the module loaded.
        /// </summary>
        public bool CheckModule(string name)
        {
            var installed = false;
            try
            {
                var module = LoadLibrary(name);
                installed = module != IntPtr.Zero;
                FreeLibrary(module);
            }
            catch { }
            return installed;
        }

        private static ElevationType NativeFindElevation(WindowsIdentity identity)
        {
            // The buffer is sized from the enum's underlying type, four bytes for int, which fits
            // the single elevation value read back below.
            var sizeTI = Marshal.SizeOf(Enum.GetUnderlyingType(typeof(TokenInformationClass)));
            var tokenInformation = Marshal.AllocHGlobal(sizeTI);
            try
            {
                var elevation = ElevationType.Unknown;
                if (GetTokenInformation(identity.Token, TokenInformationClass.TokenElevationType, tokenInformation, (uint)sizeTI, out _))
                {
                    // A value outside the three known ones leaves Unknown, as does a failed call.
                    var value = (TokenElevationType)Marshal.ReadInt32(tokenInformation);
                    switch (value)
                    {
                        case TokenElevationType.Default:
                            elevation = ElevationType.Default; break;
                        case TokenElevationType.Full:
                            elevation = ElevationType.Full; break;
                        case TokenElevationType.Limited:
                            elevation = ElevationType.Limited; break;
                    }
                }
                return elevation;
            }
            finally
            {
                Marshal.FreeHGlobal(tokenInformation);
            }
        }
    }
}
