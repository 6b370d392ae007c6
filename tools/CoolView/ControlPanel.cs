/*
 * An empty window whose static opened flag is true from Load until it starts closing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CoolView
{
    /// <summary>
    /// Control Pad window, empty; opened is set while it is shown.
    /// </summary>
    public class ControlPanel : Form
    {
        public static bool opened;
        public pubfunc.pub mypub = new pubfunc.pub();

        public ControlPanel()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(450, 300);
            base.Name = "ControlPanel";
            this.Text = "Control Pad";
            base.Load += (sender, e) => opened = true;
            base.FormClosing += (sender, e) => opened = false;
            base.ResumeLayout(false);
        }
    }
}
