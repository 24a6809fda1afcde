/*
 * Drives the main window and the tray menu. It copies view-model values into tray item texts and
 * visibility, switches between the login, signup and three error screens, and passes user actions
 * to the presenter. Each screen is set up by one Load method, which flips panel and tray
 * visibility and records the screen in _formState, so calling it again for the same screen leaves
 * the inputs alone. A one-minute timer, started after presenter initialization, runs a ping and
 * then a data refresh; each new run cancels the previous token and waits for the previous task.
 * Presenter exceptions become inline error text or the network error screen.
 */
using Branerex.Exceptions;
using Branerex.Presenters;
using Branerex.Properties;
using Branerex.ViewModels;
using Branerex.Views.Events;
using Branerex.Views.Utils;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Branerex.Views
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Grey text marks an input that is showing its placeholder word rather than user text.
        /// </summary>
        private static readonly Color PlaceholderGrey = Color.FromArgb(175, 184, 184);
        private static readonly Color ErrRed = Color.FromArgb(245, 48, 74);

        /// <summary>
        /// A PasswordChar of '\0' shows the text unmasked, so the placeholder and the revealed
        /// password use ShowChar.
        /// </summary>
        private const char ShowChar = '\0';
        private const char HideChar = '•';

        /// <summary>
        /// Pages handed to the shell by the tray menu, the FAQ link and the forgot-password label;
        /// nothing else in this class opens them.
        /// </summary>
        private const string FaqUrl = "https://www.branerex.example/faq";
        private const string ContentDeliveryUrl = "https://www.branerex.example/content-delivery";
        private const string DashboardUrl = "https://dashboard.branerex.example/login";
        private const string ForgotPasswordUrl = "https://dashboard.branerex.example/forgot-password";

        /// <summary>
        /// True while the login screen is loaded and false while the signup screen is loaded; it
        /// decides which action the Enter key triggers in the password box.
        /// </summary>
        private bool _loginView;
        /// <summary>
        /// Tracks whether the password is currently masked, so the eye icon knows which way to
        /// toggle.
        /// </summary>
        private bool _passwordMasked;

        /// <summary>
        /// Starts as None (the enum default), so the first call to any Load method always runs its
        /// body.
        /// </summary>
        private FormState _formState;

        private readonly IMainPresenter _presenter;
        private readonly IMainViewModel _viewModel;
        private readonly ContentDeliveryForm _streamingForm;

        /// <summary>
        /// Interval is in milliseconds, so ticks come once a minute; a Forms timer raises Tick on
        /// the UI thread, so RefreshData can touch controls directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer _refreshTimer = new System.Windows.Forms.Timer { Interval = 60000 };

        /// <summary>
        /// The latest run of each async chain; a new run awaits the one stored here before doing
        /// its own work.
        /// </summary>
        private Task _couponTask;
        private Task _refreshTask;

        /// <summary>
        /// Token sources of the newest coupon check and refresh; starting another run cancels the
        /// one held here.
        /// </summary>
        private CancellationTokenSource _couponCTS;
        private CancellationTokenSource _refreshCTS;

        public MainForm(IMainPresenter presenter, IMainViewModel viewModel, ContentDeliveryForm streamingForm)
        {
            _presenter = presenter;
            _viewModel = viewModel;
            _streamingForm = streamingForm;

            // ResetComponent must follow InitializeComponent because it writes into the tray items
            // created there.
            InitializeComponent();
            ResetComponent();

            SysTray_Version.Text = "Version: " + ProductVersion;
            // The window starts minimized and off the taskbar, so the app first appears only as a
            // tray icon until ShowForm runs.
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Maps a changed property name to the tray update that depends on it. The three streaming
        /// properties all rerun the full streaming cascade, because the toggle and status items
        /// depend on them together; other names are ignored.
        /// </summary>
        public void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(IMainViewModel.UserEmail))
            {
                UpdateUserEmailItem();
            }
            else if (e.PropertyName == nameof(IMainViewModel.TodayCredits))
            {
                UpdateTodayCreditsItem();
            }
            else if (e.PropertyName == nameof(IMainViewModel.TotalCredits))
            {
                UpdateTotalCreditsItem();
            }
            else if (e.PropertyName == nameof(IMainViewModel.Registered))
            {
                UpdateRegisteredItems();
            }
            else if (e.PropertyName == nameof(IMainViewModel.StreamingActive))
            {
                UpdateStreamingItems();
            }
            else if (e.PropertyName == nameof(IMainViewModel.StreamingEligible))
            {
                UpdateStreamingItems();
            }
            else if (e.PropertyName == nameof(IMainViewModel.StreamingEnabled))
            {
                UpdateStreamingItems();
            }
            else if (e.PropertyName == nameof(IMainViewModel.TodayGathering))
            {
                UpdateGatheringTrafficItem();
            }
            else if (e.PropertyName == nameof(IMainViewModel.TodayStreaming))
            {
                UpdateStreamingTimeItem();
            }
        }

        /// <summary>
        /// Pushes every view-model value into the tray once, using the same update methods that
        /// PropertyChangedEventHandler calls for single properties.
        /// </summary>
        private void ResetComponent()
        {
            UpdateUserEmailItem();
            UpdateTodayCreditsItem();
            UpdateTotalCreditsItem();
            UpdateGatheringTrafficItem();
            UpdateStreamingTimeItem();
            UpdateRegisteredItems();
            UpdateStreamingItems();
        }

        private void UpdateUserEmailItem()
        {
            SysTray_Email.Text = _viewModel.UserEmail.ToUpper();
        }

        private void UpdateTodayCreditsItem()
        {
            // InvariantCulture keeps the number format independent of the user's locale; the other
            // tray texts do the same.
            SysTray_Today.Text = string.Format(CultureInfo.InvariantCulture, "Today: {0} CR", _viewModel.TodayCredits);
        }

        private void UpdateTotalCreditsItem()
        {
            SysTray_Balance.Text = string.Format(CultureInfo.InvariantCulture, "Balance: {0} CR", _viewModel.TotalCredits);
        }

        private void UpdateGatheringTrafficItem()
        {
            SysTray_Gathering.Text = string.Format(CultureInfo.InvariantCulture, "Gathering: {0}", TrafficDataFormatter.FormatBytes(_viewModel.TodayGathering));
        }

        private void UpdateStreamingTimeItem()
        {
            // This text replaces the "Streaming" wording that the designer sets on the same item.
            SysTray_CD.Text = string.Format(CultureInfo.InvariantCulture, "Content delivery: {0}", TrafficDataFormatter.FormatTime(_viewModel.TodayStreaming));
        }

        /// <summary>
        /// Splits the tray into two exclusive groups: the status and login items for unregistered
        /// users, and the email, dashboard and logout items for registered ones.
        /// </summary>
        private void UpdateRegisteredItems()
        {
            var registered = _viewModel.Registered;
            SysTray_Status.Visible = !registered;
            SysTray_Email.Visible = registered;
            SysTray_Dash.Visible = registered;
            SysTray_LogOut.Visible = registered;
            SysTray_LogIn.Visible = !registered;
        }

        /// <summary>
        /// Sets the unavailable look first; each deeper step overrides it. For example, eligible,
        /// enabled and not active gives the On image with enabled text, a visible status item with
        /// the queue image and text, and queue tooltips on both items.
        /// </summary>
        private void UpdateStreamingItems()
        {
            SysTray_CD_Status.Visible = false;
            SysTray_CD_Toggle.Image = Resources.Img_CD_Question;
            SysTray_CD_Toggle.Text = Resources.Txt_CD_Unavailable;
            SysTray_CD_Toggle.ToolTipText = Resources.Txt_CD_Tooltip_Unavailable;

            if (_viewModel.StreamingEligible)
            {
                UpdateEligibleStreamingItems();
            }
        }

        private void UpdateEligibleStreamingItems()
        {
            var enabled = _viewModel.StreamingEnabled;
            SysTray_CD_Toggle.Image = enabled ? Resources.Img_CD_On : Resources.Img_CD_Off;
            SysTray_CD_Toggle.Text = enabled ? Resources.Txt_CD_Enabled : Resources.Txt_CD_Disabled;
            // This tooltip stays only while streaming is disabled; UpdateEnabledStreamingItems
            // overwrites it otherwise.
            SysTray_CD_Toggle.ToolTipText = Resources.Txt_CD_Tooltip_Disabled;

            if (enabled)
            {
                UpdateEnabledStreamingItems();
            }
        }

        private void UpdateEnabledStreamingItems()
        {
            var active = _viewModel.StreamingActive;
            SysTray_CD_Status.Visible = true;
            SysTray_CD_Status.Image = active ? Resources.Img_CD_Ok : Resources.Img_CD_Queue;
            SysTray_CD_Status.Text = active ? Resources.Txt_CD_Status_Active : Resources.Txt_CD_Status_Queue;
            SysTray_CD_Status.ToolTipText = active ? Resources.Txt_CD_Tooltip_Active : Resources.Txt_CD_Tooltip_Queue;
            SysTray_CD_Toggle.ToolTipText = active ? Resources.Txt_CD_Tooltip_Active : Resources.Txt_CD_Tooltip_Queue;
        }

        /// <summary>
        /// async void because it is a timer and button handler. The equality check stops a finished
        /// run from clearing the source of a newer run that replaced it, and the using block
        /// disposes each source after its own run ends.
        /// </summary>
        private async void RefreshData(object sender, EventArgs e)
        {
            _refreshCTS?.Cancel();
            using (var cts = new CancellationTokenSource())
            {
                _refreshCTS = cts;
                _refreshTask = RefreshDataAsync(cts.Token);
                await _refreshTask;
                if (_refreshCTS == cts)
                {
                    _refreshCTS = null;
                }
            }
        }

        /// <summary>
        /// When this is called, _refreshTask still holds the previous run, because RefreshData
        /// stores the new task only after this call returns it; waiting on it makes runs follow one
        /// another.
        /// </summary>
        private async Task RefreshDataAsync(CancellationToken cancellationToken)
        {
            if (_refreshTask != null)
            {
                await _refreshTask;
            }
            // PingAsync catches its own exceptions, so the refresh runs even after a failed ping.
            await PingAsync(cancellationToken);
            await RefreshAsync(cancellationToken);
        }

        /// <summary>
        /// Turns ping failures into screens: overuse goes to the limit screen, an unusable network
        /// goes to the unusable screen, and any other error except cancellation goes to the network
        /// error screen. Cancellation is only logged, because a newer run caused it.
        /// </summary>
        private async Task PingAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _presenter.PingAsync(cancellationToken);
            }
            catch (BranerexOverusedException ovex)
            {
                Logger.Instance.Debug(ovex);
                LoadLimit();
            }
            catch (BranerexUnusableException unex)
            {
                Logger.Instance.Debug(unex);
                LoadUnusable();
            }
            catch (TaskCanceledException tcex)
            {
                Logger.Instance.Debug(tcex);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex);
                LoadNetworkError();
            }
        }

        private async Task RefreshAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _presenter.RefreshAsync(cancellationToken);
            }
            catch (TaskCanceledException tcex)
            {
                Logger.Instance.Debug(tcex);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.Message);
                LoadNetworkError();
            }
        }

        /// <summary>
        /// Runs when the field gains focus while showing its placeholder, switching it to normal
        /// black input text.
        /// </summary>
        private void ClearEmailInput()
        {
            Input_Email.Text = string.Empty;
            Input_Email.ForeColor = Color.Black;
        }

        private void ClearPasswordInput()
        {
            Input_Password.Text = string.Empty;
            Input_Password.ForeColor = Color.Black;
            // Clearing the field masks it and sets the flag, so the eye toggle starts from the
            // masked state.
            Input_Password.PasswordChar = HideChar;
            _passwordMasked = true;
        }

        private void ClearGiftcodeInput()
        {
            Input_Giftcode.Text = string.Empty;
            Input_Giftcode.ForeColor = Color.Black;
        }

        /// <summary>
        /// Restores the grey placeholder word; the Enter and Leave handlers and the signup check
        /// recognise the placeholder by this exact text.
        /// </summary>
        private void FillEmailInput()
        {
            Input_Email.Text = "Email";
            Input_Email.ForeColor = PlaceholderGrey;
        }

        private void FillPasswordInput()
        {
            Input_Password.Text = "Password";
            // The placeholder must be readable, so masking is switched off while it is shown.
            Input_Password.PasswordChar = ShowChar;
            Input_Password.ForeColor = PlaceholderGrey;
        }

        private void FillGiftcodeInput()
        {
            Input_Giftcode.Text = "Giftcode";
            Input_Giftcode.ForeColor = PlaceholderGrey;
        }

        /// <summary>
        /// Called once from MainForm_Load, so the first timed refresh comes one minute after
        /// initialization finishes.
        /// </summary>
        private void InitializeTimers()
        {
            _refreshTimer.Tick += new EventHandler(RefreshData);
            _refreshTimer.Start();
        }

        /// <summary>
        /// Only hides the window; the tray icon and its menu stay active.
        /// </summary>
        private void HideForm()
        {
            Visible = false;
        }

        private void ShowForm()
        {
            Visible = true;
            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;
            MoveToCenter();
        }

        /// <summary>
        /// Centres the window in the primary working area. For a 1920×1040 area at 0,0 and a
        /// 420×632 window, X = (1920−420)/2 = 750 and Y = (1040−632)/2 = 204. If the window is
        /// larger than the area, Math.Max pins it to the area's top-left corner.
        /// </summary>
        private void MoveToCenter()
        {
            var area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point
            {
                X = Math.Max(area.X, area.X + (area.Width - Width) / 2),
                Y = Math.Max(area.Y, area.Y + (area.Height - Height) / 2)
            };
        }

        public void LoggedInEventHandler(object sender, EventArgs e)
        {
            HideForm();
            // Refreshes at once instead of waiting up to a minute for the next tick.
            RefreshData(this, EventArgs.Empty);
        }

        public void LoggedOutEventHandler(object sender, EventArgs e)
        {
            // The login screen is loaded before the window is shown, so the user never sees the
            // previous screen.
            LoadLogin();
            ShowForm();
            RefreshData(this, EventArgs.Empty);
        }

        public void PingReceivedEventHandler(object sender, EventArgs e)
        {
            TryLoadLogin();
        }

        /// <summary>
        /// Shows a tray balloon with the credit totals carried by the event arguments.
        /// </summary>
        public void NotifyingCreditsEventHandler(object sender, NotifyingCreditsEventArgs e)
        {
            SysTray.BalloonTipTitle = "Active";
            SysTray.BalloonTipText = string.Format(CultureInfo.InvariantCulture, "Today: {0} CR\nGathered in total: {1} CR", e.Today, e.Total);
            SysTray.ShowBalloonTip(1000);
        }

        public void NotifyingStreamingEventHandler(object sender, EventArgs e)
        {
            // Restores and activates the streaming window each time, so it comes to the front even
            // if it was minimized or behind other windows.
            if (_streamingForm != null)
            {
                _streamingForm.Show();
                _streamingForm.MoveToCenter();
                _streamingForm.WindowState = FormWindowState.Normal;
                _streamingForm.Activate();
            }
        }

        public async void StreamingSelectedEventHandler(object sender, StreamingSelectedEventArgs e)
        {
            // The toggle stays disabled while the request runs so repeated clicks cannot send
            // overlapping requests; finally re-enables it on every path.
            SysTray_CD_Toggle.Enabled = false;
            try
            {
                await _presenter.SetStreamingStatusAsync(e.Enabled, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.Message);
                LoadNetworkError();
            }
            finally
            {
                SysTray_CD_Toggle.Enabled = true;
            }
        }

        /// <summary>
        /// Leaves an error screen (or the initial None state) for the login screen, but does
        /// nothing while the user is on login or signup, so their typing is kept. A registered
        /// user's window is hidden again, so the prepared login screen only appears if they log out
        /// later.
        /// </summary>
        private void TryLoadLogin()
        {
            if (!_formState.Equals(FormState.Signup) && !_formState.Equals(FormState.Login))
            {
                LoadLogin();
                if (_viewModel.Registered)
                {
                    HideForm();
                }
            }
        }

        /// <summary>
        /// Skipped when already on login, so the typed email and password survive repeated calls.
        /// Otherwise it resets the placeholders, hides every error panel and tray warning, and
        /// restores the normal tray icon.
        /// </summary>
        private void LoadLogin()
        {
            if (_formState != FormState.Login)
            {
                FillEmailInput();
                FillPasswordInput();
                Panel_Error.Visible = false;
                Panel_Input.Visible = true;
                Panel_Login.Visible = true;
                Panel_Signup.Visible = false;
                Panel_IP_Limit.Visible = false;
                Panel_IP_Unusable.Visible = false;
                Img_Bee_Main.Visible = true;
                Txt_Error.Visible = false;
                _loginView = true;
                SysTray_Network_Ban.Visible = false;
                SysTray_Network_IP.Visible = false;
                SysTray_Paused.Visible = false;
                SysTray.Icon = Resources.Tray_Main;
                ActiveControl = Txt_Account_Signup;
                _formState = FormState.Login;
            }
        }

        /// <summary>
        /// Same as LoadLogin but for signup; it also resets the gift code and keeps its input
        /// hidden until the redeem label is clicked.
        /// </summary>
        private void LoadSignUp()
        {
            if (_formState != FormState.Signup)
            {
                FillEmailInput();
                FillPasswordInput();
                FillGiftcodeInput();
                Input_Giftcode.Visible = false;
                Panel_Error.Visible = false;
                Panel_Input.Visible = true;
                Panel_Login.Visible = false;
                Panel_Signup.Visible = true;
                Panel_IP_Limit.Visible = false;
                Panel_IP_Unusable.Visible = false;
                Img_Bee_Main.Visible = true;
                Txt_Error.Visible = false;
                _loginView = false;
                SysTray_Network_Ban.Visible = false;
                SysTray_Network_IP.Visible = false;
                SysTray_Paused.Visible = false;
                SysTray.Icon = Resources.Tray_Main;
                ActiveControl = Txt_Account_Signup;
                _formState = FormState.Signup;
            }
        }

        /// <summary>
        /// Leaves the input texts untouched, so after an error the typed values remain when a later
        /// login load is skipped.
        /// </summary>
        private void LoadNetworkError()
        {
            if (_formState != FormState.NetworkError)
            {
                Panel_Error.Visible = true;
                Panel_Input.Visible = false;
                Panel_Login.Visible = false;
                Panel_Signup.Visible = false;
                Panel_IP_Limit.Visible = false;
                Panel_IP_Unusable.Visible = false;
                Img_Bee_Main.Visible = false;
                SysTray_Network_Ban.Visible = false;
                SysTray_Network_IP.Visible = false;
                SysTray_Paused.Visible = false;
                SysTray.Icon = Resources.Tray_Alarm;
                _formState = FormState.NetworkError;
            }
        }

        /// <summary>
        /// Also shows the paused and unusable items in the tray, and clicking that item brings this
        /// screen back.
        /// </summary>
        private void LoadUnusable()
        {
            if (_formState != FormState.BadIp)
            {
                Panel_Error.Visible = false;
                Panel_Input.Visible = false;
                Panel_Login.Visible = false;
                Panel_Signup.Visible = false;
                Panel_IP_Limit.Visible = false;
                Panel_IP_Unusable.Visible = true;
                Img_Bee_Main.Visible = false;
                SysTray_Network_Ban.Visible = true;
                SysTray_Network_IP.Visible = false;
                SysTray_Paused.Visible = true;
                SysTray.Icon = Resources.Tray_Alarm;
                _formState = FormState.BadIp;
            }
        }

        /// <summary>
        /// Mirrors LoadUnusable, but shows the overused item instead of the unusable one.
        /// </summary>
        private void LoadLimit()
        {
            if (_formState != FormState.Overused)
            {
                Panel_Error.Visible = false;
                Panel_Input.Visible = false;
                Panel_Login.Visible = false;
                Panel_Signup.Visible = false;
                Panel_IP_Limit.Visible = true;
                Panel_IP_Unusable.Visible = false;
                Img_Bee_Main.Visible = false;
                SysTray_Network_Ban.Visible = false;
                SysTray_Network_IP.Visible = true;
                SysTray_Paused.Visible = true;
                SysTray.Icon = Resources.Tray_Alarm;
                _formState = FormState.Overused;
            }
        }

        /// <summary>
        /// If initialization fails, the window is brought up on the network error screen; the timer
        /// starts in both cases, so pings keep retrying every minute.
        /// </summary>
        private async void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                await _presenter.InitAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.Message);
                LoadNetworkError();
                ShowForm();
            }
            InitializeTimers();
        }

        /// <summary>
        /// A user close only hides the window and cancels the close, leaving the app in the tray;
        /// any other close reason shuts the presenter down.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                HideForm();
                e.Cancel = true;
            }
            else
            {
                _presenter.Close();
            }
        }

        /// <summary>
        /// Disables the whole form during the request to block double submits. API errors show
        /// their formatted Title inline, other own exceptions show their message, and anything else
        /// switches to the network error screen.
        /// </summary>
        private async void Btn_Login_Click(object sender, EventArgs e)
        {
            Enabled = false;
            try
            {
                await _presenter.LogInAsync(Input_Email.Text, Input_Password.Text, CancellationToken.None);
            }
            catch (BranerexApiException apiex)
            {
                Logger.Instance.Debug(apiex);
                Txt_Error.Text = FormatError(apiex.Title);
                Txt_Error.Visible = true;
            }
            catch (BranerexException ex)
            {
                Logger.Instance.Debug(ex);
                Txt_Error.Text = ex.Message;
                Txt_Error.Visible = true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex);
                LoadNetworkError();
            }
            finally
            {
                Enabled = true;
            }
        }

        private async void Btn_SignUp_Click(object sender, EventArgs e)
        {
            Enabled = false;
            try
            {
                // A password field still showing its placeholder is treated as empty; throwing the
                // app's own exception routes this into the same inline error branch as server
                // errors.
                if (Input_Password.Text == "Password")
                {
                    throw new BranerexException("Password cannot be empty!");
                }
                // The gift code placeholder means that no coupon was entered, so an empty code is
                // sent.
                var couponCode = Input_Giftcode.Text == "Giftcode" ? string.Empty : Input_Giftcode.Text;
                await _presenter.SignUpAsync(Input_Email.Text, Input_Password.Text, couponCode, CancellationToken.None);
            }
            catch (BranerexApiException apiex)
            {
                Logger.Instance.Debug(apiex);
                Txt_Error.Text = FormatError(apiex.Title);
                Txt_Error.Visible = true;
            }
            catch (BranerexException ex)
            {
                Logger.Instance.Debug(ex);
                Txt_Error.Text = ex.Message;
                Txt_Error.Visible = true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex);
                LoadNetworkError();
            }
            finally
            {
                Enabled = true;
            }
        }

        private void Btn_Retry_Click(object sender, EventArgs e)
        {
            // Does not switch screens itself; it runs the same ping and refresh as the timer.
            RefreshData(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only hides the window; the state and tray warning items stay as they are.
        /// </summary>
        private void Btn_IP_Close_Click(object sender, EventArgs e)
        {
            HideForm();
        }

        private void Btn_Unusable_Close_Click(object sender, EventArgs e)
        {
            HideForm();
        }

        private void Input_Email_Enter(object sender, EventArgs e)
        {
            if (Input_Email.Text == "Email")
            {
                ClearEmailInput();
            }
        }

        private void Input_Email_Leave(object sender, EventArgs e)
        {
            if (Input_Email.Text == string.Empty)
            {
                FillEmailInput();
            }
        }

        private void Input_Password_Enter(object sender, EventArgs e)
        {
            if (Input_Password.Text == "Password")
            {
                ClearPasswordInput();
            }
        }

        private void Input_Password_Leave(object sender, EventArgs e)
        {
            if (Input_Password.Text == string.Empty)
            {
                FillPasswordInput();
                Img_Eye.Image = Resources.Eye_Hide;
            }
        }

        /// <summary>
        /// Enter submits whichever screen is loaded; the async click handlers are started without
        /// waiting for them, and the key is marked handled.
        /// </summary>
        private void Input_Password_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (_loginView)
                {
                    Btn_Login_Click(this, EventArgs.Empty);
                }
                else
                {
                    Btn_SignUp_Click(this, EventArgs.Empty);
                }
                e.Handled = true;
            }
        }

        private void Input_Giftcode_Enter(object sender, EventArgs e)
        {
            if (Input_Giftcode.Text == "Giftcode")
            {
                ClearGiftcodeInput();
                // Reached when focus arrives on the placeholder; clearing the text also raises
                // TextChanged, which runs a check on the empty field.
                Btn_SignUp.Enabled = true;
            }
        }

        private void Input_Giftcode_Leave(object sender, EventArgs e)
        {
            if (Input_Giftcode.Text == string.Empty)
            {
                FillGiftcodeInput();
                Btn_SignUp.Enabled = true;
            }
        }

        /// <summary>
        /// Every text change, including those made by Clear and Fill, cancels the pending check and
        /// queues a new one behind it, so only the latest text is sent to the presenter.
        /// </summary>
        private async void Input_Giftcode_TextChanged(object sender, EventArgs e)
        {
            _couponCTS?.Cancel();
            using (var cts = new CancellationTokenSource())
            {
                _couponCTS = cts;
                _couponTask = CheckCouponAsync(Input_Giftcode.Text, cts.Token);
                await _couponTask;
                if (_couponCTS == cts)
                {
                    _couponCTS = null;
                }
            }
        }

        /// <summary>
        /// Like RefreshDataAsync, _couponTask here still holds the previous check, because the
        /// field is assigned only after this method first yields. Checks therefore finish in order.
        /// </summary>
        private async Task CheckCouponAsync(string code, CancellationToken cancellationToken)
        {
            if (_couponTask != null)
            {
                await _couponTask;
            }
            Txt_Gift.Visible = false;
            // Reads the live field text rather than the code argument, so a check that waited
            // behind an earlier one judges what is in the box now.
            if (Input_Giftcode.Text == "Giftcode" || Input_Giftcode.Text == string.Empty)
            {
                Btn_SignUp.Enabled = true;
                Img_Gift_Status.Visible = false;
            }
            else
            {
                // Sign-up stays disabled while a code is being checked; CouponVerifiedEventHandler
                // or a return to empty or placeholder text enables it again.
                Btn_SignUp.Enabled = false;
                Img_Gift_Status.Image = Resources.Gift_Loading;
                Img_Gift_Status.Visible = true;
                await VerifyCouponAsync(code, cancellationToken);
            }
        }

        private async Task VerifyCouponAsync(string code, CancellationToken cancellationToken)
        {
            try
            {
                // The half-second delay lets typing settle: a keystroke within 500 ms cancels this
                // token, Task.Delay throws TaskCanceledException, and the presenter is never
                // called for the partial code.
                await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationToken);
                await _presenter.CheckCouponAsync(code, cancellationToken);
            }
            catch (BranerexApiException apiex)
            {
                Logger.Instance.Debug(apiex);
                Img_Gift_Status.Image = Resources.Gift_Err;
                Txt_Gift.ForeColor = ErrRed;
                Txt_Gift.Text = FormatError(apiex.Title);
            }
            catch (BranerexException ex)
            {
                Logger.Instance.Debug(ex);
                Img_Gift_Status.Image = Resources.Gift_Err;
                Txt_Gift.ForeColor = ErrRed;
                Txt_Gift.Text = ex.Message;
            }
            catch (TaskCanceledException tcex)
            {
                Logger.Instance.Debug(tcex);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex);
                LoadNetworkError();
            }
            // The label is made visible after the try on every path, including cancellation.
            Txt_Gift.Visible = true;
        }

        /// <summary>
        /// An expired coupon shows an error and a valid one shows its description; sign-up is
        /// enabled again in both cases.
        /// </summary>
        public void CouponVerifiedEventHandler(object sender, CouponVerifiedEventArgs e)
        {
            if (e.Expired)
            {
                Img_Gift_Status.Image = Resources.Gift_Err;
                Txt_Gift.ForeColor = ErrRed;
                Txt_Gift.Text = "Coupon expired!";
            }
            else
            {
                Img_Gift_Status.Image = Resources.Gift_Ok;
                Txt_Gift.ForeColor = Color.Black;
                Txt_Gift.Text = FormatCouponDescription(e.Type);
            }
            Btn_SignUp.Enabled = true;
        }

        /// <summary>
        /// Does nothing while the placeholder is shown, so the placeholder never becomes masked.
        /// Clearing the field masks it and sets the flag, so the first click unmasks; the flag
        /// flips after each click, so clicks alternate between unmasked and masked.
        /// </summary>
        private void Img_Eye_Click(object sender, EventArgs e)
        {
            if (Input_Password.Text != "Password")
            {
                if (_passwordMasked)
                {
                    Input_Password.PasswordChar = ShowChar;
                    Img_Eye.Image = Resources.Eye_Show;
                }
                else
                {
                    Input_Password.PasswordChar = HideChar;
                    Img_Eye.Image = Resources.Eye_Hide;
                }
                _passwordMasked = !_passwordMasked;
            }
        }

        private void SysTray_Dash_Click(object sender, EventArgs e)
        {
            Process.Start(DashboardUrl);
        }

        /// <summary>
        /// Disposes the streaming window and stops the timer before closing the presenter, so no
        /// tick can start a refresh during shutdown, then ends the message loop.
        /// </summary>
        private void SysTray_Exit_Click(object sender, EventArgs e)
        {
            _streamingForm?.Dispose();
            _refreshTimer.Stop();
            _refreshTimer.Dispose();
            _presenter.Close();
            Application.Exit();
        }

        private async void SysTray_Logout_Click(object sender, EventArgs e)
        {
            // The logout item is disabled during the call so it cannot be sent twice, and finally
            // re-enables it.
            SysTray_LogOut.Enabled = false;
            try
            {
                await _presenter.LogOutAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex);
                LoadNetworkError();
            }
            finally
            {
                SysTray_LogOut.Enabled = true;
            }
        }

        private void SysTray_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Registered users open the dashboard in the browser; unregistered users get the
            // window with whatever screen is loaded.
            if (_viewModel.Registered)
            {
                Process.Start(DashboardUrl);
            }
            else
            {
                ShowForm();
            }
        }

        private void SysTray_Network_Ban_Click(object sender, EventArgs e)
        {
            // Reopens the unusable screen from the tray; LoadUnusable does nothing if it is
            // already loaded.
            LoadUnusable();
            ShowForm();
        }

        private void SysTray_Network_IP_Click(object sender, EventArgs e)
        {
            LoadLimit();
            ShowForm();
        }

        private void SysTray_LogIn_Click(object sender, EventArgs e)
        {
            // Clears any earlier inline error before the window reappears.
            Txt_Error.Visible = false;
            ShowForm();
        }

        private void Txt_Forgot_Click(object sender, EventArgs e)
        {
            Process.Start(ForgotPasswordUrl);
        }

        private void Txt_Login_Click(object sender, EventArgs e)
        {
            LoadLogin();
        }

        private void Txt_SignUp_Click(object sender, EventArgs e)
        {
            LoadSignUp();
        }

        private void Txt_Redeem_Click(object sender, EventArgs e)
        {
            // Reveals the gift code box that LoadSignUp hides.
            Input_Giftcode.Visible = true;
        }

        private void Txt_IP_Info_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(FaqUrl);
        }

        /// <summary>
        /// Unknown types fall back to the generic acceptance text.
        /// </summary>
        private static string FormatCouponDescription(string type)
        {
            var formatted = "Coupon code accepted!";
            if (type == "bonus_amount_5")
            {
                formatted = "5$ will be added to your account!";
            }
            else if (type == "bonus_amount_5_pound")
            {
                formatted = "6500 credits will be added to your account!";
            }
            return formatted;
        }

        /// <summary>
        /// Turns an API error title into a sentence, for example " bad_request" becomes "Bad
        /// request!": trim, underscores to spaces, first letter upper-cased, and "!" appended.
        /// </summary>
        private static string FormatError(string error)
        {
            error = error.Trim();
            error = error.Replace('_', ' ');
            var firstLetter = char.ToUpper(error[0]);
            return $"{firstLetter}{error.Substring(1)}!";
        }

        private void SysTray_Streaming_Click(object sender, EventArgs e)
        {
            // An eligible user flips the current setting through the same handler used by the
            // streaming window; an ineligible user is sent to the information page.
            if (_viewModel.StreamingEligible)
            {
                StreamingSelectedEventHandler(this, new StreamingSelectedEventArgs { Enabled = !_viewModel.StreamingEnabled });
            }
            else
            {
                Process.Start(ContentDeliveryUrl);
            }
        }

        private void SysTray_Status_Click(object sender, EventArgs e)
        {
            Process.Start(ContentDeliveryUrl);
        }

        /// <summary>
        /// The screen currently loaded; each Load method compares against it so it runs only on a
        /// real change.
        /// </summary>
        private enum FormState
        {
            None,
            Signup,
            Login,
            NetworkError,
            BadIp,
            Overused
        }
    }
}
