/*
 * Checks an email string and reports the outcome as an EmailError.
 */
using Branerex.Enums;

namespace Branerex.Validators
{
    public interface IEmailValidator
    {
        EmailError Validate(string email);
    }
}
