/*
 * Builds a fixed, topmost, centred dialog in code inside InitializeComponent, and the Escape key
 * maps to Cancel through CancelButton. The controls are protected so that a subclass such as
 * AlternativeShutdown can restyle them once this constructor has built them.
 */
namespace CSMenu
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The shut-down dialog. Every choice closes it, and the menu's FormClosed handler then lets
    /// the menu wait again.
    /// </summary>
    public class Form3 : Form
    {
        protected Label label1;
        protected Button btnTurnOff;
        protected Button btnRestart;
        protected Button btnCancel;

        public Form3()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.btnTurnOff = new Button();
            this.btnRestart = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(270, 23);
            this.label1.Text = "Turn off computer";
            // 
            // btnTurnOff
            // 
            this.btnTurnOff.Location = new Point(12, 50);
            this.btnTurnOff.Name = "btnTurnOff";
            this.btnTurnOff.Size = new Size(80, 30);
            this.btnTurnOff.Text = "Turn Off";
            this.btnTurnOff.Click += new EventHandler(this.btnTurnOff_Click);
            // 
            // btnRestart
            // 
            this.btnRestart.Location = new Point(107, 50);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new Size(80, 30);
            this.btnRestart.Text = "Restart";
            this.btnRestart.Click += new EventHandler(this.btnRestart_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(202, 50);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 30);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // Form3
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(294, 95);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnTurnOff);
            this.Controls.Add(this.btnRestart);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Shut Down";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private void btnTurnOff_Click(object sender, EventArgs e)
        {
            // -s shuts the computer down and -t 00 sets no delay; Restart differs only by using
            // -r.
            Process.Start("shutdown.exe", "-s -t 00");
            this.Close();
        }

        private void btnRestart_Click(object sender, EventArgs e)
        {
            Process.Start("shutdown.exe", "-r -t 00");
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
