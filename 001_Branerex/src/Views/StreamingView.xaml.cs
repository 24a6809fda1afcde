/*
 * Shows streaming state. Duration and Theme are dependency properties set from outside, and Theme
 * is copied into each dialog this control opens. The info dialog is shown for reading only. The
 * status dialog's answer enables or disables streaming, and the switch toggles it. Every
 * view-model call gets this control's cancellation token, and the hyperlink starts the view
 * model's content delivery URL as a process.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Caliburn.Micro;
using Branerex.Controls;
using Branerex.Controls.Dialogs;
using Branerex.Enums;
using Branerex.ViewModels;

namespace Branerex.Views
{
    public partial class StreamingView : CancelableControl
    {
        private readonly StreamingViewModel _viewModel;

        #region Dependency Properties

        /// <summary>
        /// The default must be a long literal: WPF rejects a default whose type differs from the
        /// registered long type, so a plain 0 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty
            DurationProperty = DependencyProperty.Register("Duration", typeof(long), typeof(StreamingView),
                new PropertyMetadata(0L));

        /// <summary>
        /// Defaults to Light; it is read only when a dialog is created, so a later change does not
        /// restyle a dialog that is already open.
        /// </summary>
        public static readonly DependencyProperty
            ThemeProperty = DependencyProperty.Register("Theme", typeof(ThemeType), typeof(StreamingView),
                new PropertyMetadata(ThemeType.Light));

        #endregion


        #region CLR Properties

        public long Duration
        {
            get => (long)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public ThemeType Theme
        {
            get => (ThemeType)GetValue(ThemeProperty);
            set => SetValue(ThemeProperty, value);
        }

        #endregion


        #region Constructors

        public StreamingView()
        {
            InitializeComponent();
            // Unlike the other views, it does not subscribe to the event aggregator; state arrives
            // through the view model and the two properties.
            _viewModel = ViewModelLocator.LocateForView(this) as StreamingViewModel;
            DataContext = _viewModel;
        }

        #endregion


        #region Event Handlers

        private async void HandleInfoClick(object sender, RoutedEventArgs e)
        {
            StreamingInfoDialog dialog = new StreamingInfoDialog { Owner = Window.GetWindow(this), Theme = Theme };
            // The result is ignored.
            await dialog.DisplayModalAsync(Cancellation);
        }

        private async void HandleStatusClick(object sender, RoutedEventArgs e)
        {
            StreamingStatusDialog dialog = new StreamingStatusDialog { Owner = Window.GetWindow(this), Theme = Theme };
            bool? confirm = await dialog.DisplayModalAsync(Cancellation);
            // A null result means the dialog was dismissed and nothing changes; true enables
            // streaming and false disables it.
            if (!confirm.HasValue) return;

            if (confirm.Value)
                _viewModel.Enable(Cancellation);
            else
                _viewModel.Disable(Cancellation);
        }

        /// <summary>
        /// The switch shows the last Enabled received; the toggle request flips that value.
        /// </summary>
        private void HandleSwitchClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Toggle(Cancellation);
        }

        private void HandleHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Exceptions from Process.Start are discarded, so a link that cannot open does
            // nothing.
            try { Process.Start(_viewModel.ContentDeliveryUrl); } catch { }
        }

        #endregion
    }
}
