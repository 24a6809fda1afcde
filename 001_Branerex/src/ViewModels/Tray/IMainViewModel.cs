/*
 * Bindable tray state: every property is read-write, and the interface extends
 * INotifyPropertyChanged for change notices on user, streaming and credit values.
 */
using System.ComponentModel;

namespace Branerex.ViewModels
{
	internal interface IMainViewModel : INotifyPropertyChanged
	{
		bool Registered { get; set; }
		bool StreamingActive { get; set; }
		bool StreamingEligible { get; set; }
		bool StreamingEnabled { get; set; }
		decimal TodayCredits { get; set; }
		long TodayGathering { get; set; }
		long TodayStreaming { get; set; }
		decimal TotalCredits { get; set; }
		string UserEmail { get; set; }
	}
}
