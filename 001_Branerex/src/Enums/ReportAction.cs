/*
 * Reportable actions, numbered from zero in declaration order, so inserting a member renumbers
 * every member after it.
 */
namespace Branerex.Enums
{
    public enum ReportAction
    {
        Signup,
        SignupFacebook,
        SignupGoogle,
        Login,
        LoginFacebook,
        LoginGoogle,
        Coupon,
        ResetPassword,
        Initialize,
        AcceptTerms,
        ToggleStreaming,
        Service,
        ToggleLaunch,
        ToggleGathering,
        ToggleTheme,
        ChangePassword
    }
}
