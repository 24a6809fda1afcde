/*
 * Keeps the device's Vid and token in the settings store, asks the provider for a new pair when no
 * Vid is stored, and tells subscribers when such a pair was generated. Clear, Save and the load
 * path all take the same lock, so reads and writes of the stored pair are serialized, and a load
 * that runs after another has stored a Vid reuses that Vid.
 */
namespace Branerex.Core.Components;

using System.Threading;
using System.Threading.Tasks;

using Configuration;
using Common.Loggers;
using Common.Lockers;
using Common.Observers;
using Data;
using Messages;
using Providers;

public class Identifier : IIdentifier, IPublisher<IdentifierMessage>
{
    private readonly ILogger _logger;
    private readonly IProvider _provider;
    private readonly IIdentifierSettings _settings;
    private readonly Locker _mutex = new();
    private readonly Publisher<IdentifierMessage> _identifier = new();

    public Identifier(
        ILogger logger,
        IProvider provider,
        IIdentifierSettings settings)
    {
        _logger = logger;
        _provider = provider;
        _settings = settings;
    }

    public void Clear()
    {
        using (_mutex.Lock())
        {
            _settings.Vid = null;
            _settings.Token = null;
            _logger.Debug("Vid cleared");
            _logger.Debug("Token cleared");
        }
    }

    public async Task<IdData> LoadAsync(CancellationToken cancellationToken)
    {
        // The Generated message is published here, after LoadDataAsync has released the lock, so
        // subscribers are notified without the lock held.
        var (generated, id) = await LoadDataAsync(cancellationToken).ConfigureAwait(false);

        if (generated)
        {
            _identifier.Publish(new() { Generated = true });
        }

        return id;
    }

    public void Save(IdData id)
    {
        using (_mutex.Lock())
        {
            _settings.Token = id.Token;
            _settings.Vid = id.Vid;
            _logger.Debug($"Vid: {id.Vid}");
            _logger.Debug("Token updated");
        }
    }

    public void Subscribe(ISubscriber<IdentifierMessage> subscriber) =>
        _identifier.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<IdentifierMessage> subscriber) =>
        _identifier.Unsubscribe(subscriber);

    private async Task<(bool, IdData)> LoadDataAsync(CancellationToken cancellationToken)
    {
        using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            var id = new IdData { Token = _settings.Token, Vid = _settings.Vid };
            var generated = false;

            // Only a missing or empty Vid triggers a request; a stored Vid with an empty token is
            // returned as is. If the request throws, nothing is written and no message is
            // published.
            if (string.IsNullOrEmpty(id.Vid))
            {
                id = await _provider.RequestVidAsync(cancellationToken).ConfigureAwait(false);
                generated = true;

                _settings.Token = id.Token;
                _settings.Vid = id.Vid;
                _logger.Debug($"Vid: {id.Vid}");
                _logger.Debug("Token updated");
            }

            return (generated, id);
        }
    }
}
