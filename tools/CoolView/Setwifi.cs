using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace CoolView
{
    /// <summary>
    /// WIFI设置 window: the UDP link's remote address, local port and remote port, in the order
    /// Network.UDP takes them, kept as one comma-separated line in wifi.dat (pub.wifipath).
    /// </summary>
    public class Setwifi : Form
    {
        public pubfunc.pub mypub = new pubfunc.pub();
        private System.ComponentModel.IContainer components = null;
        private ErrorProvider errorProvider1;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox textBox_remoteip;
        private TextBox textBox_localport;
        private TextBox textBox_remoteport;
        private Button button_ok;
        private Button button_cancel;

        public Setwifi()
        {
            this.InitializeComponent();
        }

        private void Setwifi_Load(object sender, EventArgs e)
        {
            if (File.Exists(this.mypub.wifipath))
            {
                string[] variables = File.ReadAllLines(this.mypub.wifipath)[0].Split(new char[] { ',' });
                TextBox[] boxes = new TextBox[] { this.textBox_remoteip, this.textBox_localport, this.textBox_remoteport };
                for (int i = 0; i < boxes.Length && i < variables.Length; i++)
                {
                    boxes[i].Text = variables[i];
                }
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // UDP parses the address with IPAddress.Parse and the ports with Convert.ToInt32.
            IPAddress ip;
            int port;
            // Both port checks reuse one out variable; only success matters, and the parsed value
            // is not kept.
            bool badip = !IPAddress.TryParse(this.textBox_remoteip.Text.Trim(), out ip);
            bool badlocal = !int.TryParse(this.textBox_localport.Text.Trim(), out port);
            bool badremote = !int.TryParse(this.textBox_remoteport.Text.Trim(), out port);
            // An empty message clears the error icon, so a box fixed since the last attempt loses
            // its mark.
            this.errorProvider1.SetError(this.textBox_remoteip, badip ? "请输入IP地址" : "");
            this.errorProvider1.SetError(this.textBox_localport, badlocal ? "请输入端口号" : "");
            this.errorProvider1.SetError(this.textBox_remoteport, badremote ? "请输入端口号" : "");
            // Nothing is written unless all three fields pass, and the dialog stays open.
            if (badip || badlocal || badremote)
                return;
            // Passing append false truncates the file, so the old line is replaced rather than
            // added to.
            StreamWriter sw = new StreamWriter(this.mypub.wifipath, false);
            sw.WriteLine(this.textBox_remoteip.Text.Trim() + "," + this.textBox_localport.Text.Trim() + "," + this.textBox_remoteport.Text.Trim());
            sw.Close();
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new ErrorProvider(this.components);
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.textBox_remoteip = new TextBox();
            this.textBox_localport = new TextBox();
            this.textBox_remoteport = new TextBox();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Text = "远程IP：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(24, 46);
            this.label2.Name = "label2";
            this.label2.Text = "本地端口：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 74);
            this.label3.Name = "label3";
            this.label3.Text = "远程端口：";
            this.textBox_remoteip.Location = new Point(96, 15);
            this.textBox_remoteip.Name = "textBox_remoteip";
            this.textBox_remoteip.Size = new Size(144, 21);
            this.textBox_remoteip.TabIndex = 0;
            this.textBox_localport.Location = new Point(96, 43);
            this.textBox_localport.Name = "textBox_localport";
            this.textBox_localport.Size = new Size(144, 21);
            this.textBox_localport.TabIndex = 1;
            this.textBox_remoteport.Location = new Point(96, 71);
            this.textBox_remoteport.Name = "textBox_remoteport";
            this.textBox_remoteport.Size = new Size(144, 21);
            this.textBox_remoteport.TabIndex = 2;
            this.button_ok.Location = new Point(42, 110);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.TabIndex = 3;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new EventHandler(this.button_ok_Click);
            this.button_cancel.DialogResult = DialogResult.Cancel;
            this.button_cancel.Location = new Point(138, 110);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.TabIndex = 4;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.button_ok;
            base.CancelButton = this.button_cancel;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 148);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.Controls.Add(this.textBox_remoteport);
            base.Controls.Add(this.textBox_localport);
            base.Controls.Add(this.textBox_remoteip);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Setwifi";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "WIFI设置";
            base.Load += new EventHandler(this.Setwifi_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
