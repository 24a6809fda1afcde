// Small working replacement for the GrowthBook feature-flag SDK (growthbook-c-sharp, 0.x API shape): only the members Core's FeatureRepository calls. A feature's value is the first rule whose
// condition matches the attributes and that forces a value, else its default value; a value is "on" unless it is
// null, "", "0" or false; GetFeatureValue gives the value only when it is on, else the fallback.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrowthBook
{
    public class FeatureRule
    {
        public JObject Condition { get; set; }
        public JToken Force { get; set; }
    }

    public class Feature
    {
        public JToken DefaultValue { get; set; }
        public IList<FeatureRule> Rules { get; set; } = new List<FeatureRule>();
    }

    public class Context
    {
        public bool Enabled { get; set; } = true;
        public IDictionary<string, Feature> Features { get; set; } = new Dictionary<string, Feature>();
    }

    public class GrowthBook
    {
        private readonly Context _context;

        public GrowthBook(Context context)
        {
            _context = context;
        }

        public JObject Attributes { get; set; } = new JObject();

        public IDictionary<string, Feature> Features
        {
            get => _context.Features;
            set => _context.Features = value;
        }

        public bool IsOn(string key) => IsOn(Evaluate(key));

        public T GetFeatureValue<T>(string key, T fallback)
        {
            var value = Evaluate(key);
            return IsOn(value) ? value.ToObject<T>() : fallback;
        }

        private JToken Evaluate(string key)
        {
            if (!_context.Enabled || Features == null || !Features.TryGetValue(key, out var feature) || feature == null)
                return null;

            var rule = (feature.Rules ?? new List<FeatureRule>())
                .FirstOrDefault(r => r.Force != null && Matches(r.Condition));
            return rule != null ? rule.Force : feature.DefaultValue;
        }

        private bool Matches(JObject condition) =>
            condition == null || condition.Properties().All(p => JToken.DeepEquals(Attributes?[p.Name], p.Value));

        private static bool IsOn(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                return false;

            var text = value.Type == JTokenType.Boolean ? value.ToString().ToLowerInvariant() : value.ToString();
            return text != "" && text != "0" && text != "false";
        }
    }
}
