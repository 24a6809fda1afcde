/*
 * Gathers account details, credit figures and traffic history for an id from the provider and
 * pushes each to its own group of subscribers. RefreshAsync runs three steps in order, each
 * awaiting the provider before it publishes, so an exception in one step stops the later ones.
 * Whether the id has a token decides the flow: without one, no account info is requested and only
 * device credits are published, with User null. Clear publishes zeroed or empty values on all
 * three channels.
 */
namespace Branerex.Core.Components;

using System.Threading;
using System.Threading.Tasks;

using Common.Observers;
using Data;
using Messages;
using Providers;

public class Information : IInformation, IPublisher<CreditsMessage>, IPublisher<HistoryMessage>, IPublisher<UserInfoMessage>
{
    private readonly IProvider _provider;
    private readonly Publisher<CreditsMessage> _credits = new();
    private readonly Publisher<HistoryMessage> _history = new();
    private readonly Publisher<UserInfoMessage> _userInfo = new();

    public Information(IProvider provider)
    {
        _provider = provider;
    }

    public void Clear()
    {
        _userInfo.Publish(new() { Email = string.Empty });
        // Device is shaped as ((gathering, streaming, today's credits), total credits) and is all
        // zeros here, while a null User means there are no account figures.
        _credits.Publish(new()
        {
            Device = ((0, 0, new CreditsData { Amount = 0, Worth = 0 }), new CreditsData { Amount = 0, Worth = 0 }),
            User = null
        });

        _history.Publish(new() { Device = null });
    }

    public async Task RefreshAsync(IdData id, CancellationToken cancellationToken)
    {
        var info = await LoadInfoAsync(id, cancellationToken).ConfigureAwait(false);
        // Info must come first because its token check picks the credit path and its Earning value
        // is passed on to the user credits request.
        await LoadCreditsAsync(id, info, cancellationToken).ConfigureAwait(false);
        await LoadHistoryAsync(id, cancellationToken).ConfigureAwait(false);
    }

    public void Update(string email)
    {
        _userInfo.Publish(new() { Email = email });
    }

    public void Subscribe(ISubscriber<CreditsMessage> subscriber) =>
        _credits.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<CreditsMessage> subscriber) =>
        _credits.Unsubscribe(subscriber);

    public void Subscribe(ISubscriber<HistoryMessage> subscriber) =>
        _history.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<HistoryMessage> subscriber) =>
        _history.Unsubscribe(subscriber);

    public void Subscribe(ISubscriber<UserInfoMessage> subscriber) =>
        _userInfo.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<UserInfoMessage> subscriber) =>
        _userInfo.Unsubscribe(subscriber);

    private async Task<UserData> LoadInfoAsync(IdData id, CancellationToken cancellationToken)
    {
        var info = new UserData();
        // With no token the result is a fresh empty UserData and no user message is published.
        if (!string.IsNullOrEmpty(id.Token))
        {
            info = await _provider.RequestInfoAsync(id, cancellationToken).ConfigureAwait(false);
            _userInfo.Publish(new() { Id = info.Id, Email = info.Email, Earning = info.Earning });
        }

        return info;
    }

    private async Task LoadCreditsAsync(IdData id, UserData info, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(id.Token))
        {
            await LoadPassiveCreditsAsync(id, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            await LoadActiveCreditsAsync(id, info, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task LoadActiveCreditsAsync(IdData id, UserData info, CancellationToken cancellationToken)
    {
        var now = System.DateTime.UtcNow;
        // Traffic is requested for a range whose start and end are the same UTC instant, the
        // moment of the call.
        var traffic = await _provider.RequestDeviceTrafficAsync(id, now, now, cancellationToken).ConfigureAwait(false);
        var device = await _provider.RequestDeviceCreditsAsync(id, cancellationToken).ConfigureAwait(false);
        // The flag passed says only whether Earning has a value. Earned in the result may be null
        // and is then published as null, while payout and total are copied in every case.
        var user = await _provider.RequestUserCreditsAsync(id, info.Earning.HasValue, cancellationToken).ConfigureAwait(false);
        _credits.Publish(new()
        {
            Device = ((traffic.Gathering, traffic.Streaming, new CreditsData { Amount = device.Today.Amount, Worth = device.Today.Worth }),
              new CreditsData { Amount = device.Total.Amount, Worth = device.Total.Worth }),
            User = (user.Earned != null ? new CreditsData { Amount = user.Earned.Value.Amount, Worth = user.Earned.Value.Worth } : null,
              new CreditsData { Amount = user.Payout.Amount, Worth = user.Payout.Worth },
              new CreditsData { Amount = user.Total.Amount, Worth = user.Total.Worth })
        });
    }

    /// <summary>
    /// Publishes the same device figures as the active path but no account credits. It is used when
    /// the id carries no token.
    /// </summary>
    private async Task LoadPassiveCreditsAsync(IdData id, CancellationToken cancellationToken)
    {
        var now = System.DateTime.UtcNow;
        var traffic = await _provider.RequestDeviceTrafficAsync(id, now, now, cancellationToken).ConfigureAwait(false);
        var device = await _provider.RequestDeviceCreditsAsync(id, cancellationToken).ConfigureAwait(false);
        _credits.Publish(new()
        {
            Device = ((traffic.Gathering, traffic.Streaming, new CreditsData { Amount = device.Today.Amount, Worth = device.Today.Worth }),
              new CreditsData { Amount = device.Total.Amount, Worth = device.Total.Worth }),
            User = null
        });
    }

    private async Task LoadHistoryAsync(IdData id, CancellationToken cancellationToken)
    {
        var data = await _provider.RequestDeviceHistoryAsync(id, cancellationToken).ConfigureAwait(false);
        // The provider's history data is published unchanged; Clear publishes null in the same
        // field.
        _history.Publish(new() { Device = data });
    }
}
