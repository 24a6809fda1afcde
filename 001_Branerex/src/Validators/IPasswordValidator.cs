/*
 * Checks a password string and reports the outcome as a PasswordError.
 */
using Branerex.Enums;

namespace Branerex.Validators
{
    public interface IPasswordValidator
    {
        PasswordError Validate(string password);
    }
}
