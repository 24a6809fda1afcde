/*
 * Bit values, each a distinct power of two, so several can be combined with bitwise OR into one
 * mask.
 */
namespace Branerex.Common.Host
{
    internal enum TypeMask
    {
        MinorVersion = 1,
        MajorVersion = 2,
        BuildNumber = 4,
        PlatformId = 8,
        ServicePackMinor = 0x10,
        ServicePackMajor = 0x20,
        SuiteName = 0x40,
        ProductType = 0x80
    }
}
