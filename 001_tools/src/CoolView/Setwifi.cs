using System.Drawing;
using System.Windows.Forms;

namespace CoolView
{
    /// <summary>
    /// WIFI设置 window. Nothing in the program fixes what it shows, so it shows nothing more.
    /// </summary>
    public class Setwifi : Form
    {

        public Setwifi()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1c2, 0x12c);
            base.Name = "Setwifi";
            this.Text = "WIFI设置";
            base.ResumeLayout(false);
        }
    }
}
