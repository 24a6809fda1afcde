/*
 * Result of a feature fetch: the HTTP status, an optional update time, and GrowthBook features
 * keyed by name. Features starts as an empty dictionary, so it is not null by default.
 */
using GrowthBook;
using System;
using System.Collections.Generic;
using System.Net;

namespace Branerex.Core.FeatureFlags
{
    public class FeaturesResult
    {
        public HttpStatusCode Status { get; set; }
        public DateTimeOffset? DateUpdated { get; set; }
        public IDictionary<string, Feature> Features { get; set; } = new Dictionary<string, Feature>();
    }
}
