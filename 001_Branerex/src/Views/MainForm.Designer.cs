using Branerex.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Branerex.Views
{
    internal partial class MainForm
    {
        private IContainer components;

        private NotifyIcon SysTray;
        private PictureBox Img_Bee_Main;
        private ContextMenuStrip SysTray_Menu;
        private ToolStripMenuItem SysTray_Today;
        private ToolStripMenuItem SysTray_Balance;
        private ToolStripMenuItem SysTray_Dash;
        private ToolStripMenuItem SysTray_Exit;
        private ToolStripMenuItem SysTray_LogOut;
        private ToolStripMenuItem SysTray_Email;
        private ToolStripSeparator Systray_Sep_Reg_2;
        private ToolStripSeparator Systray_Sep_Reg_3;
        private ToolStripSeparator Systray_Sep_Reg_1;
        private Panel Panel_Signup;
        private PictureBox Img_Gift_Status;
        private PictureBox Img_Gift;
        private Label Txt_Gift;
        private TextBox Input_Giftcode;
        private Label Txt_Giftcode;
        private Label Txt_Login;
        private Label Txt_Account_Signup;
        private Button Btn_SignUp;
        private Panel Panel_Error;
        private PictureBox Img_Err_Main;
        private Label Txt_Info;
        private Label Txt_Whoops;
        private Button Btn_Retry;
        private Panel Panel_Input;
        private PictureBox Img_Eye;
        private Label Txt_Error;
        private TextBox Input_Password;
        private TextBox Input_Email;
        private Panel Panel_Login;
        private Label Txt_Signup;
        private Label Txt_Account_Login;
        private Button Btn_Login;
        private Label Txt_Forgot;
        private Panel Panel_IP_Limit;
        private PictureBox Img_IP_Hive;
        private Label Txt_Overused;
        private Button Btn_IP_Close;
        private ToolStripMenuItem SysTray_Version;
        private ToolStripMenuItem SysTray_Network_IP;
        private Panel Panel_IP_Unusable;
        private PictureBox Img_Unusable;
        private Label Txt_Unusable_Description;
        private Label Txt_Unusable;
        private Button Btn_Unusable_Close;
        private ToolStripMenuItem SysTray_Network_Ban;
        private ToolStripMenuItem SysTray_Paused;
        private LinkLabel Txt_IP_Info;
        private ToolStripMenuItem SysTray_CD_Toggle;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem SysTray_Gathering;
        private ToolStripMenuItem SysTray_CD;
        private ToolStripMenuItem SysTray_CD_Status;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem SysTray_Status;
        private ToolStripMenuItem SysTray_LogIn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MainForm));
            SysTray = new NotifyIcon(components);
            SysTray_Menu = new ContextMenuStrip(components);
            SysTray_Status = new ToolStripMenuItem();
            SysTray_Email = new ToolStripMenuItem();
            Systray_Sep_Reg_2 = new ToolStripSeparator();
            SysTray_Balance = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            SysTray_Today = new ToolStripMenuItem();
            SysTray_Gathering = new ToolStripMenuItem();
            SysTray_CD = new ToolStripMenuItem();
            SysTray_Paused = new ToolStripMenuItem();
            SysTray_Network_IP = new ToolStripMenuItem();
            SysTray_Network_Ban = new ToolStripMenuItem();
            Systray_Sep_Reg_3 = new ToolStripSeparator();
            SysTray_CD_Toggle = new ToolStripMenuItem();
            SysTray_CD_Status = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            SysTray_Dash = new ToolStripMenuItem();
            SysTray_LogOut = new ToolStripMenuItem();
            SysTray_LogIn = new ToolStripMenuItem();
            Systray_Sep_Reg_1 = new ToolStripSeparator();
            SysTray_Exit = new ToolStripMenuItem();
            SysTray_Version = new ToolStripMenuItem();
            Img_Bee_Main = new PictureBox();
            Panel_Signup = new Panel();
            Img_Gift_Status = new PictureBox();
            Img_Gift = new PictureBox();
            Txt_Gift = new Label();
            Input_Giftcode = new TextBox();
            Txt_Giftcode = new Label();
            Txt_Login = new Label();
            Txt_Account_Signup = new Label();
            Btn_SignUp = new Button();
            Panel_Error = new Panel();
            Img_Err_Main = new PictureBox();
            Txt_Info = new Label();
            Txt_Whoops = new Label();
            Btn_Retry = new Button();
            Panel_Input = new Panel();
            Img_Eye = new PictureBox();
            Txt_Error = new Label();
            Input_Password = new TextBox();
            Input_Email = new TextBox();
            Panel_Login = new Panel();
            Txt_Forgot = new Label();
            Txt_Signup = new Label();
            Txt_Account_Login = new Label();
            Btn_Login = new Button();
            Panel_IP_Limit = new Panel();
            Txt_IP_Info = new LinkLabel();
            Img_IP_Hive = new PictureBox();
            Txt_Overused = new Label();
            Btn_IP_Close = new Button();
            Panel_IP_Unusable = new Panel();
            Img_Unusable = new PictureBox();
            Txt_Unusable_Description = new Label();
            Txt_Unusable = new Label();
            Btn_Unusable_Close = new Button();
            SysTray_Menu.SuspendLayout();
            ((ISupportInitialize)Img_Bee_Main).BeginInit();
            Panel_Signup.SuspendLayout();
            ((ISupportInitialize)Img_Gift_Status).BeginInit();
            ((ISupportInitialize)Img_Gift).BeginInit();
            Panel_Error.SuspendLayout();
            ((ISupportInitialize)Img_Err_Main).BeginInit();
            Panel_Input.SuspendLayout();
            ((ISupportInitialize)Img_Eye).BeginInit();
            Panel_Login.SuspendLayout();
            Panel_IP_Limit.SuspendLayout();
            ((ISupportInitialize)Img_IP_Hive).BeginInit();
            Panel_IP_Unusable.SuspendLayout();
            ((ISupportInitialize)Img_Unusable).BeginInit();
            SuspendLayout();

            // SysTray
            SysTray.ContextMenuStrip = SysTray_Menu;
            SysTray.Icon = (Icon)resources.GetObject("SysTray.Icon");
            SysTray.Text = "Branerex";
            SysTray.Visible = true;
            SysTray.MouseDoubleClick += new MouseEventHandler(SysTray_MouseDoubleClick);

            // SysTray_Menu
            SysTray_Menu.ImageScalingSize = new Size(20, 20);
            SysTray_Menu.Items.AddRange(new ToolStripItem[]
            {
                SysTray_Status,
                SysTray_Email,
                Systray_Sep_Reg_2,
                SysTray_Balance,
                toolStripSeparator2,
                SysTray_Today,
                SysTray_Gathering,
                SysTray_CD,
                SysTray_Paused,
                SysTray_Network_IP,
                SysTray_Network_Ban,
                Systray_Sep_Reg_3,
                SysTray_CD_Toggle,
                SysTray_CD_Status,
                toolStripSeparator4,
                SysTray_Dash,
                SysTray_LogOut,
                SysTray_LogIn,
                Systray_Sep_Reg_1,
                SysTray_Exit,
                SysTray_Version
            });
            SysTray_Menu.Name = "contextMenuStrip1";
            SysTray_Menu.Size = new Size(183, 474);

            // SysTray_Status
            SysTray_Status.Enabled = false;
            SysTray_Status.Name = "SysTray_Status";
            SysTray_Status.Size = new Size(182, 26);
            SysTray_Status.Text = "UNREGISTERED";

            // SysTray_Email
            SysTray_Email.Enabled = false;
            SysTray_Email.Font = new Font("Segoe UI", 6.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SysTray_Email.Name = "SysTray_Email";
            SysTray_Email.Size = new Size(182, 26);
            SysTray_Email.Text = "EMAIL";

            // Systray_Sep_Reg_2
            Systray_Sep_Reg_2.Name = "Systray_Sep_Reg_2";
            Systray_Sep_Reg_2.Size = new Size(179, 6);

            // SysTray_Balance
            SysTray_Balance.Enabled = false;
            SysTray_Balance.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            SysTray_Balance.Margin = new Padding(0, 8, 0, 8);
            SysTray_Balance.Name = "SysTray_Balance";
            SysTray_Balance.Size = new Size(182, 26);
            SysTray_Balance.Text = "Balance: 0 CR";

            // toolStripSeparator2
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(179, 6);

            // SysTray_Today
            SysTray_Today.Enabled = false;
            SysTray_Today.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            SysTray_Today.Margin = new Padding(0, 8, 0, 0);
            SysTray_Today.Name = "SysTray_Today";
            SysTray_Today.Size = new Size(182, 26);
            SysTray_Today.Text = "Today: 0 CR";

            // SysTray_Gathering
            SysTray_Gathering.Enabled = false;
            SysTray_Gathering.Name = "SysTray_Gathering";
            SysTray_Gathering.Size = new Size(182, 26);
            SysTray_Gathering.Text = "Gathering: 0 GB";

            // SysTray_CD
            SysTray_CD.Enabled = false;
            SysTray_CD.Name = "SysTray_CD";
            SysTray_CD.Size = new Size(182, 26);
            SysTray_CD.Text = "Streaming: 0 min";

            // SysTray_Paused
            SysTray_Paused.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            SysTray_Paused.ForeColor = Color.FromArgb(245, 48, 74);
            SysTray_Paused.Name = "SysTray_Paused";
            SysTray_Paused.Size = new Size(182, 26);
            SysTray_Paused.Text = "II PAUSED";
            SysTray_Paused.Visible = false;

            // SysTray_Network_IP
            SysTray_Network_IP.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SysTray_Network_IP.ForeColor = Color.FromArgb(245, 48, 74);
            SysTray_Network_IP.Name = "SysTray_Network_IP";
            SysTray_Network_IP.Size = new Size(182, 26);
            SysTray_Network_IP.Text = "Network overused!";
            SysTray_Network_IP.Visible = false;
            SysTray_Network_IP.Click += new System.EventHandler(SysTray_Network_IP_Click);

            // SysTray_Network_Ban
            SysTray_Network_Ban.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SysTray_Network_Ban.ForeColor = Color.FromArgb(245, 48, 74);
            SysTray_Network_Ban.Name = "SysTray_Network_Ban";
            SysTray_Network_Ban.Size = new Size(182, 26);
            SysTray_Network_Ban.Text = "Unusable network!";
            SysTray_Network_Ban.Visible = false;
            SysTray_Network_Ban.Click += new System.EventHandler(SysTray_Network_Ban_Click);

            // Systray_Sep_Reg_3
            Systray_Sep_Reg_3.Name = "Systray_Sep_Reg_3";
            Systray_Sep_Reg_3.Size = new Size(179, 6);

            // SysTray_CD_Toggle
            SysTray_CD_Toggle.Image = Resources.Img_CD_Question;
            SysTray_CD_Toggle.Name = "SysTray_CD_Toggle";
            SysTray_CD_Toggle.Size = new Size(182, 26);
            SysTray_CD_Toggle.Text = "Streaming";
            SysTray_CD_Toggle.Click += new System.EventHandler(SysTray_Streaming_Click);

            // SysTray_CD_Status
            SysTray_CD_Status.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SysTray_CD_Status.ForeColor = SystemColors.GrayText;
            SysTray_CD_Status.Image = Resources.Img_CD_Queue;
            SysTray_CD_Status.ImageScaling = ToolStripItemImageScaling.None;
            SysTray_CD_Status.Name = "SysTray_CD_Status";
            SysTray_CD_Status.Size = new Size(182, 26);
            SysTray_CD_Status.Text = "Status: In queue";
            SysTray_CD_Status.Click += new System.EventHandler(SysTray_Status_Click);

            // toolStripSeparator4
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(179, 6);

            // SysTray_Dash
            SysTray_Dash.Name = "SysTray_Dash";
            SysTray_Dash.Size = new Size(182, 26);
            SysTray_Dash.Text = "Go to Dashboard";
            SysTray_Dash.Click += new System.EventHandler(SysTray_Dash_Click);

            // SysTray_LogOut
            SysTray_LogOut.Name = "SysTray_LogOut";
            SysTray_LogOut.Size = new Size(182, 26);
            SysTray_LogOut.Text = "Logout";
            SysTray_LogOut.Click += new System.EventHandler(SysTray_Logout_Click);

            // SysTray_LogIn
            SysTray_LogIn.Name = "SysTray_LogIn";
            SysTray_LogIn.Size = new Size(182, 26);
            SysTray_LogIn.Text = "Log in/Sign up";
            SysTray_LogIn.Click += new System.EventHandler(SysTray_LogIn_Click);

            // Systray_Sep_Reg_1
            Systray_Sep_Reg_1.Name = "Systray_Sep_Reg_1";
            Systray_Sep_Reg_1.Size = new Size(179, 6);

            // SysTray_Exit
            SysTray_Exit.Name = "SysTray_Exit";
            SysTray_Exit.Size = new Size(182, 26);
            SysTray_Exit.Text = "Quit";
            SysTray_Exit.Click += new System.EventHandler(SysTray_Exit_Click);

            // SysTray_Version
            SysTray_Version.Enabled = false;
            SysTray_Version.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SysTray_Version.Name = "SysTray_Version";
            SysTray_Version.Size = new Size(182, 26);
            SysTray_Version.Text = "Version: ";

            // Img_Bee_Main
            Img_Bee_Main.Dock = DockStyle.Top;
            Img_Bee_Main.Image = (Image)resources.GetObject("Img_Bee_Main.Image");
            Img_Bee_Main.InitialImage = (Image)resources.GetObject("Img_Bee_Main.InitialImage");
            Img_Bee_Main.Location = new Point(0, 0);
            Img_Bee_Main.Name = "Img_Bee_Main";
            Img_Bee_Main.Size = new Size(404, 253);
            Img_Bee_Main.TabIndex = 9;
            Img_Bee_Main.TabStop = false;

            // Panel_Signup
            Panel_Signup.Controls.Add(Img_Gift_Status);
            Panel_Signup.Controls.Add(Img_Gift);
            Panel_Signup.Controls.Add(Txt_Gift);
            Panel_Signup.Controls.Add(Input_Giftcode);
            Panel_Signup.Controls.Add(Txt_Giftcode);
            Panel_Signup.Controls.Add(Txt_Login);
            Panel_Signup.Controls.Add(Txt_Account_Signup);
            Panel_Signup.Controls.Add(Btn_SignUp);
            Panel_Signup.Location = new Point(0, 381);
            Panel_Signup.Name = "Panel_Signup";
            Panel_Signup.Size = new Size(404, 213);
            Panel_Signup.TabIndex = 10;

            // Img_Gift_Status
            Img_Gift_Status.Image = Resources.Gift_Loading;
            Img_Gift_Status.Location = new Point(30, 80);
            Img_Gift_Status.Name = "Img_Gift_Status";
            Img_Gift_Status.Size = new Size(16, 16);
            Img_Gift_Status.SizeMode = PictureBoxSizeMode.StretchImage;
            Img_Gift_Status.TabIndex = 34;
            Img_Gift_Status.TabStop = false;
            Img_Gift_Status.Visible = false;

            // Img_Gift
            Img_Gift.Image = (Image)resources.GetObject("Img_Gift.Image");
            Img_Gift.Location = new Point(110, 8);
            Img_Gift.Name = "Img_Gift";
            Img_Gift.Size = new Size(24, 24);
            Img_Gift.SizeMode = PictureBoxSizeMode.AutoSize;
            Img_Gift.TabIndex = 33;
            Img_Gift.TabStop = false;

            // Txt_Gift
            Txt_Gift.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_Gift.ForeColor = Color.FromArgb(245, 48, 74);
            Txt_Gift.Location = new Point(48, 78);
            Txt_Gift.Name = "Txt_Gift";
            Txt_Gift.Size = new Size(326, 23);
            Txt_Gift.TabIndex = 32;
            Txt_Gift.Text = "Have an account?";
            Txt_Gift.Visible = false;

            // Input_Giftcode
            Input_Giftcode.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Input_Giftcode.ForeColor = Color.FromArgb(175, 184, 184);
            Input_Giftcode.Location = new Point(30, 38);
            Input_Giftcode.MaxLength = 64;
            Input_Giftcode.Name = "Input_Giftcode";
            Input_Giftcode.Size = new Size(348, 35);
            Input_Giftcode.TabIndex = 27;
            Input_Giftcode.Text = "Giftcode";
            Input_Giftcode.Visible = false;
            Input_Giftcode.TextChanged += new System.EventHandler(Input_Giftcode_TextChanged);
            Input_Giftcode.Enter += new System.EventHandler(Input_Giftcode_Enter);
            Input_Giftcode.Leave += new System.EventHandler(Input_Giftcode_Leave);

            // Txt_Giftcode
            Txt_Giftcode.Cursor = Cursors.Hand;
            Txt_Giftcode.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Giftcode.ForeColor = Color.FromArgb(0, 147, 255);
            Txt_Giftcode.Location = new Point(12, 8);
            Txt_Giftcode.Name = "Txt_Giftcode";
            Txt_Giftcode.Size = new Size(380, 23);
            Txt_Giftcode.TabIndex = 28;
            Txt_Giftcode.Text = "Redeem giftcode";
            Txt_Giftcode.TextAlign = ContentAlignment.TopCenter;
            Txt_Giftcode.Click += new System.EventHandler(Txt_Redeem_Click);

            // Txt_Login
            Txt_Login.Cursor = Cursors.Hand;
            Txt_Login.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Login.ForeColor = Color.FromArgb(0, 147, 255);
            Txt_Login.Location = new Point(238, 170);
            Txt_Login.Name = "Txt_Login";
            Txt_Login.Size = new Size(140, 23);
            Txt_Login.TabIndex = 31;
            Txt_Login.Text = "Log in";
            Txt_Login.Click += new System.EventHandler(Txt_Login_Click);

            // Txt_Account_Signup
            Txt_Account_Signup.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_Account_Signup.Location = new Point(30, 170);
            Txt_Account_Signup.Name = "Txt_Account_Signup";
            Txt_Account_Signup.Size = new Size(214, 23);
            Txt_Account_Signup.TabIndex = 29;
            Txt_Account_Signup.Text = "Have an account?";
            Txt_Account_Signup.TextAlign = ContentAlignment.TopRight;

            // Btn_SignUp
            Btn_SignUp.BackColor = Color.FromArgb(0, 147, 255);
            Btn_SignUp.FlatStyle = FlatStyle.Flat;
            Btn_SignUp.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Btn_SignUp.ForeColor = Color.White;
            Btn_SignUp.Location = new Point(30, 110);
            Btn_SignUp.Name = "Btn_SignUp";
            Btn_SignUp.Size = new Size(348, 50);
            Btn_SignUp.TabIndex = 30;
            Btn_SignUp.Text = "Sign up";
            Btn_SignUp.UseVisualStyleBackColor = false;
            Btn_SignUp.Click += new System.EventHandler(Btn_SignUp_Click);

            // Panel_Error
            Panel_Error.BackColor = Color.FromArgb(251, 214, 59);
            Panel_Error.Controls.Add(Img_Err_Main);
            Panel_Error.Controls.Add(Txt_Info);
            Panel_Error.Controls.Add(Txt_Whoops);
            Panel_Error.Controls.Add(Btn_Retry);
            Panel_Error.Location = new Point(0, 0);
            Panel_Error.Name = "Panel_Error";
            Panel_Error.Size = new Size(404, 594);
            Panel_Error.TabIndex = 32;

            // Img_Err_Main
            Img_Err_Main.Image = (Image)resources.GetObject("Img_Err_Main.Image");
            Img_Err_Main.Location = new Point(83, 73);
            Img_Err_Main.Name = "Img_Err_Main";
            Img_Err_Main.Size = new Size(222, 227);
            Img_Err_Main.TabIndex = 7;
            Img_Err_Main.TabStop = false;

            // Txt_Info
            Txt_Info.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_Info.ForeColor = Color.FromArgb(31, 85, 90);
            Txt_Info.Location = new Point(12, 373);
            Txt_Info.Name = "Txt_Info";
            Txt_Info.Size = new Size(380, 60);
            Txt_Info.TabIndex = 6;
            Txt_Info.Text = "There seems to be a problem with \r\nyour Network Connection";
            Txt_Info.TextAlign = ContentAlignment.TopCenter;

            // Txt_Whoops
            Txt_Whoops.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Whoops.ForeColor = Color.FromArgb(31, 85, 90);
            Txt_Whoops.Location = new Point(12, 314);
            Txt_Whoops.Name = "Txt_Whoops";
            Txt_Whoops.Size = new Size(380, 54);
            Txt_Whoops.TabIndex = 5;
            Txt_Whoops.Text = "Whooops!";
            Txt_Whoops.TextAlign = ContentAlignment.TopCenter;

            // Btn_Retry
            Btn_Retry.BackColor = Color.FromArgb(0, 147, 255);
            Btn_Retry.FlatAppearance.BorderSize = 0;
            Btn_Retry.FlatStyle = FlatStyle.Flat;
            Btn_Retry.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Btn_Retry.ForeColor = Color.White;
            Btn_Retry.Location = new Point(30, 516);
            Btn_Retry.Name = "Btn_Retry";
            Btn_Retry.Size = new Size(348, 50);
            Btn_Retry.TabIndex = 4;
            Btn_Retry.Text = "Try again";
            Btn_Retry.UseVisualStyleBackColor = false;
            Btn_Retry.Click += new System.EventHandler(Btn_Retry_Click);

            // Panel_Input
            Panel_Input.BackColor = Color.White;
            Panel_Input.Controls.Add(Img_Eye);
            Panel_Input.Controls.Add(Txt_Error);
            Panel_Input.Controls.Add(Input_Password);
            Panel_Input.Controls.Add(Input_Email);
            Panel_Input.Location = new Point(0, 251);
            Panel_Input.Name = "Panel_Input";
            Panel_Input.Size = new Size(404, 131);
            Panel_Input.TabIndex = 34;

            // Img_Eye
            Img_Eye.Cursor = Cursors.Hand;
            Img_Eye.Image = (Image)resources.GetObject("Img_Eye.Image");
            Img_Eye.Location = new Point(349, 70);
            Img_Eye.Name = "Img_Eye";
            Img_Eye.Size = new Size(24, 24);
            Img_Eye.SizeMode = PictureBoxSizeMode.AutoSize;
            Img_Eye.TabIndex = 35;
            Img_Eye.TabStop = false;
            Img_Eye.Click += new System.EventHandler(Img_Eye_Click);

            // Txt_Error
            Txt_Error.Cursor = Cursors.Default;
            Txt_Error.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Error.ForeColor = Color.Red;
            Txt_Error.Location = new Point(12, 106);
            Txt_Error.Name = "Txt_Error";
            Txt_Error.Size = new Size(380, 23);
            Txt_Error.TabIndex = 34;
            Txt_Error.TextAlign = ContentAlignment.TopCenter;

            // Input_Password
            Input_Password.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Input_Password.ForeColor = Color.FromArgb(175, 184, 184);
            Input_Password.Location = new Point(30, 64);
            Input_Password.MaxLength = 64;
            Input_Password.Name = "Input_Password";
            Input_Password.Size = new Size(348, 35);
            Input_Password.TabIndex = 33;
            Input_Password.Text = "Password";
            Input_Password.Enter += new System.EventHandler(Input_Password_Enter);
            Input_Password.KeyUp += new KeyEventHandler(Input_Password_KeyUp);
            Input_Password.Leave += new System.EventHandler(Input_Password_Leave);

            // Input_Email
            Input_Email.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Input_Email.ForeColor = Color.FromArgb(175, 184, 184);
            Input_Email.Location = new Point(30, 6);
            Input_Email.MaxLength = 64;
            Input_Email.Name = "Input_Email";
            Input_Email.Size = new Size(348, 35);
            Input_Email.TabIndex = 32;
            Input_Email.Text = "Email";
            Input_Email.Enter += new System.EventHandler(Input_Email_Enter);
            Input_Email.Leave += new System.EventHandler(Input_Email_Leave);

            // Panel_Login
            Panel_Login.Controls.Add(Txt_Forgot);
            Panel_Login.Controls.Add(Txt_Signup);
            Panel_Login.Controls.Add(Txt_Account_Login);
            Panel_Login.Controls.Add(Btn_Login);
            Panel_Login.Location = new Point(0, 381);
            Panel_Login.Name = "Panel_Login";
            Panel_Login.Size = new Size(404, 213);
            Panel_Login.TabIndex = 36;

            // Txt_Forgot
            Txt_Forgot.Cursor = Cursors.Hand;
            Txt_Forgot.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Forgot.ForeColor = Color.FromArgb(0, 147, 255);
            Txt_Forgot.Location = new Point(12, 8);
            Txt_Forgot.Name = "Txt_Forgot";
            Txt_Forgot.Size = new Size(380, 23);
            Txt_Forgot.TabIndex = 32;
            Txt_Forgot.Text = "Forgot Password?";
            Txt_Forgot.TextAlign = ContentAlignment.TopCenter;
            Txt_Forgot.Click += new System.EventHandler(Txt_Forgot_Click);

            // Txt_Signup
            Txt_Signup.Cursor = Cursors.Hand;
            Txt_Signup.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Signup.ForeColor = Color.FromArgb(0, 147, 255);
            Txt_Signup.Location = new Point(238, 170);
            Txt_Signup.Name = "Txt_Signup";
            Txt_Signup.Size = new Size(140, 23);
            Txt_Signup.TabIndex = 31;
            Txt_Signup.Text = "Sign up";
            Txt_Signup.Click += new System.EventHandler(Txt_SignUp_Click);

            // Txt_Account_Login
            Txt_Account_Login.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_Account_Login.Location = new Point(30, 170);
            Txt_Account_Login.Name = "Txt_Account_Login";
            Txt_Account_Login.Size = new Size(214, 23);
            Txt_Account_Login.TabIndex = 29;
            Txt_Account_Login.Text = "Don't have an account?";
            Txt_Account_Login.TextAlign = ContentAlignment.TopRight;

            // Btn_Login
            Btn_Login.BackColor = Color.FromArgb(0, 147, 255);
            Btn_Login.FlatStyle = FlatStyle.Flat;
            Btn_Login.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Btn_Login.ForeColor = Color.White;
            Btn_Login.Location = new Point(30, 110);
            Btn_Login.Name = "Btn_Login";
            Btn_Login.Size = new Size(348, 50);
            Btn_Login.TabIndex = 30;
            Btn_Login.Text = "Log In";
            Btn_Login.UseVisualStyleBackColor = false;
            Btn_Login.Click += new System.EventHandler(Btn_Login_Click);

            // Panel_IP_Limit
            Panel_IP_Limit.BackColor = Color.FromArgb(251, 214, 59);
            Panel_IP_Limit.Controls.Add(Txt_IP_Info);
            Panel_IP_Limit.Controls.Add(Img_IP_Hive);
            Panel_IP_Limit.Controls.Add(Txt_Overused);
            Panel_IP_Limit.Controls.Add(Btn_IP_Close);
            Panel_IP_Limit.Location = new Point(0, 0);
            Panel_IP_Limit.Name = "Panel_IP_Limit";
            Panel_IP_Limit.Size = new Size(404, 594);
            Panel_IP_Limit.TabIndex = 37;

            // Txt_IP_Info
            Txt_IP_Info.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_IP_Info.LinkArea = new LinkArea(112, 4);
            Txt_IP_Info.Location = new Point(13, 413);
            Txt_IP_Info.Name = "Txt_IP_Info";
            Txt_IP_Info.Size = new Size(380, 81);
            Txt_IP_Info.TabIndex = 8;
            Txt_IP_Info.TabStop = true;
            Txt_IP_Info.Text = "Too many Branerex devices on this network\r\nPlease connect to another network or try again later.\r\nRefer to our FAQs for further details.";
            Txt_IP_Info.TextAlign = ContentAlignment.TopCenter;
            Txt_IP_Info.UseCompatibleTextRendering = true;
            Txt_IP_Info.LinkClicked += new LinkLabelLinkClickedEventHandler(Txt_IP_Info_LinkClicked);

            // Img_IP_Hive
            Img_IP_Hive.Image = (Image)resources.GetObject("Img_IP_Hive.Image");
            Img_IP_Hive.Location = new Point(83, 73);
            Img_IP_Hive.Name = "Img_IP_Hive";
            Img_IP_Hive.Size = new Size(222, 227);
            Img_IP_Hive.SizeMode = PictureBoxSizeMode.Zoom;
            Img_IP_Hive.TabIndex = 7;
            Img_IP_Hive.TabStop = false;

            // Txt_Overused
            Txt_Overused.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Overused.ForeColor = Color.FromArgb(31, 85, 90);
            Txt_Overused.Location = new Point(12, 314);
            Txt_Overused.Name = "Txt_Overused";
            Txt_Overused.Size = new Size(380, 99);
            Txt_Overused.TabIndex = 5;
            Txt_Overused.Text = "Your network is overused";
            Txt_Overused.TextAlign = ContentAlignment.TopCenter;

            // Btn_IP_Close
            Btn_IP_Close.BackColor = Color.FromArgb(0, 147, 255);
            Btn_IP_Close.FlatAppearance.BorderSize = 0;
            Btn_IP_Close.FlatStyle = FlatStyle.Flat;
            Btn_IP_Close.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Btn_IP_Close.ForeColor = Color.White;
            Btn_IP_Close.Location = new Point(30, 516);
            Btn_IP_Close.Name = "Btn_IP_Close";
            Btn_IP_Close.Size = new Size(348, 50);
            Btn_IP_Close.TabIndex = 4;
            Btn_IP_Close.Text = "Close";
            Btn_IP_Close.UseVisualStyleBackColor = false;
            Btn_IP_Close.Click += new System.EventHandler(Btn_IP_Close_Click);

            // Panel_IP_Unusable
            Panel_IP_Unusable.BackColor = Color.FromArgb(251, 214, 59);
            Panel_IP_Unusable.Controls.Add(Img_Unusable);
            Panel_IP_Unusable.Controls.Add(Txt_Unusable_Description);
            Panel_IP_Unusable.Controls.Add(Txt_Unusable);
            Panel_IP_Unusable.Controls.Add(Btn_Unusable_Close);
            Panel_IP_Unusable.Location = new Point(0, 0);
            Panel_IP_Unusable.Name = "Panel_IP_Unusable";
            Panel_IP_Unusable.Size = new Size(404, 594);
            Panel_IP_Unusable.TabIndex = 38;

            // Img_Unusable
            Img_Unusable.Image = (Image)resources.GetObject("Img_Unusable.Image");
            Img_Unusable.Location = new Point(21, 91);
            Img_Unusable.Name = "Img_Unusable";
            Img_Unusable.Size = new Size(358, 209);
            Img_Unusable.SizeMode = PictureBoxSizeMode.Zoom;
            Img_Unusable.TabIndex = 7;
            Img_Unusable.TabStop = false;

            // Txt_Unusable_Description
            Txt_Unusable_Description.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Txt_Unusable_Description.ForeColor = Color.FromArgb(31, 85, 90);
            Txt_Unusable_Description.Location = new Point(12, 373);
            Txt_Unusable_Description.Name = "Txt_Unusable_Description";
            Txt_Unusable_Description.Size = new Size(380, 121);
            Txt_Unusable_Description.TabIndex = 6;
            Txt_Unusable_Description.Text = "We've detected you're using an unsupported network connetion.\r\nPlease reconnect your device to a Residential or Mobile network.";
            Txt_Unusable_Description.TextAlign = ContentAlignment.TopCenter;

            // Txt_Unusable
            Txt_Unusable.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Txt_Unusable.ForeColor = Color.FromArgb(31, 85, 90);
            Txt_Unusable.Location = new Point(12, 314);
            Txt_Unusable.Name = "Txt_Unusable";
            Txt_Unusable.Size = new Size(380, 59);
            Txt_Unusable.TabIndex = 5;
            Txt_Unusable.Text = "Unusable network";
            Txt_Unusable.TextAlign = ContentAlignment.TopCenter;

            // Btn_Unusable_Close
            Btn_Unusable_Close.BackColor = Color.FromArgb(0, 147, 255);
            Btn_Unusable_Close.FlatAppearance.BorderSize = 0;
            Btn_Unusable_Close.FlatStyle = FlatStyle.Flat;
            Btn_Unusable_Close.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Btn_Unusable_Close.ForeColor = Color.White;
            Btn_Unusable_Close.Location = new Point(30, 516);
            Btn_Unusable_Close.Name = "Btn_Unusable_Close";
            Btn_Unusable_Close.Size = new Size(348, 50);
            Btn_Unusable_Close.TabIndex = 4;
            Btn_Unusable_Close.Text = "Close";
            Btn_Unusable_Close.UseVisualStyleBackColor = false;
            Btn_Unusable_Close.Click += new System.EventHandler(Btn_Unusable_Close_Click);

            // MainForm
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(404, 593);
            Controls.Add(Panel_Input);
            Controls.Add(Panel_Signup);
            Controls.Add(Img_Bee_Main);
            Controls.Add(Panel_Login);
            Controls.Add(Panel_Error);
            Controls.Add(Panel_IP_Limit);
            Controls.Add(Panel_IP_Unusable);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Branerex";
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            Load += new System.EventHandler(MainForm_Load);
            SysTray_Menu.ResumeLayout(false);
            ((ISupportInitialize)Img_Bee_Main).EndInit();
            Panel_Signup.ResumeLayout(false);
            Panel_Signup.PerformLayout();
            ((ISupportInitialize)Img_Gift_Status).EndInit();
            ((ISupportInitialize)Img_Gift).EndInit();
            Panel_Error.ResumeLayout(false);
            ((ISupportInitialize)Img_Err_Main).EndInit();
            Panel_Input.ResumeLayout(false);
            Panel_Input.PerformLayout();
            ((ISupportInitialize)Img_Eye).EndInit();
            Panel_Login.ResumeLayout(false);
            Panel_IP_Limit.ResumeLayout(false);
            ((ISupportInitialize)Img_IP_Hive).EndInit();
            Panel_IP_Unusable.ResumeLayout(false);
            ((ISupportInitialize)Img_Unusable).EndInit();
            ResumeLayout(false);
        }
    }
}
