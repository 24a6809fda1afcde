namespace Branerex.Core
{
    public interface IUriEnricher
    {
        /// <summary>
        /// Both methods return the enriched URI as a new string. baseUri itself stays unchanged.
        /// </summary>
        string EnrichUriWithToken(string baseUri);
        string EnrichUriWithHashedId(string baseUri, string userId);
    }
}
