namespace CSMenu
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The shut-down dialog of Form3 in the alternative menu's colours, chosen by setting 29.
    /// </summary>
    public class AlternativeShutdown : Form3
    {
        public AlternativeShutdown()
        {
            this.BackColor = Color.Gray;
            this.label1.ForeColor = Color.White;
            foreach (Button btn in new Button[] { btnTurnOff, btnRestart, btnCancel })
            {
                btn.FlatStyle = FlatStyle.Flat;
                btn.BackColor = Color.Green;
                btn.ForeColor = Color.White;
            }
        }
    }
}
