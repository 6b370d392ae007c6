/*
 * Builds a blank 450 by 300 form captioned 色彩校正, laying itself out in code with font-based
 * scaling, and holds a public pub instance.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VALTEVIO
{
    /// <summary>
    /// 色彩校正 window, empty.
    /// </summary>
    public class CCM : Form
    {
        public pubfunc.pub mypub = new pubfunc.pub();

        public CCM()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(450, 300);
            base.Name = "CCM";
            this.Text = "色彩校正";
            base.ResumeLayout(false);
        }
    }
}
