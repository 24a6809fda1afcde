/*
 * Wraps an HttpClient as a typed client for a JSON REST API. Each public method picks an HTTP verb
 * and a relative path, and passes a setup callback that can attach a bearer token (Authorize), uid
 * and platform headers (Identify) and a JSON body (Encode). SendQueryAsync or SendCommandAsync
 * builds the request, runs the callback, sends it through SendAsync and checks the status with
 * ValidateAsync; queries then deserialize the body with DecodeAsync, while commands ignore it.
 * Transport errors, non-success statuses and serializer failures all surface as exceptions. The
 * constructor changes the injected HttpClient's base address, timeout and default headers, so it
 * has to run before that client sends anything.
 */
using Branerex.Common.Host;
using Branerex.Common.Serializers;
using Branerex.Core.Exceptions;
using Branerex.Core.Providers.Net.Requests;
using Branerex.Core.Providers.Net.Responses;
using Branerex.Core.Providers.Net.Responses.Data;
using Branerex.Core.Providers.Net.Responses.Meta;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Branerex.Core.Providers.Net;

/// <summary>
/// Holds no per-request state: every call builds its own HttpRequestMessage, and the only shared
/// objects are the injected client and serializer.
/// </summary>
public class NetClient : INetClient
{
    /// <summary>
    /// The injected client, which the constructor configures in place; every request in this class
    /// goes through it, via SendAsync.
    /// </summary>
    private readonly HttpClient _client;
    /// <summary>
    /// Used both ways: to write request bodies and platform headers, and to read success and error
    /// response bodies.
    /// </summary>
    private readonly IJsonSerializer _serializer;

    /// <summary>
    /// Static, so the app setting is read once for the whole process; the fallback is used only
    /// when the key is absent.
    /// </summary>
    private static readonly string _apiUri = System.Configuration.ConfigurationManager.AppSettings["ApiUri"] ?? "https://api.bandwidth-share.example/";

