/*
 * Transport-level contract exchanging request and response DTOs rather than core Data types. Most
 * results come wrapped in ResponseDTO, whose first type argument is SingleEntityDTO for one object
 * or CollectionDTO for the two traffic queries; SendPingAsync returns a bare PingDTO, and four
 * calls return a plain Task. The calls returning AccessTokenDTO or VidDTO take a uid and a
 * PlatformDTO instead of a token, while most others take a token string, often scoped by a vid.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Providers.Net.Requests;
using Branerex.Core.Providers.Net.Responses;
using Branerex.Core.Providers.Net.Responses.Data;
using Branerex.Core.Providers.Net.Responses.Meta;

namespace Branerex.Core.Providers.Net
{
    public interface INetClient
    {
        /// <summary>
        /// Needs no token or vid; only the coupon code is passed.
        /// </summary>
        Task<ResponseDTO<SingleEntityDTO, CouponDTO>> SendCouponsCodeAsync(string code, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, JtBalanceDTO>> SendEarningsJtAsync(string token, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a PingRequestDTO body along with the token.
        /// </summary>
        Task<PingDTO> SendPingAsync(string token, PingRequestDTO data, CancellationToken cancellationToken);
        
        Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersAsync(string uid, PlatformDTO platform, CreateUserDTO data, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, UserBalanceDTO>> SendUsersBalancesAsync(string token, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, UserDTO>> SendUsersMeAsync(string token, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensAsync(string uid, PlatformDTO platform, LoginUserDTO data, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensFacebookAsync(string uid, PlatformDTO platform, OauthLoginUserDTO data, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensGoogleAsync(string uid, PlatformDTO platform, OauthLoginUserDTO data, CancellationToken cancellationToken);

        /// <summary>
        /// Date bounds are strings, so DateTime values such as those in IProvider's traffic methods
        /// must be turned into strings before reaching this call.
        /// </summary>
        Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendUsersTotalTrafficAsync(string token, string dateFrom, string dateTo, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, VidDTO>> SendVidsAsync(string uid, PlatformDTO platform, CancellationToken cancellationToken);

        /// <summary>
        /// Realtime and total balance queries share RealtimeBalanceDTO as their result type.
        /// </summary>
        Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesRealtimeAsync(string vid, string token, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesTotalAsync(string vid, string token, CancellationToken cancellationToken);
        /// <summary>
        /// Device variants take an id where the vid variants take a vid, with the same token and
        /// result type.
        /// </summary>
        Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendDeviceBalancesTotalAsync(string id, string token, CancellationToken cancellationToken);
        
        /// <summary>
        /// Earnings stats arrive as a dictionary keyed by DateTime, with one DateEarningsDTO per
        /// key.
        /// </summary>
        Task<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>> SendVidsEarningsStatsAsync(string vid, string token, CancellationToken cancellationToken);
        Task<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>> SendDeviceEarningsStatsAsync(string id, string token, CancellationToken cancellationToken);

        /// <summary>
        /// Writes a PatchVidSettingsDTO and returns no body; ReceiveVidsSettingsAsync reads
        /// settings back as a VidSettingsDTO.
        /// </summary>
        Task SendVidsSettingsAsync(string vid, string token, PatchVidSettingsDTO data, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, VidStatusesDTO>> SendVidsStatusesAsync(string vid, string token, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, TosStatusDTO>> SendVidsTosAsync(string vid, string token, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a CreateTosActionDTO with no result, while SendVidsTosAsync and
        /// SendVidsTosTextAsync read the status and the text.
        /// </summary>
        Task SendVidsTosActionsAsync(string vid, string token, CreateTosActionDTO action, CancellationToken cancellationToken);

        Task<ResponseDTO<SingleEntityDTO, TosTextDTO>> SendVidsTosTextAsync(string vid, string token, CancellationToken cancellationToken);

        Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendVidsTotalTrafficAsync(string vid, string token, string dateFrom, string dateTo, CancellationToken cancellationToken);
        
        Task<ResponseDTO<SingleEntityDTO, VidSettingsDTO>> ReceiveVidsSettingsAsync(string vid, string token, CancellationToken cancellationToken);
        /// <summary>
        /// Takes no token, only the reset request body, whereas changing a password below needs the
        /// user token.
        /// </summary>
        Task SendPasswordResetRequestAsync(RequestResetPasswordDTO data, CancellationToken cancellationToken);
        Task PutUsersPasswordsAsync(string token, ChangePasswordDTO data, CancellationToken cancellationToken);
    }
}
