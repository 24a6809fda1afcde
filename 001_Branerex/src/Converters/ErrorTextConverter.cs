using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Branerex.Enums;
using Branerex.Utilities;

namespace Branerex.Converters
{
    /// <summary>
    /// Turns an error the view models hold (an error slug, an EmailError or a PasswordError) into
    /// the text the user reads. No error gives an empty text; a slug without a text of its own
    /// gives the text of "whoops".
    /// </summary>
    public class ErrorTextConverter : IValueConverter
    {
        public static readonly ErrorTextConverter Instance = new ErrorTextConverter();

        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { ErrorSlug.Default, "Something went wrong. Please try again." },
            { ErrorSlug.InvalidCredentials, "The e-mail address or the password is wrong." },
            { ErrorSlug.DisabledUser, "This account is disabled." },
            { ErrorSlug.InvalidVid, "This device is not recognized." },
            { ErrorSlug.EmailAlreadyUsed, "An account with this e-mail address already exists." },
            { ErrorSlug.BlankVid, "This device is not recognized." },
            { ErrorSlug.MaxRegistrations, "No more accounts can be made from this device." },
            { ErrorSlug.TooManyAttempts, "Too many attempts. Please try again later." },
            { ErrorSlug.LoginTimeout, "Logging in took too long. Please try again." },
            { ErrorSlug.SignupTimeout, "Signing up took too long. Please try again." },
            { ErrorSlug.ResetTimeout, "The request took too long. Please try again." },
            { ErrorSlug.TooManyDevices, "This account has reached its device limit." },
            { ErrorSlug.CouponExpired, "The coupon has expired." },
            { ErrorSlug.NotFound, "No account has this e-mail address." },
            { ErrorSlug.InvalidCurrentPassword, "The current password is wrong." },
            { ErrorSlug.UserBlocked, "This account is blocked." },
            { "EmailError.Empty", "Enter your e-mail address." },
            { "EmailError.InvalidFormat", "Enter a valid e-mail address." },
            { "PasswordError.Empty", "Enter your password." },
            { "PasswordError.InvalidLength", "The password needs at least 8 characters." },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A field error is looked up by its type and name; None (zero) of either is no error.
            if (value is EmailError or PasswordError)
                value = (int)value == 0 ? null : value.GetType().Name + "." + value;

            var error = value as string;
            if (string.IsNullOrEmpty(error))
                return string.Empty;

            return Texts.TryGetValue(error, out var text) ? text : Texts[ErrorSlug.Default];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
