/*
 * Holds the tray's display state as properties that any thread may read or write. Each accessor
 * takes the single _guard lock only around the field access. Every setter then raises
 * PropertyChanged outside the lock through the Raise extension, which marshals the call to a
 * handler's thread where needed. A change event is raised on every assignment, even when the value
 * is unchanged.
 */
namespace Branerex.ViewModels {
    using System.ComponentModel;

    internal class MainViewModel : IMainViewModel {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool Registered {
            get {
                // Locking per field gives each read and write a whole value, which matters for the
                // decimal and long fields, whose plain access is not guaranteed to be atomic.
                lock (_guard) {
                    return _registered;
                }
            }

            set {
                lock (_guard) {
                    _registered = value;
                }

                // Raised after the lock is released, so _guard is not held while handlers run.
                OnPropertyChanged(nameof(Registered));
            }
        }

        public bool StreamingActive {
            get {
                lock(_guard) { 
                    return _streamingActive;
                }
            }

            set {
                lock(_guard) {
                    _streamingActive = value;
                }

                OnPropertyChanged(nameof(StreamingActive));
            }
        }

        public bool StreamingEligible {
            get {
                lock(_guard) { 
                    return _streamingEligible;
                }
            }

            set {
                lock(_guard) {
                    _streamingEligible = value;
                }

                OnPropertyChanged(nameof(StreamingEligible));
            }
        }

        public bool StreamingEnabled {
            get {
                lock (_guard) {
                    return _streamingEnabled;
                }
            }

            set {
                lock (_guard) {
                    _streamingEnabled = value;
                }

                OnPropertyChanged(nameof(StreamingEnabled));
            }
        }

        public decimal TodayCredits {
            get { 
                lock(_guard) { 
                    return _todayCredits;
                }
            }

            set {
                lock(_guard) {
                    _todayCredits = value;
                }

                OnPropertyChanged(nameof(TodayCredits));
            }
        }

        public long TodayGathering {
            get { 
                lock(_guard) { 
                    return _todayGathering;
                }
            }

            set {
                lock(_guard) {
                    _todayGathering = value;
                }

                OnPropertyChanged(nameof(TodayGathering));
            }
        }

        public long TodayStreaming {
            get { 
                lock(_guard) { 
                    return _todayStreaming;
                }
            }

            set {
                lock(_guard) {
                    _todayStreaming = value;
                }

                OnPropertyChanged(nameof(TodayStreaming));
            }
        }

        public decimal TotalCredits {
            get { 
                lock(_guard) {
                    return _totalCredits;
                }
            }

            set {
                lock(_guard) {
                    _totalCredits = value;
                }
                
                OnPropertyChanged(nameof(TotalCredits));
            }
        }

        public string UserEmail {
            get { 
                lock(_guard) {
                    return _userEmail;
                }
            }

            set { 
                lock(_guard) {
                    _userEmail = value;
                }
                
                OnPropertyChanged(nameof(UserEmail));
            }
        }

        public MainViewModel() {
            // Only the string needs a start value, so the getter returns empty rather than null
            // until a setter assigns something else.
            _userEmail = string.Empty;
        }

        private void OnPropertyChanged(string name) {
            // The null-conditional call keeps Raise from throwing when no handler is attached.
            PropertyChanged?.Raise(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// One lock for all nine fields; reading several properties takes the lock separately each
        /// time, so the values are not read together as one snapshot.
        /// </summary>
        private readonly object _guard = new object();

        private bool _registered;
        private bool _streamingActive;
        private bool _streamingEligible;
        private bool _streamingEnabled;
        private decimal _todayCredits;
        private long _todayGathering;
        private long _todayStreaming;
        private decimal _totalCredits;
        private string _userEmail;
    }
}
