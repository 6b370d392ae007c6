/*
 * Shows an empty statistics form and keeps the static opened flag true from Load until
 * FormClosing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace tools
{
    /// <summary>
    /// 数据统计 window, empty; opened is set while it is shown.
    /// </summary>
    public class Stat : Form
    {
        /// <summary>
        /// Static, so every Stat instance shares it.
        /// </summary>
        public static bool opened;
        public pubfunc.pub mypub = new pubfunc.pub();

        public Stat()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(450, 300);
            base.Name = "Stat";
            this.Text = "数据统计";
            base.Load += (sender, e) => opened = true;
            base.FormClosing += (sender, e) => opened = false;
            base.ResumeLayout(false);
        }
    }
}
