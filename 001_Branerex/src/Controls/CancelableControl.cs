using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Controls;

namespace Branerex.Controls
{
    /// <summary>
    /// Cancellation is a live token only while the control is visible. Each show gets a fresh
    /// source, and hiding cancels it.
    /// </summary>
    public class CancelableControl : UserControl, INotifyPropertyChanged
    {
	    private CancellationTokenSource _cts;
	    private CancellationToken _cancellation = CancellationToken.None;
	    public event PropertyChangedEventHandler PropertyChanged;

	    public CancellationToken Cancellation
	    {
		    get => _cancellation;
		    private set
		    {
			    _cancellation = value;
			    OnPropertyChanged();
		    }
	    }

	    public CancelableControl()
        {
	        IsVisibleChanged += HandleIsVisibleChanged;
        }

	    protected virtual void OnPropertyChanged([CallerMemberName] string name = null)
	    {
		    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
	    }

        private void HandleIsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        	// Cancel the previous period first, so work tied to the old token stops, then release it.
        	_cts?.Cancel();
        	_cts?.Dispose();

	        _cts = IsVisible 
		        ? new CancellationTokenSource()
		        : null;

	        // While hidden this is CancellationToken.None, which never cancels. Work started then
	        // will not stop on the next hide.
	        Cancellation = IsVisible 
		        ? _cts.Token 
		        : CancellationToken.None;
        }
    }
}
