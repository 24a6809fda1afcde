/*
 * Maps the app's model calls onto the backend's HTTP API through INetClient. Each method copies
 * fields from the app's data objects into a request DTO, awaits one or two network calls, and
 * builds a new data object from selected response fields. RequestVidAsync obtains a vid from the
 * device identity alone, and SignUpAsync or LogInAsync then exchange credentials plus that vid for
 * an access token. Most other calls pass that token, along with the vid where the request names
 * it. The platform uid and PlatformDTO are sent only on the vid, signup and login requests, and
 * the class keeps no state beyond its two injected dependencies.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Branerex.Model.Data;
using Branerex.Model.Net;
using Branerex.Model.Net.Requests;
using Branerex.Model.Platforms;

namespace Branerex.Model
{
  internal class Client : IClient
  {
    /// <summary>
    /// Network layer; every call here is awaited with ConfigureAwait(false), so continuations do
    /// not return to the caller's synchronization context.
    /// </summary>
    private readonly INetClient _client;
    /// <summary>
    /// Supplies the uid and the fields packed by GetPlatformDTO, and each property is read at call
    /// time.
    /// </summary>
    private readonly IPlatform _platform;

    public Client(INetClient client, IPlatform platform)
    {
      _client = client;
      _platform = platform;
    }

    /// <summary>
    /// Only coupon.Code is read, and the returned CouponData is built entirely from the response,
    /// so Expired and Type are the server's answer.
    /// </summary>
    public async Task<CouponData> CheckCouponAsync(CouponData coupon, CancellationToken cancellationToken)
    {
      var response = await _client.SendCouponsCodeAsync(coupon.Code, cancellationToken).ConfigureAwait(false);

      return new CouponData
      {
        Code = response.data.coupon_code,
        Expired = response.data.expired,
        Type = response.data.type
      };
    }

    /// <summary>
    /// The vid from id goes into the body and is copied into the result, while the new token
    /// replaces whatever id.Token held; the old token is not sent.
    /// </summary>
    public async Task<IdData> LogInAsync(IdData id, LoginData credentials, CancellationToken cancellationToken)
    {
      var data = new LoginUserDTO
      {
        email = credentials.Email,
        password = credentials.Password,
        vid = id.Vid
      };

      // Identity headers are sent instead of a bearer token, since the caller has none yet.
      var response = await _client.SendUsersTokensAsync(_platform.Uid, GetPlatformDTO(), data, cancellationToken).ConfigureAwait(false);

      return new IdData
      {
        Vid = id.Vid,
        Token = response.data.access_token
      };
    }

    /// <summary>
    /// NetClient turns an empty or null ping body into streaming_eligible false, so Eligible is
    /// false in that case and this method never reads a null response.
    /// </summary>
    public async Task<PermissionData> PingAsync(IdData id, CancellationToken cancellationToken)
    {
      var request = new PingRequestDTO
      {
        vid = id.Vid
      };

      var response = await _client.SendPingAsync(id.Token, request, cancellationToken).ConfigureAwait(false);

      return new PermissionData
      {
        Eligible = response.streaming_eligible
      };
    }

    /// <summary>
    /// No response body is read, and an error status surfaces as an exception thrown from
    /// NetClient.
    /// </summary>
    public async Task ReportStreamingStatusAsync(IdData id, StatusData value, CancellationToken cancellationToken)
    {
      var data = new PatchVidSettingsDTO
      {
        streaming_enabled = value.Enabled
      };

      await _client.SendVidsSettingsAsync(id.Vid, id.Token, data, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Today comes from the vid's realtime balance and Total from the user-wide payout balance. The
    /// two requests run one after the other, so if the first throws, the second is never sent.
    /// </summary>
    public async Task<CreditsData> RequestActiveCreditsAsync(IdData id, CancellationToken cancellationToken)
    {
      var resultVid = await _client.SendVidsBalancesRealtimeAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);
      var resultUser = await _client.SendUsersBalancesAsync(id.Token, cancellationToken).ConfigureAwait(false);

      return new CreditsData
      {
        Today = resultVid.data.balance.credits,
        Total = resultUser.data.payout.credits
      };
    }

    /// <summary>
    /// Only the calendar day of each DateTime is kept; the time of day is discarded before the
    /// range is sent.
    /// </summary>
    public async Task<TrafficData> RequestActiveTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
    {
      var dateRangeFrom = dateFrom.ToString("yyyy-MM-dd");
      var dateRangeTo = dateTo.ToString("yyyy-MM-dd");

      var response = await _client.SendVidsTotalTrafficAsync(id.Vid, id.Token, dateRangeFrom, dateRangeTo, cancellationToken).ConfigureAwait(false);

      return new TrafficData
      {
        Gathering = response.data.total_traffic,
        Streaming = response.data.total_streaming_seconds
      };
    }

    public async Task<UserData> RequestInfoAsync(IdData id, CancellationToken cancellationToken)
    {
      var response = await _client.SendUsersMeAsync(id.Token, cancellationToken).ConfigureAwait(false);

      return new UserData
      {
        Email = response.data.email
      };
    }

    /// <summary>
    /// Both figures here are scoped to the vid: Today is its realtime balance and Total its balance
    /// from the total endpoint.
    /// </summary>
    public async Task<CreditsData> RequestPassiveCreditsAsync(IdData id, CancellationToken cancellationToken)
    {
      var resultToday = await _client.SendVidsBalancesRealtimeAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);
      var resultTotal = await _client.SendVidsBalancesTotalAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

      return new CreditsData
      {
        Today = resultToday.data.balance.credits,
        Total = resultTotal.data.balance.credits
      };
    }

    /// <summary>
    /// Sends the same vid-scoped traffic request as RequestActiveTrafficAsync and maps the response
    /// the same way.
    /// </summary>
    public async Task<TrafficData> RequestPassiveTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
    {
      var dateRangeFrom = dateFrom.ToString("yyyy-MM-dd");
      var dateRangeTo = dateTo.ToString("yyyy-MM-dd");

      var response = await _client.SendVidsTotalTrafficAsync(id.Vid, id.Token, dateRangeFrom, dateRangeTo, cancellationToken).ConfigureAwait(false);

      return new TrafficData
      {
        Gathering = response.data.total_traffic,
        Streaming = response.data.total_streaming_seconds
      };
    }

    /// <summary>
    /// Active is the server's report of whether the vid is streaming now, which is separate from
    /// the Enabled setting read by RequestStreamingStatusAsync.
    /// </summary>
    public async Task<StateData> RequestStreamingStateAsync(IdData id, CancellationToken cancellationToken)
    {
      var response = await _client.SendVidsStatusesAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

      return new StateData
      {
        Active = response.data.streaming
      };
    }

    /// <summary>
    /// Reads back the setting that ReportStreamingStatusAsync writes.
    /// </summary>
    public async Task<StatusData> RequestStreamingStatusAsync(IdData id, CancellationToken cancellationToken)
    {
      var response = await _client.ReceiveVidsSettingsAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

      return new StatusData
      {
        Enabled = response.data.streaming_enabled
      };
    }

    public async Task<IdData> RequestVidAsync(CancellationToken cancellationToken)
    {
      var response = await _client.SendVidsAsync(_platform.Uid, GetPlatformDTO(), cancellationToken).ConfigureAwait(false);

      // Only Vid is filled and Token keeps its default, so a signup or login must follow before
      // token-bearing calls can authorize.
      return new IdData
      {
        Vid = response.data.vid
      };
    }

    public async Task<IdData> SignUpAsync(IdData id, SignupData credentials, CancellationToken cancellationToken)
    {
      var data = new CreateUserDTO
      {
        email = credentials.Email,
        password = credentials.Password,
        vid = id.Vid
      };

      // The coupon is left null when blank, and because the serializer ignores nulls, the field is
      // then absent from the JSON.
      if (!String.IsNullOrEmpty(credentials.Coupon))
      {
        data.coupon = credentials.Coupon;
      }

      var response = await _client.SendUsersAsync(_platform.Uid, GetPlatformDTO(), data, cancellationToken).ConfigureAwait(false);

      return new IdData
      {
        Vid = id.Vid,
        Token = response.data.access_token
      };
    }

    /// <summary>
    /// Builds a new DTO on each call; reading Manufacturer and Model each runs a WMI query in
    /// Platform.
    /// </summary>
    private PlatformDTO GetPlatformDTO()
    {
      return new PlatformDTO
      {
        platform = _platform.Name,
        manufacturer = _platform.Manufacturer,
        model = _platform.Model,
        os = _platform.Os,
        os_version = _platform.OsVersion
      };
    }
  }
}
