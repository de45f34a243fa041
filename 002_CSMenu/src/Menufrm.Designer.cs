namespace CSMenu
{
    partial class Menufrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Menufrm));
            this.SuspendLayout();
            // 
            // Menufrm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Menufrm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Menu_Load);
            this.MouseLeave += new System.EventHandler(this.Menufrm_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Menufrm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
