/*
 * Declares the low-level network calls, one per remote endpoint. Most results arrive as wire DTOs
 * wrapped in ResponseDTO, with SingleEntityDTO metadata for one entity or CollectionDTO for lists.
 * Calls made before authorizing take a uid and a PlatformDTO, later ones take a token, and
 * vid-scoped calls also need the vid. Traffic date bounds are strings, so the caller formats them.
 */
using Branerex.Model.Net.Requests;
using Branerex.Model.Net.Responses;
using Branerex.Model.Net.Responses.Data;
using Branerex.Model.Net.Responses.Meta;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Model.Net
{
	internal interface INetClient
	{
		Task<ResponseDTO<SingleEntityDTO, CouponDTO>> SendCouponsCodeAsync(string code, CancellationToken cancellationToken);
		/// <summary>
		/// Returns PingDTO directly, not wrapped in ResponseDTO like the other calls that return
		/// data.
		/// </summary>
		Task<PingDTO> SendPingAsync(string token, PingRequestDTO data, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersAsync(string uid, PlatformDTO platform, CreateUserDTO data, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, UserBalanceDTO>> SendUsersBalancesAsync(string token, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, UserDTO>> SendUsersMeAsync(string token, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensAsync(string uid, PlatformDTO platform, LoginUserDTO data, CancellationToken cancellationToken);
		/// <summary>
		/// Traffic totals come back as a collection, carrying pagination and ordering metadata.
		/// </summary>
		Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendUsersTotalTrafficAsync(string token, string dateFrom, string dateTo, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, VidDTO>> SendVidsAsync(string uid, PlatformDTO platform, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesRealtimeAsync(string vid, string token, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesTotalAsync(string vid, string token, CancellationToken cancellationToken);
		/// <summary>
		/// Sending settings yields no body; ReceiveVidsSettingsAsync reads the settings back.
		/// </summary>
		Task SendVidsSettingsAsync(string vid, string token, PatchVidSettingsDTO data, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, VidStatusesDTO>> SendVidsStatusesAsync(string vid, string token, CancellationToken cancellationToken);
		Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendVidsTotalTrafficAsync(string vid, string token, string dateFrom, string dateTo, CancellationToken cancellationToken);
		Task<ResponseDTO<SingleEntityDTO, VidSettingsDTO>> ReceiveVidsSettingsAsync(string vid, string token, CancellationToken cancellationToken);
	}
}
