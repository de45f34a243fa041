/*
 * Shows a borderless, semi-transparent black form with one image. The constructor only stores the
 * bounds, and the Load handler applies them, so the form must be loaded before it takes its size
 * and place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace CSMenu
{
    public partial class AMMHelper : Form
    {

        int nWidth, nHeight, nLeft, nTop;
        public AMMHelper(int width, int height, int left, int top)
        {
            InitializeComponent();
            nWidth = width;
            nHeight = height;
            nLeft = left;
            nTop = top;
        }

        private void AMMHelper_Load(object sender, EventArgs e)
        {
            // Pixels of this one colour are drawn transparent, so only the rest of the form shows.
            TransparencyKey = Color.FromArgb(237, 0, 140);
            this.Top = nTop;
            this.Left = nLeft;
            this.Width = nWidth;
            this.Height = nHeight;
        }
    }
}
