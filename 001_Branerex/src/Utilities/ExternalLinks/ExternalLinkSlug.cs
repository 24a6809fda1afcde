/*
 * Collects link slugs as string constants, so lookups and callers use the same keys for help,
 * legal and dashboard links.
 */
namespace Branerex.Utilities.ExternalLinks
{
    public static class ExternalLinkSlug
    {
        public const string Support = "support";
        public const string ReferralQuestions = "referral_questions";
        public const string AddDevice = "add_device";
        public const string PrivacyPolicy = "privacy_policy";
        public const string Tou = "terms_of_use";
        public const string Licenses = "open_source_licenses";
        public const string GeneralHelp = "general_help";
        public const string ContentDelivery = "content_delivery";

        /// <summary>
        /// Dashboard is set apart from the help and legal slugs above.
        /// </summary>
        public const string Dashboard = "dashboard";
    }
}
