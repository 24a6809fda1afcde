/*
 * Tracks whether streaming is eligible, enabled and active, merging permission changes, provider
 * status and provider state into one set of flags under a lock, and publishes a full snapshot
 * after each change. A refresh fetches the enabled status only until one has been recorded, which
 * lasts until Reset clears it. It then asks for the active state only when the device is both
 * eligible and enabled. Setting eligibility or enabled status to false also clears the active
 * flag.
 */
namespace Branerex.Core.Components;

using System;
using System.Threading;
using System.Threading.Tasks;

using Common.Observers;
using Data;
using Messages;
using Providers;

public class Streaming : IStreaming, IPublisher<StreamingMessage>
{
    private readonly IProvider _provider;
    private bool _active;
    private bool _eligible;
    private bool _enabled;
    private bool _updatedStatus;
    private readonly Object _guard = new();
    private readonly Publisher<StreamingMessage> _streaming = new();

    public Streaming(IProvider provider)
    {
        _provider = provider;
    }

    public void Permit(PermissionData permission)
    {
        _streaming.Publish(UpdatePermission(permission));
    }

    public async Task RefreshAsync(IdData id, CancellationToken cancellationToken)
    {
        await LoadStreamingStatusAsync(id, cancellationToken).ConfigureAwait(false);
        // Status goes first so that the enabled flag checked by LoadStreamingStateAsync reflects
        // the latest status.
        await LoadStreamingStateAsync(id, cancellationToken).ConfigureAwait(false);
    }

    public void Reset()
    {
        lock (_guard)
        {
            _active = false;
            _eligible = false;
            _enabled = false;
            _updatedStatus = false;
        }

        // The reset snapshot is published after the lock is released, as are the snapshots from
        // the other update paths.
        _streaming.Publish(new() { Active = false, Eligible = false, Enabled = false, Reported = false });
    }

    public async Task SaveStatusAsync(IdData id, StatusData status, CancellationToken cancellationToken)
    {
        await _provider.ReportStreamingStatusAsync(id, status, cancellationToken).ConfigureAwait(false);
        // Reported is true only on this path, once the provider call has returned. UpdateStatus
        // also marks the status as loaded, so later refreshes skip the status request.
        _streaming.Publish(UpdateStatus(status.Enabled, reported: true));
    }

    public void Subscribe(ISubscriber<StreamingMessage> subscriber) =>
        _streaming.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<StreamingMessage> subscriber) =>
        _streaming.Unsubscribe(subscriber);

    private async Task LoadStreamingStateAsync(IdData id, CancellationToken cancellationToken)
    {
        if (!ValidateState())
        {
            var active = false;
            try
            {
                var state = await _provider.RequestStreamingStateAsync(id, cancellationToken).ConfigureAwait(false);
                active = state.Active;
            }
            finally
            {
                // This runs even when the request throws or is cancelled. Active then stays false,
                // subscribers get a snapshot with Active false, and the exception still
                // propagates.
                _streaming.Publish(UpdateState(active));
            }
        }
    }

    private async Task LoadStreamingStatusAsync(IdData id, CancellationToken cancellationToken)
    {
        if (!ValidateStatus())
        {
            var status = await _provider.RequestStreamingStatusAsync(id, cancellationToken).ConfigureAwait(false);
            _streaming.Publish(UpdateStatus(status.Enabled, reported: false));
        }
    }

    private StreamingMessage UpdatePermission(PermissionData permission)
    {
        lock (_guard)
        {
            if (!permission.Eligible)
            {
                _active = false;
            }

            _eligible = permission.Eligible;
            return new() { Active = _active, Eligible = _eligible, Enabled = _enabled, Reported = false };
        }
    }

    private StreamingMessage UpdateState(bool active)
    {
        lock (_guard)
        {
            _active = active;

            return new() { Active = _active, Eligible = _eligible, Enabled = _enabled, Reported = false };
        }
    }

    private StreamingMessage UpdateStatus(bool enabled, bool reported)
    {
        lock (_guard)
        {
            if (!enabled)
            {
                _active = false;
            }

            _enabled = enabled;
            _updatedStatus = true;

            return new() { Active = _active, Eligible = _eligible, Enabled = _enabled, Reported = reported };
        }
    }

    private bool ValidateState()
    {
        lock (_guard)
        {
            // True means the state need not be fetched; for example, eligible true with enabled
            // false skips the request.
            return !_eligible || !_enabled;
        }
    }

    private bool ValidateStatus()
    {
        lock (_guard)
        {
            return _updatedStatus;
        }
    }
}
