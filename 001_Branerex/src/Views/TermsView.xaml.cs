/*
 * Code-behind for a terms view that renders the Text property as styled HTML in an embedded
 * browser, light or dark according to the view model's DarkMode. The first navigation, which loads
 * the rendered text, stays in the browser. Later link clicks are cancelled and opened externally
 * through Process.Start. After each load, a script is injected to block text selection.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Caliburn.Micro;
using Branerex.ViewModels;

namespace Branerex.Views
{
	public partial class TermsView
	{
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TermsView), new PropertyMetadata(null, OnTextPropertyChanged));

		/// <summary>
		/// This is set by the first navigation and never cleared, so only that one navigation in
		/// the view's lifetime is let through.
		/// </summary>
		private bool _initialNavigationDone;

		private readonly TermsViewModel _viewModel;

		public string Text
		{
			set => SetValue(TextProperty, value);
			get => (string)GetValue(TextProperty);
		}

		public TermsView()
		{
			InitializeComponent();
			_viewModel = ViewModelLocator.LocateForView(this) as TermsViewModel;
			DataContext = _viewModel;
		}

		private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var view = (TermsView)d;
			var text = (string)e.NewValue;
			// DarkMode is read only when the text changes, so a later theme switch does not
			// restyle text already shown. Null or empty text keeps the current page.
			var darkMode = view._viewModel.DarkMode;
			if (!string.IsNullOrEmpty(text)) view.Browser.NavigateToString(CreateHtml(text, darkMode));
		}

		private static string CreateHtml(string content, bool darkMode)
		{
			var background = darkMode ? "#232836" : "#FFFFFF";
			var font = darkMode ? "#A8B3BF" : "#2E3643";
			// The content goes into the body as markup. The oncontextmenu handler returning false
			// suppresses the right-click menu.
			return $"<html><body style='font-family: \"Manrope\", \"Segoe UI\", \"Arial\", sans-serif; font-size: 10.5pt; background-color: {background}; color: {font};' oncontextmenu=\"return false;\">{content}</body></html>";
		}

		private void HandleBrowserNavigation(object sender, NavigatingCancelEventArgs e)
		{
			if (!_initialNavigationDone)
			{
				_initialNavigationDone = true;

				return;
			}

			// Navigations without a Uri are not cancelled.
			if (e.Uri == null) return;

			e.Cancel = true;
			Process.Start(e.Uri.AbsoluteUri);
		}

		/// <summary>
		/// Agree stays in its loading state while CanAccept is false, so this runs only when
		/// accepting is allowed.
		/// </summary>
		private void HandleAgreeClick(object sender, RoutedEventArgs e)
		{
			_viewModel.Accept(Cancellation);
		}

		private void HandleBrowserLoadCompleted(object sender, NavigationEventArgs e)
		{
			PreventSelection();
		}

		private void PreventSelection()
		{
			dynamic document = Browser.Document;
			dynamic script = document.createElement("SCRIPT");
			script.type = "text/javascript";
			script.text = "function disallowSelection()" + "{ document.onselectstart=new Function ('return false;'); }";
			document.getElementsByTagName("head")[0].appendChild(script);
			// The script is appended to the loaded page's head first, so the function exists when
			// it is invoked by name.
			Browser.InvokeScript("disallowSelection");
		}
	}
}
