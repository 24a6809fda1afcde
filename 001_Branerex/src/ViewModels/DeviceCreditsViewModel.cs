/*
 * Keeps the credit figures shown for one device: a running total, credit sums for the last one,
 * seven and thirty history entries, traffic and duration sums, and a list of dated credit points
 * for a chart. Credit messages set only the total. History messages rebuild every other figure
 * through UpdateHistory, or reset them to thirty zero-credit days when the message carries no
 * history. The event aggregator delivers theme changes. Each property stores its value under one
 * shared lock and raises change notification after releasing it, and Dispose removes the three
 * subscriptions made in the constructor.
 */
using Caliburn.Micro;
using Branerex.Common.Observers;
using Branerex.Core.Data;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Events;
using Branerex.Utilities.ExternalLinks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.ViewModels;

public class DeviceCreditsViewModel : PropertyChangedBase, IDisposable, ISubscriber<CreditsMessage>, ISubscriber<HistoryMessage>, IHandle<UpdateTheme>
{
    /// <summary>
    /// One lock guards every backing field, but only for the single read or write; nothing holds it
    /// across the several setters that UpdateHistory calls, so a reader can see some figures
    /// updated and others not yet.
    /// </summary>
    private readonly object _guard = new();

    private readonly IEventAggregator _aggregator;
    private readonly IExternalLinkManager _externalLinkManager;
    private readonly IPublisher<CreditsMessage> _credits;
    private readonly IPublisher<HistoryMessage> _history;
    /// <summary>
    /// These are entry counts, not date ranges: the sum helpers take this many items from the end
    /// of the list, which match calendar days only when the history holds one entry per day.
    /// </summary>
    private readonly int _dayLength = 1;
    private readonly int _weekLength = 7;
    private readonly int _monthLength = 30;

    /// <summary>
    /// Replaced as a whole by UpdateHistoryCredits and never changed in place; each tuple is a date
    /// and that day's credits.
    /// </summary>
    private IList<(DateTime, decimal)> _data;
    private decimal _today;
    private decimal _week;
    private decimal _month;
    private decimal _total;
    private long _todayTraffic;
    private long _todayDuration;
    private long _totalTraffic;
    private long _totalDuration;
    private ThemeType _theme;

    public string HelpUrl => _externalLinkManager.GetLink(ExternalLinkSlug.GeneralHelp);

    public DeviceCreditsViewModel(IEventAggregator aggregator, IExternalLinkManager externalLinkManager, IPublisher<CreditsMessage> credits, IPublisher<HistoryMessage> history)
    {
        _aggregator = aggregator;
        // Registers this instance for UpdateTheme, so HandleAsync runs on whichever thread
        // publishes the theme change.
        _aggregator.SubscribeOnPublishedThread(this);

        _externalLinkManager = externalLinkManager;

        _credits = credits;
        _credits.Subscribe(this);

        _history = history;
        _history.Subscribe(this);

        // Fills every property with an all-zero month before any history message arrives.
        ClearHistory();
    }

    #region IDisposable Members

    private bool _disposed;

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _aggregator.Unsubscribe(this);

