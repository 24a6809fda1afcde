/*
 * Carries a single Eligible flag, false unless set.
 */
namespace Branerex.Core.Data
{
    public class PermissionData
    {
        public bool Eligible { get; set; }
    }
}
