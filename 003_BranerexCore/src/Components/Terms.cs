/*
 * Caches the terms-of-service consent status per Vid and token for up to a day, fetches it and the
 * terms text from the provider when needed, and publishes changes. VerifyAsync and UpdateAsync
 * both work under one async lock, so the cached id, status, text and timestamp are touched by one
 * of them at a time. LoadStatusAsync and LoadTextAsync depend on being called with that lock held.
 * A consent message goes out only when the cached consent changes, and text only when its version
 * matches the status.
 */
namespace Branerex.Core.Components;

using System;
using System.Threading;
using System.Threading.Tasks;

using Common.Lockers;
using Common.Observers;
using Data;
using Messages;
using Providers;

public class Terms : ITerms, IPublisher<TermsMessage>, IPublisher<TermsTextMessage>
{
    private IdData _id;
    private TosData _status;
    private TosTextData _text;
    private readonly IProvider _provider;
    /// <summary>
    /// This is set at construction, but while _id is null IsCurrent is false, so the first verify
    /// always asks the provider.
    /// </summary>
    private DateTime _time = DateTime.UtcNow;
    private readonly TimeSpan _interval = TimeSpan.FromDays(1);
    private readonly Locker _mutex = new();
    private readonly Publisher<TermsMessage> _terms = new();
    private readonly Publisher<TermsTextMessage> _termsText = new();

    public Terms(IProvider provider)
    {
        _provider = provider;
    }

    public async Task UpdateAsync(IdData id, TosData status, CancellationToken cancellationToken)
    {
        if (await SaveAsync(id, status, cancellationToken).ConfigureAwait(false))
        {
          // Published only when the provider call returned and the cached consent differs from the
          // previous one.
          _terms.Publish(new() { Accepted = status.Accepted });
        }
    }

    public async Task<bool> VerifyAsync(IdData id, CancellationToken cancellationToken)
    {
        var (status, text, changed) = await LoadAsync(id, cancellationToken).ConfigureAwait(false);

        if (changed)
        {
            _terms.Publish(new() { Accepted = status.Accepted });
        }

        if (text != null)
        {
            _termsText.Publish(new() { Text = text, Update = status.Accepted, Version = status.Version, Vid = id.Vid });
        }

        return status.Accepted;
    }

    public void Subscribe(ISubscriber<TermsMessage> subscriber) =>
        _terms.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<TermsMessage> subscriber) =>
        _terms.Unsubscribe(subscriber);

    public void Subscribe(ISubscriber<TermsTextMessage> subscriber) =>
        _termsText.Subscribe(subscriber);

    public void Unsubscribe(ISubscriber<TermsTextMessage> subscriber) =>
        _termsText.Unsubscribe(subscriber);

    private async Task<bool> SaveAsync(IdData id, TosData status, CancellationToken cancellationToken)
    {
        using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            await _provider.ReportTosStatusAsync(id, status, cancellationToken).ConfigureAwait(false);
            return Cache(id, status);
        }
    }

    private async Task<(TosData, string, bool)> LoadAsync(IdData id, CancellationToken cancellationToken)
    {
        using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            var (status, changed) = await LoadStatusAsync(id, cancellationToken).ConfigureAwait(false);
            // Text is needed when the terms are not accepted or the accepted version is no longer
            // current; otherwise it stays null and no text message is sent.
            var text = !status.Accepted || !status.Current
                ? await LoadTextAsync(id, status.Version, cancellationToken).ConfigureAwait(false)
                : null;

            return (status, text, changed);
        }
    }

    private async Task<(TosData, bool)> LoadStatusAsync(IdData id, CancellationToken cancellationToken)
    {
        var changed = false;
        if (!IsCurrent(id))
        {
            var status = await _provider.RequestTosStatusAsync(id, cancellationToken).ConfigureAwait(false);
            changed = Cache(id, status);
        }

        return (_status, changed);
    }

    private async Task<string> LoadTextAsync(IdData id, string version, CancellationToken cancellationToken)
    {
        if (_text == null || _text.Version != version)
        {
            _text = await _provider.RequestTosTextAsync(id, cancellationToken).ConfigureAwait(false);
        }

        // If a fresh fetch still carries a version other than the one the status names, null is
        // returned and no text is published.
        return _text.Version == version ? _text.Text : null;
    }

    private bool Cache(IdData id, TosData status)
    {
        var changed = IsConsentChanged(id, status);
        _id = id;
        _status = status;
        // Verify and update both restart the one-day window, so a status saved by UpdateAsync
        // serves later verifies without a request.
        _time = DateTime.UtcNow;

        return changed;
    }

    /// <summary>
    /// A different Vid or an empty cache always counts as a change, even if the acceptance flag is
    /// the same; so does a change of the current terms version, such as an updated version accepted.
    /// </summary>
    private bool IsConsentChanged(IdData id, TosData status) =>
        _id == null || _id.Vid != id.Vid || _status == null || _status.Accepted != status.Accepted
        || _status.Current != status.Current;

    /// <summary>
    /// Token is part of this match but not of IsConsentChanged, so a new token forces a refetch but
    /// does not by itself count as a change. For example, a status cached at 10:00 and checked with
    /// the same Vid and token at 09:59 the next day comes from the cache; at 10:00 it is fetched
    /// again.
    /// </summary>
    private bool IsCurrent(IdData id) =>
        _id != null && _id.Vid == id.Vid && _id.Token == id.Token && DateTime.UtcNow - _time < _interval;
}
