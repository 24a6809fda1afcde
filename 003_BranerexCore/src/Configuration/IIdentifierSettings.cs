/*
 * Settings contract holding two read-write strings, Token and Vid.
 */
namespace Branerex.Core.Configuration
{
    public interface IIdentifierSettings
    {
        string Token { get; set; }
        string Vid { get; set; }
    }
}