    public NetClient(HttpClient client, IProcessEnvironment environment, IJsonSerializer serializer)
    {
        _client = client;

        // Request paths are relative and have no leading slash, so they resolve after the last '/'
        // of this address; a base address with a path but no trailing slash would lose its last
        // segment. HttpClient throws if BaseAddress or Timeout is set after the client has sent a
        // request.
        _client.BaseAddress = new Uri(_apiUri);
        // Covers the whole exchange; when it runs out, HttpClient throws TaskCanceledException,
        // which SendAsync does not wrap.
        _client.Timeout = TimeSpan.FromMinutes(3);
        // Gives the User-Agent a product token made of the name and the entry assembly's version.
        _client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("Branerex", Assembly.GetEntryAssembly().GetName().Version.ToString()));
        // The single-argument ProductInfoHeaderValue constructor takes a comment, which must be in
        // parentheses, so the OS version follows the product token as "(...)".
        _client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue($"({environment.OsVersion})"));
        // These default headers are added on each construction, so one HttpClient passed to two
        // instances gets them twice.
        _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        _client.DefaultRequestHeaders.Add("X-Api-Request", "true");

        _serializer = serializer;
    }

    /// <summary>
    /// The code is escaped with Uri.EscapeDataString, so a '/' or '?' in it stays inside one path
    /// segment. The empty callback means the request carries neither a token nor identity headers.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, CouponDTO>> SendCouponsCodeAsync(string code, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, CouponDTO>>
        (
            HttpMethod.Get,
            $"api/v1/coupons/{Uri.EscapeDataString(code)}",
            cancellationToken,
            request => { }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, JtBalanceDTO>> SendEarningsJtAsync(string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, JtBalanceDTO>>
        (
            HttpMethod.Get,
            "api/v1/earnings/jt",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Unlike the other queries, a body that deserializes to null does not reach the caller; it is
    /// swapped for a PingDTO marked not eligible.
    /// </summary>
    public async Task<PingDTO> SendPingAsync(string token, PingRequestDTO data, CancellationToken cancellationToken)
    {
        var response = await SendQueryAsync<PingDTO>
        (
            HttpMethod.Post,
            "api/v1/ping",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

        if (response is null)
            response = new PingDTO { streaming_eligible = false };

        return response;
    }

    /// <summary>
    /// Identifies the caller with the uid and platform headers rather than a bearer token, and
    /// sends the JSON body.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersAsync(string uid, PlatformDTO platform, CreateUserDTO data, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>
        (
            HttpMethod.Post,
            "api/v1/users",
            cancellationToken,
            request =>
            {
                Identify(request, uid, platform);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, UserBalanceDTO>> SendUsersBalancesAsync(string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, UserBalanceDTO>>
        (
            HttpMethod.Get,
            "api/v1/users/balances",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, UserDTO>> SendUsersMeAsync(string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, UserDTO>>
        (
            HttpMethod.Get,
            "api/v1/users/me",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Shares its setup with SendUsersAsync and the two OAuth variants below; only the path and the
    /// DTO type differ.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensAsync(string uid, PlatformDTO platform, LoginUserDTO data, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>
        (
            HttpMethod.Post,
            "api/v1/users/tokens",
            cancellationToken,
            request =>
            {
                Identify(request, uid, platform);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensFacebookAsync(string uid, PlatformDTO platform, OauthLoginUserDTO data, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>
        (
            HttpMethod.Post,
            "api/v1/users/tokens/facebook",
            cancellationToken,
            request =>
            {
                Identify(request, uid, platform);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensGoogleAsync(string uid, PlatformDTO platform, OauthLoginUserDTO data, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>
        (
            HttpMethod.Post,
            "api/v1/users/tokens/google",
            cancellationToken,
            request =>
            {
                Identify(request, uid, platform);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// ParseQueryString on an empty string returns a collection whose ToString URL-encodes the
    /// pairs. With dateFrom "a b" and dateTo "c", the path ends with
    /// "?date_from=a+b&amp;date_to=c".
    /// </summary>
    public async Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendUsersTotalTrafficAsync(string token, string dateFrom, string dateTo, CancellationToken cancellationToken)
    {
        var query = HttpUtility.ParseQueryString(string.Empty);
        query["date_from"] = dateFrom;
        query["date_to"] = dateTo;

        return await SendQueryAsync<ResponseDTO<CollectionDTO, TotalTrafficDTO>>
        (
            HttpMethod.Get,
            $"api/v1/dashboards/total_traffic?{query}",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, VidDTO>> SendVidsAsync(string uid, PlatformDTO platform, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, VidDTO>>
        (
            HttpMethod.Post,
            "api/v1/vids",
            cancellationToken,
            request =>
            {
                Identify(request, uid, platform);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// The vid is put into the path as given. The realtime and total balance endpoints both
    /// deserialize into RealtimeBalanceDTO.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesRealtimeAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/balances/realtime",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesTotalAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/balances/total",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Same as SendVidsBalancesTotalAsync, but the segment names a device id instead of a vid.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendDeviceBalancesTotalAsync(string id, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>>
        (
            HttpMethod.Get,
            $"api/v1/devices/{id}/balances/total",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// The data part is deserialized into a dictionary keyed by DateTime, so the serializer must be
    /// able to parse each property name of that JSON object as a date.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>> SendVidsEarningsStatsAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/earnings/stats",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>> SendDeviceEarningsStatsAsync(string id, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, Dictionary<DateTime, DateEarningsDTO>>>
        (
            HttpMethod.Get,
            $"api/v1/devices/{id}/earnings/stats",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// PATCH is built from its name. Going through SendCommandAsync means any response body is not
    /// read.
    /// </summary>
    public async Task SendVidsSettingsAsync(string vid, string token, PatchVidSettingsDTO data, CancellationToken cancellationToken) =>
        await SendCommandAsync
        (
            new HttpMethod("PATCH"),
            $"api/v1/vids/{vid}/settings",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, VidStatusesDTO>> SendVidsStatusesAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, VidStatusesDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/statuses",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, TosStatusDTO>> SendVidsTosAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, TosStatusDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/tos",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Posts a ToS action for the vid; as a command, it returns nothing beyond success or an
    /// exception.
    /// </summary>
    public async Task SendVidsTosActionsAsync(string vid, string token, CreateTosActionDTO action, CancellationToken cancellationToken) =>
        await SendCommandAsync
        (
            HttpMethod.Post,
            $"api/v1/vids/{vid}/tos/actions",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
                request.Content = Encode(action);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<SingleEntityDTO, TosTextDTO>> SendVidsTosTextAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, TosTextDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/tos/text",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    public async Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendVidsTotalTrafficAsync(string vid, string token, string dateFrom, string dateTo, CancellationToken cancellationToken)
    {
        var query = HttpUtility.ParseQueryString(string.Empty);
        query["date_from"] = dateFrom;
        query["date_to"] = dateTo;

        return await SendQueryAsync<ResponseDTO<CollectionDTO, TotalTrafficDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/total_traffic?{query}",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);
    }

    /// <summary>
    /// GET on the same path that SendVidsSettingsAsync patches.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, VidSettingsDTO>> ReceiveVidsSettingsAsync(string vid, string token, CancellationToken cancellationToken) =>
        await SendQueryAsync<ResponseDTO<SingleEntityDTO, VidSettingsDTO>>
        (
            HttpMethod.Get,
            $"api/v1/vids/{vid}/settings",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Sends no token, so the request goes out with only the JSON body and the default headers.
    /// </summary>
    public async Task SendPasswordResetRequestAsync(RequestResetPasswordDTO data, CancellationToken cancellationToken) =>
        await SendCommandAsync
        (
            HttpMethod.Post,
            "api/v1/users/password_reset_tokens",
            cancellationToken,
            request =>
            {
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// PUT with both a bearer token and a JSON body, returning nothing on success.
    /// </summary>
    public async Task PutUsersPasswordsAsync(string token, ChangePasswordDTO data, CancellationToken cancellationToken) =>
        await SendCommandAsync
        (
            HttpMethod.Put,
            "api/v1/users/passwords",
            cancellationToken,
            request =>
            {
                Authorize(request, token);
                request.Content = Encode(data);
            }
        )
        .ConfigureAwait(false);

    /// <summary>
    /// Runs setup before sending, so any SerializeException from Encode is thrown before the
    /// network is touched. Disposing the request also disposes any content the callback attached.
    /// </summary>
    private async Task SendCommandAsync(HttpMethod method, string path, CancellationToken cancellationToken, Action<HttpRequestMessage> setup)
    {
        using (var request = new HttpRequestMessage(method, path))
        {
            setup(request);

            using (var response = await SendAsync(request, cancellationToken)
                .ConfigureAwait(false))
            {
                await ValidateAsync(response)
                    .ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Validates before decoding, so an error body is never parsed as T. The awaits sit inside the
    /// using blocks, so the response stays open until its body has been read. The result can be
    /// null if the serializer returns null.
    /// </summary>
    private async Task<T> SendQueryAsync<T>(HttpMethod method, string path, CancellationToken cancellationToken, Action<HttpRequestMessage> setup)
    {
        using (var request = new HttpRequestMessage(method, path))
        {
            setup(request);

            using (var response = await SendAsync(request, cancellationToken)
                .ConfigureAwait(false))
            {
                await ValidateAsync(response)
                    .ConfigureAwait(false);

                return await DecodeAsync<T>(response.Content)
                    .ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// A null or empty token adds no Authorization header, and the request is sent unauthenticated
    /// rather than failing.
    /// </summary>
    private void Authorize(HttpRequestMessage request, string token)
    {
        if (!string.IsNullOrEmpty(token))
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
    }

    /// <summary>
    /// The platform object is serialized to JSON, turned into UTF-8 bytes and Base64-encoded, so
    /// any characters fit in a header value. For example, JSON text "{}" would be sent as "e30=".
    /// </summary>
    private void Identify(HttpRequestMessage request, string uid, PlatformDTO platform)
    {
        var json = _serializer.Serialize(platform);

        var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

        request.Headers.Add("x-uid", uid);
        request.Headers.Add("x-platform", encoded);
    }

    /// <summary>
    /// Only HttpRequestException is wrapped, as RequestException. Cancellation and timeouts
    /// (OperationCanceledException/TaskCanceledException) reach the caller unchanged.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        try
        {
            return await _client.SendAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }
        catch (HttpRequestException ex)
        {
            throw new RequestException("Send failed", ex);
        }
    }

    /// <summary>
    /// A success status (200 to 299) returns without reading the body. Any other status always ends
    /// in an exception, because each path through the two throw helpers throws.
    /// </summary>
    private async Task ValidateAsync(HttpResponseMessage response)
    {
        try
        {
            if (!response.IsSuccessStatusCode)
            {
                // Checks the status code first, so 429, 503 and other 5xx responses throw without
                // their body being read. Other failures, such as 400 or 404, fall through to the
                // error-body handling.
                ThrowResponseException(response);

                // throws immediately
                await ThrowApiExceptionAsync(response)
                    .ConfigureAwait(false);
            }
        }
        catch (SerializerException)
        {
            // If a SerializerException escapes while the error body is handled, the caller gets a
            // ResponseException with just the status code.
            throw new ResponseException((int)response.StatusCode);
        }
    }

    /// <summary>
    /// Reads the error body as ErrorDTO. A null result becomes a DeserializeException. Otherwise
    /// the title is compared, exactly and with case, against four known values, each of which maps
    /// to its own exception type; any other title becomes a generic ApiException. Every path ends
    /// in a throw.
    /// </summary>
    private async Task ThrowApiExceptionAsync(HttpResponseMessage response)
    {
        var error = await DecodeAsync<ErrorDTO>(response.Content)
            .ConfigureAwait(false);

        if (error is null)
            throw new DeserializeException();

        if (error.title == "network_overused")
            throw new OverusedException(error.type, error.title, error.details);

        if (error.title == "bad_ip")
            throw new UnusableException(error.type, error.title, error.details);

        if (error.title == "access_token_expired")
            throw new ExpiredException(error.type, error.title, error.details);

        if (error.title == "user_device_limit_exceeded")
            throw new DeviceLimitException(error.type, error.title, error.details);

        throw new ApiException(error.type, error.title, error.details);
    }

    /// <summary>
    /// The order matters: 503 is tested before the 500 to 599 range, so it becomes
    /// MaintenanceException and not a generic ResponseException. For example, 502 throws
    /// ResponseException(502), while 401 returns without throwing.
    /// </summary>
    private static void ThrowResponseException(HttpResponseMessage response)
    {
        var status = (int)response.StatusCode;

        if (status == 429)
            throw new RateLimitException(status);

        if (status == 503)
            throw new MaintenanceException(status);

        if (status >= 500 && status <= 599)
            throw new ResponseException(status);
    }

    /// <summary>
    /// Any serializer failure is wrapped as SerializeException. StringContent encodes the text as
    /// UTF-8, and replacing its content type with "application/json" drops the charset parameter it
    /// had by default.
    /// </summary>
    private HttpContent Encode(object data)
    {
        try
        {
            return new StringContent(_serializer.Serialize(data))
            {
                Headers = { ContentType = new MediaTypeHeaderValue("application/json") }
            };
        }
        catch (Exception ex)
        {
            throw new SerializeException("Encode failed", ex);
        }
    }

    /// <summary>
    /// Reads the whole body into one string before deserializing. Both read and parse failures are
    /// wrapped as DeserializeException, for success bodies and error bodies alike.
    /// </summary>
    private async Task<T> DecodeAsync<T>(HttpContent content)
    {
        try
        {
            var text = await content.ReadAsStringAsync()
                .ConfigureAwait(false);

            return _serializer.Deserialize<T>(text);
        }
        catch (Exception ex)
        {
            throw new DeserializeException("Decode failed", ex);
        }
    }
}
