/*
 * Lays out a bare 450 by 300 form; its lambdas keep the static opened flag, shared by all
 * instances, in step with showing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace tools
{
    /// <summary>
    /// Sensor读写 window, empty; opened is set while it is shown.
    /// </summary>
    public class Sensor : Form
    {
        public static bool opened;
        public pubfunc.pub mypub = new pubfunc.pub();

        public Sensor()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(450, 300);
            base.Name = "Sensor";
            this.Text = "Sensor读写";
            base.Load += (sender, e) => opened = true;
            base.FormClosing += (sender, e) => opened = false;
            base.ResumeLayout(false);
        }
    }
}
