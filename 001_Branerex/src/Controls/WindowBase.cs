/*
 * Base window that hides instead of closing, so one instance can be shown again, and that can run
 * a blocking modal loop on the dispatcher. DisplayModal disables the owner, shows the window and
 * pushes a DispatcherFrame. Hiding the window, whether by setting Result, calling Conceal, closing
 * or cancelling the token, lets the visibility handler re-enable the owner and end that frame.
 * Setting Theme switches the native title bar between dark and light.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using Branerex.Enums;

namespace Branerex.Controls
{
    public class WindowBase : Window
    {
        public WindowBase()
        {
            IsVisibleChanged += HandleIsVisibleChanged;
        }

        public bool? Result
        {
            get => _result;
            // Setting a result also hides the window, which ends any modal loop waiting in
            // DisplayModal.
            protected set
            {
                _result = value;
                Conceal();
            }
        }

        public ThemeType Theme
        {
            get => _theme;
            set
            {
                _theme = value;
                UpdateTitleBar(value);
            }
        }

        public void Conceal()
        {
            ShowActivated = false;
            Visibility = Visibility.Hidden;
        }

        public void Display()
        {
            MoveToCenter();

            ShowActivated = false;
            Show();
            WindowState = WindowState.Normal;
            _ = Activate();
        }

        public bool? DisplayModal()
        {
            // Only one modal loop may run per window; a nested call while a frame is pushed
            // throws.
            if (_frame is not null)
            {
                throw new InvalidOperationException();
            }

            DisableParent();

            // A result of an earlier run is not this run's choice.
            _result = null;
            _frame = new DispatcherFrame();

            Display();

            // Blocks here while still pumping dispatcher messages, until HandleIsVisibleChanged
            // sets Continue to false.
            Dispatcher.PushFrame(_frame);

            _frame = null;

            return Result;
        }

        public async Task<bool?> DisplayModalAsync(CancellationToken cancellationToken)
        {
            await Task.Yield();

            // An already cancelled token shows nothing. Cancelling later hides the window and so
            // ends the loop; the registration is disposed once the loop returns.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            using var _ = cancellationToken.Register(Conceal, true);

            return DisplayModal();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Creating the handle during initialization lets the Theme setter reach a native
            // window handle before the window is first shown.
            new WindowInteropHelper(this).EnsureHandle();
        }

        protected void MoveToCenter()
        {
            var rect = SystemParameters.WorkArea;

            // Centers within the work area but never starts left of or above it; e.g. a 1200-wide
            // window in a 1000-wide area starting at 0 gets Left 0, not -100.
            Left = Math.Max(rect.Left, rect.Left + ((rect.Width - Width) / 2));
            Top = Math.Max(rect.Top, rect.Top + ((rect.Height - Height) / 2));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Closing is always cancelled and turned into hiding, so the window object stays
            // usable for a later Display.
            e.Cancel = true;
            Conceal();
        }

        private void DisableParent()
        {
            if (Owner is not null)
            {
                _ = EnableWindow(new WindowInteropHelper(Owner).Handle, false);
            }
        }
        private void EnableParent()
        {
            if (Owner is not null)
            {
                _ = EnableWindow(new WindowInteropHelper(Owner).Handle, true);
            }
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only hiding during a modal run re-enables the owner and releases the pushed frame.
            if (!IsVisible && _frame is not null)
            {
                EnableParent();
                _frame.Continue = false;
            }
        }

        private void UpdateTitleBar(ThemeType theme)
        {
            try
            {
                var hwnd = new WindowInteropHelper(this).Handle;
                var useDarkMode = theme == ThemeType.Dark;

                Marshal.ThrowExceptionForHR(DwmSetWindowAttribute(hwnd, WindowAttribute.ImmersiveDarkMode, ref useDarkMode, Marshal.SizeOf(useDarkMode)));
            }
            catch
            {
            }
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, WindowAttribute attr, ref bool attrValue, int attrSize);

        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr handle, bool enable);

        private DispatcherFrame? _frame;
        private bool? _result;
        private ThemeType _theme;
    }
}
