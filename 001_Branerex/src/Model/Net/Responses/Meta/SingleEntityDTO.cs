/*
 * Empty metadata type used when a response carries one entity.
 */
namespace Branerex.Model.Net.Responses.Meta
{
	internal class SingleEntityDTO
	{
	}
}
