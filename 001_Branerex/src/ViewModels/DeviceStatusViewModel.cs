/*
 * Holds device status for a view: the platform's manufacturer and model, whether the user is
 * authorized, whether streaming is active, whether the worker is sharing, the user's email,
 * whether AnnounceKit can be shown, and whether loading has finished. Five publishers each push
 * one message type, and each Receive copies one value into one property. The event aggregator
 * delivers loading updates and also carries the overlay request outward. Properties keep their
 * fields under one shared lock and notify after releasing it. Dispose drops all six subscriptions.
 */
using Caliburn.Micro;
using Branerex.Common.Host;
using Branerex.Common.Observers;
using Branerex.Common.WebView2;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.ViewModels;

public class DeviceStatusViewModel : PropertyChangedBase, IDisposable, ISubscriber<AuthMessage>, ISubscriber<StreamingMessage>, ISubscriber<UserInfoMessage>, ISubscriber<WorkerMessage>, ISubscriber<FeaturesMessage>, IHandle<UpdateLoading>
{
    /// <summary>
    /// Guards only the individual field reads and writes; change notifications are raised outside
    /// it.
    /// </summary>
    private readonly object _guard = new();

    private readonly IFeatureRepository _featureRepository;
    private readonly IEventAggregator _aggregator;

    private readonly IPublisher<AuthMessage> _auth;
    private readonly IPublisher<StreamingMessage> _streaming;
    private readonly IPublisher<UserInfoMessage> _userInfo;
    private readonly IPublisher<WorkerMessage> _worker;
    private readonly IPublisher<FeaturesMessage> _features;

    private bool _active;
    private bool _authorized;
    private string _email = string.Empty;
    private string _manufacturer = string.Empty;
    private string _model = string.Empty;
    private bool _sharing;
    private bool _announceKitEnabled;
    private bool _loaded;

    public bool Active
    {
        get
        {
            lock (_guard)
            {
                return _active;
            }
        }
        set
        {
            lock (_guard)
            {
                _active = value;
            }

            NotifyOfPropertyChange(() => Active);
        }
    }

    public bool Authorized
    {
        get
        {
            lock (_guard)
            {
                return _authorized;
            }
        }
        set
        {
            lock (_guard)
            {
                _authorized = value;
            }

            NotifyOfPropertyChange(() => Authorized);
        }
    }

    public string Email
    {
        get
        {
            lock (_guard)
            {
                return _email;
            }
        }
        set
        {
            lock (_guard)
            {
                _email = value;
            }

            NotifyOfPropertyChange(() => Email);
        }
    }

    public string Manufacturer
    {
        get
        {
            lock (_guard)
            {
                return _manufacturer;
            }
        }
        set
        {
            lock (_guard)
            {
                _manufacturer = value;
            }

            NotifyOfPropertyChange(() => Manufacturer);
        }
    }

    public string Model
    {
        get
        {
            lock (_guard)
            {
                return _model;
            }
        }
        set
        {
            lock (_guard)
            {
                _model = value;
            }

            NotifyOfPropertyChange(() => Model);
        }
    }

    public bool Sharing
    {
        get
        {
            lock (_guard)
            {
                return _sharing;
            }
        }
        set
        {
            lock (_guard)
            {
                _sharing = value;
            }

            NotifyOfPropertyChange(() => Sharing);
        }
    }

    public bool AnnounceKitEnabled
    {
        get
        {
            lock (_guard)
            {
                // Both the stored flag and Runtime.Available must be true. A change in
                // Runtime.Available alone raises no notification here; the new value appears on
                // the next read or after the setter notifies.
                return _announceKitEnabled && Runtime.Available;
            }
        }
        set
        {
            lock (_guard)
            {
                _announceKitEnabled = value;
            }

            NotifyOfPropertyChange(() => AnnounceKitEnabled);
        }
    }

    public bool Loaded
    {
        get
        {
            lock (_guard)
            {
                return _loaded;
            }
        }
        set
        {
            lock (_guard)
            {
                _loaded = value;
            }

            NotifyOfPropertyChange(() => Loaded);
        }
    }

    public IRuntime Runtime { get; }

    public DeviceStatusViewModel(IPlatform platform, IRuntime runtime, IFeatureRepository featureRepository, IEventAggregator aggregator, IPublisher<AuthMessage> auth,
        IPublisher<StreamingMessage> streaming, IPublisher<UserInfoMessage> userInfo, IPublisher<WorkerMessage> worker, IPublisher<FeaturesMessage> features)
    {
        // Manufacturer and model are read from the platform once, here, and no message changes
        // them afterwards.
        Manufacturer = platform.Manufacturer;
        Model = platform.Model;

        // Assigned before any subscription, because a features message leads to reads of
        // AnnounceKitEnabled, and its getter dereferences Runtime.
        Runtime = runtime;

        // Must be set before the features subscription below, since Receive(FeaturesMessage)
        // queries it.
        _featureRepository = featureRepository;

        _aggregator = aggregator;
        // Subscribes for UpdateLoading, which HandleAsync then handles on the publishing thread.
        _aggregator.SubscribeOnPublishedThread(this);

        _auth = auth;
        _auth.Subscribe(this);

        _streaming = streaming;
        _streaming.Subscribe(this);

        _userInfo = userInfo;
        _userInfo.Subscribe(this);

        _worker = worker;
        _worker.Subscribe(this);

        _features = features;
        _features.Subscribe(this);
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

                _auth.Unsubscribe(this);
                _streaming.Unsubscribe(this);
                _userInfo.Unsubscribe(this);
                _worker.Unsubscribe(this);
                _features.Unsubscribe(this);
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

    public void Receive(AuthMessage message)
    {
        Authorized = message.Authorized;
    }

    public void Receive(StreamingMessage message)
    {
        Active = message.Active;
    }

    public void Receive(UserInfoMessage message)
    {
        Email = message.Email;
    }

    public void Receive(WorkerMessage message)
    {
        // Sharing mirrors the worker's Started flag.
        Sharing = message.Started;
    }

    #region ISubscriber<FeaturesMessage> Members

    public void Receive(FeaturesMessage message)
    {
        // The message content is not read; the flag is pulled from the feature repository each
        // time any features message arrives.
        AnnounceKitEnabled = _featureRepository.IsEnabled(FeatureKey.AnnounceKit);
    }

    #endregion

    #region IHandle Members

    public Task HandleAsync(UpdateLoading message, CancellationToken cancellationToken)
    {
        Loaded = message.Loaded;

        return Task.CompletedTask;
    }

    #endregion

    /// <summary>
    /// Returns void, so callers cannot await it or observe a failure. The ShowOverlay event is
    /// published on the current thread to whatever handles it.
    /// </summary>
    public async void ShowOverlay()
    {
        await _aggregator.PublishOnCurrentThreadAsync(new ShowOverlay()).ConfigureAwait(false);
    }
}
