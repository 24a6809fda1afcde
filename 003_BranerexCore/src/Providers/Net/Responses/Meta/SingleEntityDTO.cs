/*
 * Empty metadata type with a public parameterless constructor, so it fits ResponseDTO's new()
 * constraint.
 */
namespace Branerex.Core.Providers.Net.Responses.Meta
{
    public class SingleEntityDTO
    {
    }
}
