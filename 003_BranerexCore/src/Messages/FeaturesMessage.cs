/*
 * Has no members; only its type carries meaning.
 */
namespace Branerex.Core.Messages
{
    public class FeaturesMessage
    {
    }
}
