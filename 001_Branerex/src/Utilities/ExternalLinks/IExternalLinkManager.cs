/*
 * Resolves a link slug, such as an ExternalLinkSlug constant, into a link string.
 */
namespace Branerex.Utilities.ExternalLinks
{
    public interface IExternalLinkManager
    {
        string GetLink(string slug);
    }
}
