/*
 * Checks an email string and returns the first problem found as an EmailError, testing for empty
 * before format; None means it passed.
 */
using Branerex.Enums;
using System.ComponentModel.DataAnnotations;

namespace Branerex.Validators
{
    public class EmailValidator : IEmailValidator
    {
        public EmailError Validate(string email)
        {
            var error = EmailError.None;

            if (string.IsNullOrEmpty(email))
            {
                error = EmailError.Empty;
            }
            else if (!VerifyFormat(email))
            {
                error = EmailError.InvalidFormat;
            }

            return error;
        }

        private static bool VerifyFormat(string email)
        {
            // The format rules are those of DataAnnotations' EmailAddressAttribute.
            return email != null && new EmailAddressAttribute().IsValid(email);
        }
    }
}
