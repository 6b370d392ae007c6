using System.Drawing;
using System.Windows.Forms;

namespace tools
{
    /// <summary>
    /// 版本信息 window. Nothing in the program fixes what it shows, so it shows nothing more.
    /// </summary>
    public class About : Form
    {

        public About()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1c2, 0x12c);
            base.Name = "About";
            this.Text = "版本信息";
            base.ResumeLayout(false);
        }
    }
}
