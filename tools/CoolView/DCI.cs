/*
 * Takes four parameters and a command as decimal integers and sends them through pub's dciControl.
 * The static opened flag is true from Load until the window starts closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoolView
{
    /// <summary>
    /// DCI控制 window: four parameters and a command, in decimal as the command line's dci_cmd
    /// takes them, sent with pub.dciControl.
    /// </summary>
    public class DCI : Form
    {
        public static bool opened;
        public pubfunc.pub mypub = new pubfunc.pub();
        private System.ComponentModel.IContainer components = null;
        private ErrorProvider errorProvider1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox textBox_p0;
        private TextBox textBox_p1;
        private TextBox textBox_p2;
        private TextBox textBox_p3;
        private TextBox textBox_cmd;
        private Button button_send;

        public DCI()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Parses all five boxes before returning, so every bad box gets its mark and every good
        /// one is cleared; nothing is sent unless all five parse. The command box starts empty, so
        /// a send without filling it in is refused.
        /// </summary>
        private void button_send_Click(object sender, EventArgs e)
        {
            TextBox[] boxes = new TextBox[] { this.textBox_p0, this.textBox_p1, this.textBox_p2, this.textBox_p3, this.textBox_cmd };
            int[] values = new int[boxes.Length];
            bool ok = true;
            for (int i = 0; i < boxes.Length; i++)
            {
                bool bad = !int.TryParse(boxes[i].Text.Trim(), out values[i]);
                this.errorProvider1.SetError(boxes[i], bad ? "请输入整数" : "");
                ok &= !bad;
            }
            if (!ok)
                return;
            try
            {
                this.mypub.dciControl(values[0], values[1], values[2], values[3], values[4]);
            }
            catch (Exception ex)
            {
                // A failed send is shown with the port's read timeout in milliseconds beside the
                // error message.
                MessageBox.Show(ex.Message + " : " + this.mypub.uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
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
            this.label4 = new Label();
            this.label5 = new Label();
            this.textBox_p0 = new TextBox();
            this.textBox_p1 = new TextBox();
            this.textBox_p2 = new TextBox();
            this.textBox_p3 = new TextBox();
            this.textBox_cmd = new TextBox();
            this.button_send = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Text = "参数0：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(24, 46);
            this.label2.Name = "label2";
            this.label2.Text = "参数1：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 74);
            this.label3.Name = "label3";
            this.label3.Text = "参数2：";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(24, 102);
            this.label4.Name = "label4";
            this.label4.Text = "参数3：";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(24, 130);
            this.label5.Name = "label5";
            this.label5.Text = "命令：";
            this.textBox_p0.Location = new Point(96, 15);
            this.textBox_p0.Name = "textBox_p0";
            this.textBox_p0.Size = new Size(144, 21);
            this.textBox_p0.TabIndex = 0;
            this.textBox_p0.Text = "0";
            this.textBox_p1.Location = new Point(96, 43);
            this.textBox_p1.Name = "textBox_p1";
            this.textBox_p1.Size = new Size(144, 21);
            this.textBox_p1.TabIndex = 1;
            this.textBox_p1.Text = "0";
            this.textBox_p2.Location = new Point(96, 71);
            this.textBox_p2.Name = "textBox_p2";
            this.textBox_p2.Size = new Size(144, 21);
            this.textBox_p2.TabIndex = 2;
            this.textBox_p2.Text = "0";
            this.textBox_p3.Location = new Point(96, 99);
            this.textBox_p3.Name = "textBox_p3";
            this.textBox_p3.Size = new Size(144, 21);
            this.textBox_p3.TabIndex = 3;
            this.textBox_p3.Text = "0";
            this.textBox_cmd.Location = new Point(96, 127);
            this.textBox_cmd.Name = "textBox_cmd";
            this.textBox_cmd.Size = new Size(144, 21);
            this.textBox_cmd.TabIndex = 4;
            this.button_send.Location = new Point(90, 166);
            this.button_send.Name = "button_send";
            this.button_send.Size = new Size(75, 23);
            this.button_send.TabIndex = 5;
            this.button_send.Text = "发送";
            this.button_send.UseVisualStyleBackColor = true;
            this.button_send.Click += new EventHandler(this.button_send_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 204);
            base.Controls.Add(this.button_send);
            base.Controls.Add(this.textBox_cmd);
            base.Controls.Add(this.textBox_p3);
            base.Controls.Add(this.textBox_p2);
            base.Controls.Add(this.textBox_p1);
            base.Controls.Add(this.textBox_p0);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "DCI";
            this.Text = "DCI控制";
            base.Load += (sender, e) => opened = true;
            base.FormClosing += (sender, e) => opened = false;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
