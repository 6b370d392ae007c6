/*
 * Collects a target, a hex address, a hex buffer address and a size, then hands one transfer to
 * pub on a new thread so the window stays responsive. The combo index picks the call: 0 is Flash,
 * 1 is 内存 and 2 is SD卡. The read flag then picks the read or write variant. Load prefills the
 * buffer address from pub's isp when one exists, and the static opened flag tracks whether the
 * window is showing.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CoolView
{
    /// <summary>
    /// 数据读写 window: reads flash, memory or the SD card into a file, or writes a file there,
    /// through pub's transfers that ask for the file themselves. As on the command line, the size
    /// is in KB and moves in 4096-byte blocks; addresses are hex without a prefix.
    /// </summary>
    public class Data : Form
    {
        /// <summary>
        /// Shared by every instance: true from Load until FormClosing.
        /// </summary>
        public static bool opened;
        public pubfunc.pub mypub = new pubfunc.pub();
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBox comboBox_target;
        private TextBox textBox_addr;
        private TextBox textBox_buf;
        private TextBox textBox_size;
        private Button button_read;
        private Button button_write;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel_prog;
        private ToolStripProgressBar toolStripProgressBar1;

        public Data()
        {
            this.InitializeComponent();
        }

        private void Data_Load(object sender, EventArgs e)
        {
            opened = true;
            if (this.mypub.isp != null)
            {
                this.textBox_buf.Text = this.mypub.isp.flashBufferAddress;
            }
        }

        private void Data_FormClosing(object sender, FormClosingEventArgs e)
        {
            opened = false;
        }

        private void button_read_Click(object sender, EventArgs e)
        {
            this.start(true);
        }

        private void button_write_Click(object sender, EventArgs e)
        {
            this.start(false);
        }

        private void start(bool read)
        {
            // Accepts one to eight hex digits and nothing else, so a prefixed value such as 0x100
            // or a blank box is rejected.
            Regex hex = new Regex("^[0-9a-fA-F]{1,8}$");
            string addr = this.textBox_addr.Text.Trim();
            string buf = this.textBox_buf.Text.Trim();
            int size = 0;
            int target = this.comboBox_target.SelectedIndex;
            // Memory moves without the buffer; only reads use the size.
            if (!hex.IsMatch(addr) || (target != 1 && !hex.IsMatch(buf)) || (read && !(int.TryParse(this.textBox_size.Text.Trim(), out size) && size > 0)))
            {
                this.toolStripStatusLabel_prog.Text = "请填写十六进制地址和大小(KB)";
                return;
            }
            // Converts KB to bytes: the default 4 becomes 4096, exactly one 4096-byte block.
            size *= 1024;
            // Both receive buffers are emptied before the transfer starts, so it begins with no
            // bytes left over from an earlier exchange.
            this.mypub.uartBuffer.Clear();
            this.mypub.uartReceivedData.Clear();
            ToolStripStatusLabel lab = this.toolStripStatusLabel_prog;
            ToolStripProgressBar bar = this.toolStripProgressBar1;
            // The lambda captures locals that were read on the UI thread, so the worker never
            // reads the text boxes; the label, bar and form go along for progress reporting.
            System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(() =>
            {
                if (target == 0 && read) this.mypub.read_flash(size, 4096, addr, buf, lab, bar, this);
                else if (target == 0) this.mypub.write_flash(4096, addr, buf, lab, bar, this);
                else if (target == 1 && read) this.mypub.read_memory(size, 4096, addr, lab, bar, this);
                else if (target == 1) this.mypub.write_memory(4096, addr, lab, bar, this);
                else if (read) this.mypub.read_sdcard(size, 4096, addr, buf, lab, bar, this);
                else this.mypub.write_sdcard(4096, addr, buf, lab, bar, this);
            });
            System.Threading.Thread thread = new System.Threading.Thread(pstart);
            // A background thread does not keep the process alive once the main form closes.
            thread.IsBackground = true;
            // STA lets the transfer open file dialogs from this thread, which Windows Forms
            // requires.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.comboBox_target = new ComboBox();
            this.textBox_addr = new TextBox();
            this.textBox_buf = new TextBox();
            this.textBox_size = new TextBox();
            this.button_read = new Button();
            this.button_write = new Button();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel_prog = new ToolStripStatusLabel();
            this.toolStripProgressBar1 = new ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Text = "读写对象：";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(24, 46);
            this.label2.Name = "label2";
            this.label2.Text = "地址：";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 74);
            this.label3.Name = "label3";
            this.label3.Text = "缓存地址：";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(24, 102);
            this.label4.Name = "label4";
            this.label4.Text = "大小(KB)：";
            this.comboBox_target.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_target.Items.AddRange(new object[] { "Flash", "内存", "SD卡" });
            this.comboBox_target.SelectedIndex = 0;
            this.comboBox_target.Location = new Point(96, 15);
            this.comboBox_target.Name = "comboBox_target";
            this.comboBox_target.Size = new Size(144, 20);
            this.comboBox_target.TabIndex = 0;
            this.textBox_addr.Location = new Point(96, 43);
            this.textBox_addr.Name = "textBox_addr";
            this.textBox_addr.Size = new Size(144, 21);
            this.textBox_addr.TabIndex = 1;
            this.textBox_addr.Text = "00000000";
            this.textBox_buf.Location = new Point(96, 71);
            this.textBox_buf.Name = "textBox_buf";
            this.textBox_buf.Size = new Size(144, 21);
            this.textBox_buf.TabIndex = 2;
            this.textBox_size.Location = new Point(96, 99);
            this.textBox_size.Name = "textBox_size";
            this.textBox_size.Size = new Size(144, 21);
            this.textBox_size.TabIndex = 3;
            this.textBox_size.Text = "4";
            this.button_read.Location = new Point(42, 134);
            this.button_read.Name = "button_read";
            this.button_read.Size = new Size(75, 23);
            this.button_read.TabIndex = 4;
            this.button_read.Text = "读取";
            this.button_read.UseVisualStyleBackColor = true;
            this.button_read.Click += new EventHandler(this.button_read_Click);
            this.button_write.Location = new Point(138, 134);
            this.button_write.Name = "button_write";
            this.button_write.Size = new Size(75, 23);
            this.button_write.TabIndex = 5;
            this.button_write.Text = "写入";
            this.button_write.UseVisualStyleBackColor = true;
            this.button_write.Click += new EventHandler(this.button_write_Click);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel_prog, this.toolStripProgressBar1 });
            this.statusStrip1.Location = new Point(0, 172);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(274, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            this.toolStripStatusLabel_prog.Name = "toolStripStatusLabel_prog";
            this.toolStripStatusLabel_prog.Size = new Size(0, 17);
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new Size(100, 16);
            this.toolStripProgressBar1.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 194);
            base.Controls.Add(this.statusStrip1);
            base.Controls.Add(this.button_write);
            base.Controls.Add(this.button_read);
            base.Controls.Add(this.textBox_size);
            base.Controls.Add(this.textBox_buf);
            base.Controls.Add(this.textBox_addr);
            base.Controls.Add(this.comboBox_target);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "Data";
            this.Text = "数据读写";
            base.Load += new EventHandler(this.Data_Load);
            base.FormClosing += new FormClosingEventHandler(this.Data_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
