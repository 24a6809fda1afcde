/*
 * Consent dialog that asks whether to turn content delivery on. Each button raises
 * StreamingSelected with the choice and hides the form, while a user's close hides it without a
 * choice, so one instance can be shown repeatedly. The two links open the terms and FAQ pages.
 */
using Branerex.Views.Events;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Branerex.Views
{
    public class ContentDeliveryForm : Form
    {
        private const string FaqUrl = "https://www.product.example/content-delivery";
        private const string TouUrl = "https://www.product.example/terms-of-use";

        private System.ComponentModel.IContainer components;
        private Button Btn_No;
        private PictureBox Img_Main;
        private Label Txt_Title;
        private Label Txt_Bottom;
        private Button Btn_Yes;
        private LinkLabel Link_Faq;
        private LinkLabel Link_Tou;
        private Label Txt_Description;

        public event EventHandler<StreamingSelectedEventArgs> StreamingSelected;

        public ContentDeliveryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Centers on the primary screen's working area, clamped to its top-left corner: with X 0,
        /// width 1920 and a 420-wide form, X is 750; a 2000-wide form gives -40, which is raised to
        /// 0.
        /// </summary>
        public void MoveToCenter()
        {
            var workingArea = Screen.PrimaryScreen.WorkingArea;

            Location = new Point
            {
                X = Math.Max(workingArea.X, workingArea.X + (workingArea.Width - Width) / 2),
                Y = Math.Max(workingArea.Y, workingArea.Y + (workingArea.Height - Height) / 2)
            };
        }

        protected virtual void OnStreamingSelected(StreamingSelectedEventArgs e)
        {
            StreamingSelected?.Invoke(this, e);
        }

        private void Btn_No_Click(object sender, EventArgs e)
        {
            // The event fires before Hide, so subscribers run while the form is still visible.
            OnStreamingSelected(new StreamingSelectedEventArgs { Enabled = false });

            Hide();
        }

        private void Btn_Yes_Click(object sender, EventArgs e)
        {
            OnStreamingSelected(new StreamingSelectedEventArgs { Enabled = true });

            Hide();
        }

        /// <summary>
        /// A user's close is cancelled, which keeps the instance alive for reuse; an exit or
        /// shutdown closes it. Closing raises no StreamingSelected.
        /// </summary>
        private void ContentDeliveryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;

                Hide();
            }
        }

        private void Link_Tou_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(TouUrl);
        }

        private void Link_Faq_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(FaqUrl);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter and Esc click Btn_Yes and Btn_No through AcceptButton and CancelButton, so
        /// keyboard choices raise StreamingSelected just as mouse clicks do. LinkArea(16,16) makes
        /// only "Content Delivery" clickable, and LinkArea(19,12) only "Terms of Use".
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContentDeliveryForm));
            this.Btn_No = new Button();
            this.Img_Main = new PictureBox();
            this.Txt_Title = new Label();
            this.Txt_Bottom = new Label();
            this.Btn_Yes = new Button();
            this.Link_Faq = new LinkLabel();
            this.Link_Tou = new LinkLabel();
            this.Txt_Description = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.Img_Main)).BeginInit();
            this.SuspendLayout();
            // 
            // Btn_No
            // 
            this.Btn_No.BackColor = Color.White;
            this.Btn_No.DialogResult = DialogResult.No;
            this.Btn_No.FlatAppearance.BorderColor = Color.FromArgb(0, 147, 255);
            this.Btn_No.FlatAppearance.MouseDownBackColor = Color.FromArgb(226, 244, 254);
            this.Btn_No.FlatAppearance.MouseOverBackColor = Color.FromArgb(226, 244, 254);
            this.Btn_No.FlatStyle = FlatStyle.Flat;
            this.Btn_No.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Btn_No.ForeColor = Color.FromArgb(11, 152, 222);
            this.Btn_No.Location = new Point(32, 430);
            this.Btn_No.Name = "Btn_No";
            this.Btn_No.Size = new Size(162, 48);
            this.Btn_No.TabIndex = 1;
            this.Btn_No.Text = "Not now";
            this.Btn_No.UseVisualStyleBackColor = false;
            this.Btn_No.Click += new EventHandler(this.Btn_No_Click);
            // 
            // Img_Main
            // 
            this.Img_Main.BackgroundImageLayout = ImageLayout.None;
            this.Img_Main.Image = ((Image)(resources.GetObject("Img_Main.Image")));
            this.Img_Main.Location = new Point(104, 56);
            this.Img_Main.Name = "Img_Main";
            this.Img_Main.Size = new Size(196, 118);
            this.Img_Main.TabIndex = 5;
            this.Img_Main.TabStop = false;
            // 
            // Txt_Title
            // 
            this.Txt_Title.Font = new Font("Segoe UI Semibold", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.Txt_Title.ForeColor = Color.FromArgb(14, 65, 88);
            this.Txt_Title.Location = new Point(43, 222);
            this.Txt_Title.Name = "Txt_Title";
            this.Txt_Title.Size = new Size(318, 64);
            this.Txt_Title.TabIndex = 6;
            this.Txt_Title.Text = "Want to Earn More?\r\nEnable Content Delivery";
            this.Txt_Title.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Txt_Bottom
            // 
            this.Txt_Bottom.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Txt_Bottom.ForeColor = Color.FromArgb(118, 133, 141);
            this.Txt_Bottom.Location = new Point(32, 365);
            this.Txt_Bottom.Name = "Txt_Bottom";
            this.Txt_Bottom.Size = new Size(0, 0);
            this.Txt_Bottom.TabIndex = 8;
            this.Txt_Bottom.Text = "Enable content delivery on Branerex?";
            this.Txt_Bottom.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Btn_Yes
            // 
            this.Btn_Yes.BackColor = Color.FromArgb(0, 147, 255);
            this.Btn_Yes.DialogResult = DialogResult.Yes;
            this.Btn_Yes.FlatAppearance.BorderSize = 0;
            this.Btn_Yes.FlatStyle = FlatStyle.Flat;
            this.Btn_Yes.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Btn_Yes.ForeColor = Color.White;
            this.Btn_Yes.Location = new Point(210, 430);
            this.Btn_Yes.Name = "Btn_Yes";
            this.Btn_Yes.Size = new Size(162, 48);
            this.Btn_Yes.TabIndex = 0;
            this.Btn_Yes.Text = "Enable";
            this.Btn_Yes.UseVisualStyleBackColor = false;
            this.Btn_Yes.Click += new EventHandler(this.Btn_Yes_Click);
            // 
            // Link_Faq
            // 
            this.Link_Faq.ActiveLinkColor = Color.FromArgb(7, 100, 146);
            this.Link_Faq.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Link_Faq.ForeColor = Color.FromArgb(118, 133, 141);
            this.Link_Faq.LinkArea = new LinkArea(16, 16);
            this.Link_Faq.LinkColor = Color.FromArgb(0, 147, 255);
            this.Link_Faq.Location = new Point(32, 380);
            this.Link_Faq.Name = "Link_Faq";
            this.Link_Faq.Size = new Size(338, 24);
            this.Link_Faq.TabIndex = 35;
            this.Link_Faq.TabStop = true;
            this.Link_Faq.Text = "Read more about Content Delivery\r\n";
            this.Link_Faq.TextAlign = ContentAlignment.MiddleCenter;
            this.Link_Faq.UseCompatibleTextRendering = true;
            this.Link_Faq.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Link_Faq_LinkClicked);
            // 
            // Link_Tou
            // 
            this.Link_Tou.ActiveLinkColor = Color.FromArgb(7, 100, 146);
            this.Link_Tou.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Link_Tou.ForeColor = Color.FromArgb(118, 133, 141);
            this.Link_Tou.LinkArea = new LinkArea(19, 12);
            this.Link_Tou.LinkColor = Color.FromArgb(0, 147, 255);
            this.Link_Tou.Location = new Point(32, 359);
            this.Link_Tou.Name = "Link_Tou";
            this.Link_Tou.Size = new Size(338, 24);
            this.Link_Tou.TabIndex = 36;
            this.Link_Tou.TabStop = true;
            this.Link_Tou.Text = "Read about related Terms of Use changes";
            this.Link_Tou.TextAlign = ContentAlignment.MiddleCenter;
            this.Link_Tou.UseCompatibleTextRendering = true;
            this.Link_Tou.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Link_Tou_LinkClicked);
            // 
            // Txt_Description
            // 
            this.Txt_Description.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Txt_Description.ForeColor = Color.FromArgb(118, 133, 141);
            this.Txt_Description.Location = new Point(33, 297);
            this.Txt_Description.Name = "Txt_Description";
            this.Txt_Description.Size = new Size(338, 108);
            this.Txt_Description.TabIndex = 37;
            this.Txt_Description.Text = "We guarantee additional credits for every hour you had Content Delivery enabled and active";
            this.Txt_Description.TextAlign = ContentAlignment.TopCenter;
            // 
            // ContentDeliveryForm
            // 
            this.AcceptButton = this.Btn_Yes;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.Btn_No;
            this.ClientSize = new Size(404, 511);
            this.Controls.Add(this.Link_Tou);
            this.Controls.Add(this.Link_Faq);
            this.Controls.Add(this.Txt_Bottom);
            this.Controls.Add(this.Txt_Title);
            this.Controls.Add(this.Img_Main);
            this.Controls.Add(this.Btn_No);
            this.Controls.Add(this.Btn_Yes);
            this.Controls.Add(this.Txt_Description);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContentDeliveryForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Branerex";
            this.FormClosing += new FormClosingEventHandler(this.ContentDeliveryForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.Img_Main)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
