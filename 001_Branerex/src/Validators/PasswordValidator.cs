/*
 * Checks a password and returns a PasswordError: Empty for null or empty text, InvalidLength when
 * it is too short, otherwise None.
 */
using Branerex.Enums;

namespace Branerex.Validators
{
    public class PasswordValidator : IPasswordValidator
    {
        public PasswordError Validate(string password)
        {
            var error = PasswordError.None;

            if (string.IsNullOrEmpty(password))
            {
                error = PasswordError.Empty;
            }
            else if (!VerifyLength(password))
            {
                error = PasswordError.InvalidLength;
            }

            return error;
        }

        private static bool VerifyLength(string password)
        {
            // Length counts UTF-16 code units, so "abcdefgh" (8) passes and "abcdefg" (7) fails.
            return password != null && password.Length >= 8;
        }
    }
}
