namespace CSMenu
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Greys the whole primary screen behind the shutdown dialog until the menu closes it.
    /// </summary>
    public class GrayedOut : Form
    {
        public GrayedOut()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Gray;
            this.Opacity = 0.5;
            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.Bounds;
        }
    }
}
