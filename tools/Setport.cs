/*
 * Lets the user edit the serial settings, kept as one comma-separated line in the file, with one
 * control per field. fields() fixes the order for both reading and writing, so Load and OK always
 * agree. Load fills the port and GRMON lists from the system's current port names and the baud
 * list from pub.baud, then copies the first line's fields into the controls; extra fields are
 * ignored. OK checks every field and marks the bad ones, and only then rewrites the file and
 * closes with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace tools
{
    /// <summary>
    /// 串口设置 window: the seven port.dat fields that set_port reads (port, baud, parity, data bits,
    /// stop bits, timeout in ms, grmon UART), prefilled from port.dat and written back on OK.
    /// Normal reconnects and detects the chip after OK.
    /// </summary>
    public class Setport : Form
    {
        public pubfunc.pub mypub = new pubfunc.pub();
        private System.ComponentModel.IContainer components = null;
        private ErrorProvider errorProvider1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private ComboBox comboBox_port;
        private ComboBox comboBox_baud;
        private ComboBox comboBox_parity;
        private ComboBox comboBox_databits;
        private ComboBox comboBox_stopbits;
        private TextBox textBox_timeout;
        private ComboBox comboBox_grmon;
        private Button button_ok;
        private Button button_cancel;

        public Setport()
        {
            this.InitializeComponent();
        }

        /// <summary>The controls in port.dat's field order.</summary>
        private Control[] fields()
        {
            return new Control[] { this.comboBox_port, this.comboBox_baud, this.comboBox_parity, this.comboBox_databits, this.comboBox_stopbits, this.textBox_timeout, this.comboBox_grmon };
        }

        private void Setport_Load(object sender, EventArgs e)
        {
            this.comboBox_port.Items.AddRange(SerialPort.GetPortNames());
            this.comboBox_grmon.Items.AddRange(SerialPort.GetPortNames());
            foreach (int bd in this.mypub.baud)
            {
                this.comboBox_baud.Items.Add(bd.ToString());
            }
            if (File.Exists(this.mypub.portpath))
            {
                string[] variables = File.ReadAllLines(this.mypub.portpath)[0].Split(new char[] { ',' });
                Control[] controls = this.fields();
                for (int i = 0; i < controls.Length && i < variables.Length; i++)
                {
                    // The combo boxes are editable, so a saved value shows even if it is not in
                    // the list, such as a port that is no longer present.
                    controls[i].Text = variables[i];
                }
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // set_port splits the line at commas and converts baud, data bits and timeout to
            // numbers, so an empty field, a comma or a non-number there would leave it unusable.
            Control[] controls = this.fields();
            string[] variables = new string[controls.Length];
            bool ok = true;
            for (int i = 0; i < controls.Length; i++)
            {
                int n;
                variables[i] = controls[i].Text.Trim();
                // Only indexes 1, 3 and 5 must be integers: 115200 passes at baud, while 1.5
                // passes at stop bits (index 4) only because that field is not parsed here.
                bool bad = variables[i] == "" || variables[i].Contains(",") || ((i == 1 || i == 3 || i == 5) && !int.TryParse(variables[i], out n));
                this.errorProvider1.SetError(controls[i], bad ? "请输入正确的值" : "");
                // Errors accumulate rather than stopping at the first, so every bad field gets its
                // mark in one pass.
                ok &= !bad;
            }
            if (!ok)
                return;
            StreamWriter sw = new StreamWriter(this.mypub.portpath, false);
            // A valid result looks like COM3,115200,NONE,8,1,1000,COM4.
            sw.WriteLine(string.Join(",", variables));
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
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.comboBox_port = new ComboBox();
            this.comboBox_baud = new ComboBox();
            this.comboBox_parity = new ComboBox();
            this.comboBox_databits = new ComboBox();
            this.comboBox_stopbits = new ComboBox();
            this.textBox_timeout = new TextBox();
            this.comboBox_grmon = new ComboBox();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Text = "串口：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(24, 46);
            this.label2.Name = "label2";
            this.label2.Text = "波特率：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 74);
            this.label3.Name = "label3";
            this.label3.Text = "校验位：";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(24, 102);
            this.label4.Name = "label4";
            this.label4.Text = "数据位：";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(24, 130);
            this.label5.Name = "label5";
            this.label5.Text = "停止位：";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(24, 158);
            this.label6.Name = "label6";
            this.label6.Text = "超时(ms)：";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(24, 186);
            this.label7.Name = "label7";
            this.label7.Text = "GRMON串口：";
            this.comboBox_port.Location = new Point(96, 15);
            this.comboBox_port.Name = "comboBox_port";
            this.comboBox_port.Size = new Size(144, 20);
            this.comboBox_port.TabIndex = 0;
            this.comboBox_baud.Location = new Point(96, 43);
            this.comboBox_baud.Name = "comboBox_baud";
            this.comboBox_baud.Size = new Size(144, 20);
            this.comboBox_baud.TabIndex = 1;
            this.comboBox_parity.Items.AddRange(new object[] { "NONE", "ODD", "EVEN", "MARK", "SPACE" });
            this.comboBox_parity.Location = new Point(96, 71);
            this.comboBox_parity.Name = "comboBox_parity";
            this.comboBox_parity.Size = new Size(144, 20);
            this.comboBox_parity.TabIndex = 2;
            this.comboBox_databits.Items.AddRange(new object[] { "5", "6", "7", "8" });
            this.comboBox_databits.Location = new Point(96, 99);
            this.comboBox_databits.Name = "comboBox_databits";
            this.comboBox_databits.Size = new Size(144, 20);
            this.comboBox_databits.TabIndex = 3;
            this.comboBox_stopbits.Items.AddRange(new object[] { "1", "1.5", "2" });
            this.comboBox_stopbits.Location = new Point(96, 127);
            this.comboBox_stopbits.Name = "comboBox_stopbits";
            this.comboBox_stopbits.Size = new Size(144, 20);
            this.comboBox_stopbits.TabIndex = 4;
            this.textBox_timeout.Location = new Point(96, 155);
            this.textBox_timeout.Name = "textBox_timeout";
            this.textBox_timeout.Size = new Size(144, 21);
            this.textBox_timeout.TabIndex = 5;
            this.comboBox_grmon.Location = new Point(96, 183);
            this.comboBox_grmon.Name = "comboBox_grmon";
            this.comboBox_grmon.Size = new Size(144, 20);
            this.comboBox_grmon.TabIndex = 6;
            this.button_ok.Location = new Point(42, 222);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.TabIndex = 7;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new EventHandler(this.button_ok_Click);
            this.button_cancel.DialogResult = DialogResult.Cancel;
            this.button_cancel.Location = new Point(138, 222);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.TabIndex = 8;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.button_ok;
            base.CancelButton = this.button_cancel;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 260);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.Controls.Add(this.comboBox_grmon);
            base.Controls.Add(this.textBox_timeout);
            base.Controls.Add(this.comboBox_stopbits);
            base.Controls.Add(this.comboBox_databits);
            base.Controls.Add(this.comboBox_parity);
            base.Controls.Add(this.comboBox_baud);
            base.Controls.Add(this.comboBox_port);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Setport";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "串口设置";
            base.Load += new EventHandler(this.Setport_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
