/*
 * Lets the user open a coupon input, type a code and check it through the view model. The trimmed
 * code is exposed as a two-way bindable Text property. Clear resets the tabs, the input and the
 * view model, and the Delete and Remove buttons use the same reset. Apply is enabled by any text
 * change and disabled again while a check runs and after each reset.
 */
namespace Branerex.Views {
    public partial class CouponView : Branerex.Controls.CancelableControl {
        public static readonly System.Windows.DependencyProperty TextProperty;

        private readonly Branerex.ViewModels.CouponViewModel _viewModel;

        public CouponView() {
            this.InitializeComponent();
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.CouponViewModel;
            this.DataContext = this._viewModel;
        }

        public string Text {
            get {
                return (string)this.GetValue(TextProperty);
            }
            set {
                this.SetValue(TextProperty, value);
            }
        }

        public void Clear(bool clearCoupon) {
            // The non-short-circuit or evaluates both sides, so a true from either the view model
            // or the caller resets the coupon.
            if (this._viewModel.ShouldClear | clearCoupon) {
                this.ButtonTab.IsSelected = true;
                this.EmptyTab.IsSelected = true;
                this.ClearCode();
            }
        }

        private void ClearCode() {
            this.Code.Clear();
            this._viewModel.Clear();
            this.Apply.IsEnabled = false;
            // SetCurrentValue empties Text without replacing a binding set on the property.
            this.SetCurrentValue(TextProperty, string.Empty);
        }

        private void HandleCouponButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            this.InputTab.IsSelected = true;
        }

        private async void HandleApplyButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            try {
                this.Apply.IsEnabled = false;
                this.Code.IsEnabled = false;
                this.Delete.IsEnabled = false;
                this.TrimSpaces();
                // Spaces are trimmed before the check, so "  AB12 " is sent as "AB12". Only space
                // characters are removed, not tabs.
                await this._viewModel.CheckAsync(this.Code.Text, this.Cancellation);
            }
            finally {
                // Code and Delete come back even if the check throws, while Apply stays disabled
                // until the next text change.
                this.Code.IsEnabled = true;
                this.Delete.IsEnabled = true;
            }
        }

        private void HandleRemoveButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ClearCode();
        }

        private void HandleCodeTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.Apply.IsEnabled = true;
        }

        private void HandleDeleteButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ClearCode();
        }

        private void HandleCodeFocusLost(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            this.TrimSpaces();
        }

        private void TrimSpaces() {
            this.Code.Text = this.Code.Text.Trim(' ');
            this.Text = this.Code.Text;
        }

        static CouponView() {
            TextProperty = System.Windows.DependencyProperty.Register("Text", typeof(string), typeof(CouponView), new System.Windows.FrameworkPropertyMetadata(string.Empty, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        }
    }
}
