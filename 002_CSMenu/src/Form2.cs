namespace CSMenu
{
    using System;

    /// <summary>
	/// Summary description for Form2.
	/// </summary>
	public class Form2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set just before an intended move off-screen; Form2_Move then clears it.
        /// </summary>
        public bool bShouldHaveMovedToTop;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form2";
            this.Opacity = 0.01D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.Load += new System.EventHandler(this.Form2_Load);
            this.Click += new System.EventHandler(this.Form2_Click);
            this.ResumeLayout(false);

		}
		#endregion

		public Form2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void Form2_Load(object sender, System.EventArgs e)
		{
			this.TopMost = true;
			this.Top = -2000;
			this.Left = 0;
			this.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 1;
			this.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 1;
			this.LocationChanged += new EventHandler(Form2_Move);
		}

        /// <summary>
        /// Any other move to a negative Top is undone, so the form stays on-screen until it is told
        /// to go.
        /// </summary>
        private void Form2_Move(object sender, EventArgs e)
        {
            if (this.Top < 0 && !bShouldHaveMovedToTop)
            {
                this.Top = 1;
            }
            bShouldHaveMovedToTop = false;
        }

		/// <summary>
		/// A click on the almost invisible cover sets a new title, and AlternativeMainMenu takes
		/// that title change as the signal to hide itself. A number equal to the current title
		/// would raise no TextChanged event, so the next number is taken instead.
		/// </summary>
		private void Form2_Click(object sender, System.EventArgs e)
		{
			System.Random random = new Random();
			int nRandomNumber = random.Next(0,10000);
            if (nRandomNumber.ToString() != this.Text)
            {
                this.Text = nRandomNumber.ToString();
            }
            else
            {
                this.Text = (nRandomNumber + 1).ToString();
            }
		}
	}
}
