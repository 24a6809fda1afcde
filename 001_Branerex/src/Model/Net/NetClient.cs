/*
 * Wraps HttpClient for the backend's v1 REST API. Each public method builds an HttpRequestMessage,
 * adds either a bearer token (Authorize) or device identity headers (Identify) and, where needed,
 * a JSON body (Encode). It then passes the request through SendAsync, which raises typed
 * exceptions for error statuses before Decode deserializes the body into the response DTO. The
 * constructor sets BaseAddress, Timeout and default headers on the injected HttpClient, and
 * because HttpClient rejects a BaseAddress change after its first request, the client must arrive
 * unused.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Branerex.Exceptions;
using Branerex.Model.Net.Requests;
using Branerex.Model.Net.Responses;
using Branerex.Model.Net.Responses.Data;
using Branerex.Model.Net.Responses.Meta;
using Branerex.Model.Serialization;

using HttpMethod = System.Net.Http.HttpMethod;

namespace Branerex.Model.Net
{
  /// <summary>
  /// All requests go to one base address: the ApiUri setting of the program's .config, else the
  /// constant. Every non-2xx response is turned into an exception before its body is decoded.
  /// </summary>
  internal class NetClient : INetClient
  {
    private readonly HttpClient _client;
    private readonly IJsonSerializer _serializer;

    /// <summary>
    /// Relative paths such as "api/v1/ping" are resolved against this address, which relies on the
    /// trailing slash; without it, the last path segment would be replaced rather than extended.
    /// The same applies to a configured value.
    /// </summary>
    private const string _apiUri = "https://api.backend.example/";

    public NetClient(HttpClient client, IJsonSerializer serializer)
    {
      _client = client;
      // AppSettings yields null for a missing key, so the constant is used; a malformed configured
      // value throws UriFormatException here.
      _client.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["ApiUri"] ?? _apiUri);
      // A request that exceeds three minutes ends with a TaskCanceledException from HttpClient.
      _client.Timeout = TimeSpan.FromMinutes(3);
      _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
      // Default headers go on every request sent through this HttpClient.
      _client.DefaultRequestHeaders.Add("X-Api-Request", "true");

      _serializer = serializer;
    }

    //v1

    public async Task<ResponseDTO<SingleEntityDTO, CouponDTO>> SendCouponsCodeAsync(string code, CancellationToken cancellationToken)
    {
      // The code is escaped, so characters such as '/' or '?' stay part of it.
      var request = new HttpRequestMessage(HttpMethod.Get, "api/v1/coupons/" + Uri.EscapeDataString(code));
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, CouponDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<PingDTO> SendPingAsync(string token, PingRequestDTO data, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/ping");
      Authorize(request, token);
      request.Content = Encode(data);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);
      // Decode yields null for an empty body or JSON null.
      var result = await Decode<PingDTO>(response.Content).ConfigureAwait(false);

      if (result == null)
      {
        // Substitutes "not eligible" so that callers never receive a null result.
        result = new PingDTO
        {
          streaming_eligible = false
        };
      }

      return result;
    }

    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersAsync(string uid, PlatformDTO platform, CreateUserDTO data, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/users");
      Identify(request, uid, platform);
      request.Content = Encode(data);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, UserBalanceDTO>> SendUsersBalancesAsync(string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, "api/v1/users/balances");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, UserBalanceDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, UserDTO>> SendUsersMeAsync(string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, "api/v1/users/me");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, UserDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, AccessTokenDTO>> SendUsersTokensAsync(string uid, PlatformDTO platform, LoginUserDTO data, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/users/tokens");
      Identify(request, uid, platform);
      request.Content = Encode(data);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, AccessTokenDTO>>(response.Content).ConfigureAwait(false);
    }

    /// <summary>
    /// Queries traffic across the whole user account rather than one vid.
    /// </summary>
    public async Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendUsersTotalTrafficAsync(string token, string dateFrom, string dateTo, CancellationToken cancellationToken)
    {
      // ParseQueryString on an empty string returns a collection whose ToString URL-encodes its
      // pairs, producing "date_from=…&date_to=…" for the query.
      var parameters = System.Web.HttpUtility.ParseQueryString(string.Empty);

      parameters["date_from"] = dateFrom;
      parameters["date_to"] = dateTo;

      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/dashboards/total_traffic?{parameters}");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<CollectionDTO, TotalTrafficDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, VidDTO>> SendVidsAsync(string uid, PlatformDTO platform, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/vids");
      Identify(request, uid, platform);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, VidDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesRealtimeAsync(string vid, string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/vids/{vid}/balances/realtime");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>>(response.Content).ConfigureAwait(false);
    }

    /// <summary>
    /// Decodes into the same RealtimeBalanceDTO shape as the realtime endpoint, and Client reads
    /// data.balance.credits from both.
    /// </summary>
    public async Task<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>> SendVidsBalancesTotalAsync(string vid, string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/vids/{vid}/balances/total");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, RealtimeBalanceDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task SendVidsSettingsAsync(string vid, string token, PatchVidSettingsDTO data, CancellationToken cancellationToken)
    {
      var method = new HttpMethod("PATCH");
      var request = new HttpRequestMessage(method, $"api/v1/vids/{vid}/settings");
      Authorize(request, token);
      request.Content = Encode(data);

      // The response body is ignored; only the status check inside SendAsync matters.
      await SendAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, VidStatusesDTO>> SendVidsStatusesAsync(string vid, string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/vids/{vid}/statuses");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, VidStatusesDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<CollectionDTO, TotalTrafficDTO>> SendVidsTotalTrafficAsync(string vid, string token, string dateFrom, string dateTo, CancellationToken cancellationToken)
    {
      var parameters = System.Web.HttpUtility.ParseQueryString(string.Empty);

      parameters["date_from"] = dateFrom;
      parameters["date_to"] = dateTo;

      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/vids/{vid}/total_traffic?{parameters}");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<CollectionDTO, TotalTrafficDTO>>(response.Content).ConfigureAwait(false);
    }

    public async Task<ResponseDTO<SingleEntityDTO, VidSettingsDTO>> ReceiveVidsSettingsAsync(string vid, string token, CancellationToken cancellationToken)
    {
      var request = new HttpRequestMessage(HttpMethod.Get, $"api/v1/vids/{vid}/settings");
      Authorize(request, token);
      var response = await SendAsync(request, cancellationToken).ConfigureAwait(false);

      return await Decode<ResponseDTO<SingleEntityDTO, VidSettingsDTO>>(response.Content).ConfigureAwait(false);
    }

    //v1

    private void Authorize(HttpRequestMessage request, string token)
    {
      // With a null or empty token the request carries no Authorization header at all.
      if (!String.IsNullOrEmpty(token))
      {
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
      }
    }

    private void Identify(HttpRequestMessage request, string uid, PlatformDTO platform)
    {
      // The JSON is UTF-8 encoded and then base64-encoded, so non-ASCII manufacturer or model text
      // still yields a header value of plain ASCII.
      var text = _serializer.Serialize(platform);
      var encodedText = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

      // Headers.Add appends, so Identify is meant to be called once per newly created request.
      request.Headers.Add("x-uid", uid);
      request.Headers.Add("x-platform", encodedText);
    }

    private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
      // With the default completion option, HttpClient buffers the whole body before returning, so
      // Decode later reads it from memory; the response is passed back undisposed for that read.
      var response = await _client.SendAsync(request, cancellationToken).ConfigureAwait(false);
      // The status is checked before any caller decodes the body, so success DTOs are never parsed
      // from an error body.
      await ThrowOnApiErrorAsync(response).ConfigureAwait(false);

      return response;
    }

    private async Task ThrowOnApiErrorAsync(HttpResponseMessage response)
    {
      if (!response.IsSuccessStatusCode)
      {
        // An error body that is empty or not JSON, such as a gateway's page, gives an error of
        // the status alone.
        ErrorDTO error = null;
        try
        {
          error = await Decode<ErrorDTO>(response.Content).ConfigureAwait(false);
        }
        catch (Newtonsoft.Json.JsonException)
        {
        }
        // The fallback also applies when the body decodes to null. For example, a 502 becomes type
        // 502 with details "Bad Gateway" and a null title, which leads to BranerexApiException.
        error ??= new ErrorDTO { type = (int)response.StatusCode, details = response.ReasonPhrase };

        // Titles are compared with exact, case-sensitive string equality.
        if (error.title == "network_overused")
        {
          throw new BranerexOverusedException(error.type, error.title, error.details);
        }

        if (error.title == "bad_ip")
        {
          throw new BranerexUnusableException(error.type, error.title, error.details);
        }

        // Any other error, including one without a title, becomes the general API exception.
        throw new BranerexApiException(error.type, error.title, error.details);
      }
    }

    private HttpContent Encode(object data)
    {
      // StringContent encodes the text as UTF-8, and the content type is then replaced with plain
      // application/json, which carries no charset parameter.
      return new StringContent(_serializer.Serialize(data))
      {
        Headers =
        {
          ContentType = new MediaTypeHeaderValue("application/json")
        }
      };
    }

    private async Task<T> Decode<T>(HttpContent content)
    {
      // The whole body is read as one string, decoded with the charset the response declares.
      var text = await content.ReadAsStringAsync().ConfigureAwait(false);

      return _serializer.Deserialize<T>(text);
    }
  }
}