                _credits.Unsubscribe(this);
                _history.Unsubscribe(this);
            }

            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    public void Receive(CreditsMessage message)
    {
        // Only the Amount of the tuple's second item is used; the rest of the message is ignored.
        Total = message.Device.Item2.Amount;
    }

    public void Receive(HistoryMessage message)
    {
        // A null history clears all figures to zero instead of keeping values from an earlier
        // message.
        if (message.Device == null)
        {
            ClearHistory();

            return;
        }

        UpdateHistory(message.Device);
    }

    #region IHandle Members

    public Task HandleAsync(UpdateTheme message, CancellationToken cancellationToken)
    {
        Theme = message.Theme;

        return Task.CompletedTask;
    }

    #endregion

    public IList<(DateTime, decimal)> Data
    {
        get
        {
            lock (_guard)
            {
                return _data;
            }
        }

        set
        {
            lock (_guard)
            {
                _data = value;
            }

            // Notification is raised after the lock is released, so handlers that read the
            // property back do not run inside the lock.
            NotifyOfPropertyChange(() => Data);
        }
    }

    public decimal Today
    {
        get
        {
            lock (_guard)
            {
                return _today;
            }
        }

        set
        {
            lock (_guard)
            {
                _today = value;
            }

            NotifyOfPropertyChange(() => Today);
        }
    }

    public decimal Week
    {
        get
        {
            lock (_guard)
            {
                return _week;
            }
        }

        set
        {
            lock (_guard)
            {
                _week = value;
            }

            NotifyOfPropertyChange(() => Week);
        }
    }

    public decimal Month
    {
        get
        {
            lock (_guard)
            {
                return _month;
            }
        }

        set
        {
            lock (_guard)
            {
                _month = value;
            }

            NotifyOfPropertyChange(() => Month);
        }
    }

    public decimal Total
    {
        get
        {
            lock (_guard)
            {
                return _total;
            }
        }

        set
        {
            lock (_guard)
            {
                _total = value;
            }

            NotifyOfPropertyChange(() => Total);
        }
    }

    public long TodayTraffic
    {
        get
        {
            lock (_guard)
            {
                return _todayTraffic;
            }
        }

        set
        {
            lock (_guard)
            {
                _todayTraffic = value;
            }

            NotifyOfPropertyChange(() => TodayTraffic);
        }
    }

    public long TodayDuration
    {
        get
        {
            lock (_guard)
            {
                return _todayDuration;
            }
        }

        set
        {
            lock (_guard)
            {
                _todayDuration = value;
            }

            NotifyOfPropertyChange(() => TodayDuration);
        }
    }

    public long TotalTraffic
    {
        get
        {
            lock (_guard)
            {
                return _totalTraffic;
            }
        }

        set
        {
            lock (_guard)
            {
                _totalTraffic = value;
            }

            NotifyOfPropertyChange(() => TotalTraffic);
        }
    }

    public long TotalDuration
    {
        get
        {
            lock (_guard)
            {
                return _totalDuration;
            }
        }

        set
        {
            lock (_guard)
            {
                _totalDuration = value;
            }

            NotifyOfPropertyChange(() => TotalDuration);
        }
    }

    public ThemeType Theme
    {
        get
        {
            lock (_guard)
            {
                return _theme;
            }
        }

        set
        {
            lock (_guard)
            {
                _theme = value;
            }

            NotifyOfPropertyChange(() => Theme);
        }
    }

    private void ClearHistory()
    {
        // A new list built with capacity 30 reports a Capacity of exactly 30, so the loop below
        // runs for i = 29 down to 0.
        var history = new List<HistoryData>(_monthLength);

        for (var i = history.Capacity - 1; i >= 0; i--)
        {
            // Inject empty (0-credit) days for a whole month, ending today.

            history.Add(new HistoryData
            {
                Credits = decimal.Zero,
                Date = DateTime.Today.AddDays(-i)
            });
        }

        // The list runs oldest to newest: Today minus 29 days first and Today last. The sums rely
        // on this order because they read from the end. With all zeros, every sum is 0 and Data
        // holds 30 points.
        UpdateHistory(history);
    }

    /// <summary>
    /// Data is rebuilt first, then each sum reads the tail of the same list. TotalTraffic and
    /// TotalDuration cover only the last 30 entries, not every entry in a longer history.
    /// </summary>
    private void UpdateHistory(IList<HistoryData> history)
    {
        UpdateHistoryCredits(history);

        Today = SumHistoryCredits(history, _dayLength);

        Week = SumHistoryCredits(history, _weekLength);

        Month = SumHistoryCredits(history, _monthLength);

        TodayTraffic = SumHistoryTraffic(history, _dayLength);
        TodayDuration = SumHistoryDuration(history, _dayLength);

        TotalTraffic = SumHistoryTraffic(history, _monthLength);
        TotalDuration = SumHistoryDuration(history, _monthLength);
    }

    private void UpdateHistoryCredits(IList<HistoryData> history)
    {
        var data = new List<(DateTime, decimal)>();

        foreach (var item in history)
        {
            data.Add((item.Date, item.Credits));
        }

        Data = data;
    }

    /// <summary>
    /// Sums the last count entries, or the whole list if it is shorter. Example: 40 entries with
    /// count 7 start at index 33 and add indices 33 to 39; 3 entries with count 30 start at
    /// Math.Max(0, -27) = 0 and add all three; an empty list returns 0.
    /// </summary>
    private static decimal SumHistoryCredits(IList<HistoryData> history, int count)
    {
        var sum = decimal.Zero;

        for (var i = Math.Max(0, history.Count - count); i < history.Count; i++)
        {
            sum += history[i].Credits;
        }

        return sum;
    }

    private static long SumHistoryTraffic(IList<HistoryData> history, int count)
    {
        long sum = 0;

        for (var i = Math.Max(0, history.Count - count); i < history.Count; i++)
        {
            // Traffic is the sum of each entry's Gathering value.
            sum += history[i].Gathering;
        }

        return sum;
    }

    private static long SumHistoryDuration(IList<HistoryData> history, int count)
    {
        long sum = 0;

        for (var i = Math.Max(0, history.Count - count); i < history.Count; i++)
        {
            // Duration is the sum of each entry's Streaming value.
            sum += history[i].Streaming;
        }

        return sum;
    }
}
