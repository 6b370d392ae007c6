/*
 * This form checks register values read from a chip against values listed in a file. "Open file"
 * reads comma-separated lines, reads each address through op_port, and fills two boxes line for
 * line: the read value on one side and the file's value on the other. "Read data" walks the
 * modules named in regmodules inside the chip XML at filepath, which Compare_Load sets, and lists
 * each register that answers. "Compare" searches the register box for each line of the file box.
 */
namespace CoolView
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    public class Compare : Form
    {
        public pubfunc.pub mypub = new pubfunc.pub();
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        /// <summary>
        /// Set to true when the form loads.
        /// </summary>
        public static bool opened;
        private System.ComponentModel.IContainer components = null;
        private string filepath = "";
        private Label label1;
        private Label label2;
        public XmlDocument doc = new XmlDocument();
        public List<string> regmodules = new List<string>();
        private RichTextBox richTextBox_file;
        private RichTextBox richTextBox_reg;

        public Compare()
        {
            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog {
                Filter = "Data 文件(*.dat)|*.dat|TEXT 文件(*.txt)|*.txt|CSV 文件(*.csv)|*.csv|所有文件(*.*)|*.*",
                RestoreDirectory = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                StreamReader reader = new StreamReader(path);
                try
                {
                    while (!reader.EndOfStream)
                    {
                        string[] fields = reader.ReadLine().Split(',');
                        // The command is "11" plus the address without its first two characters,
                        // so "0x40001000" becomes "1140001000". A reply ending in "ee" counts as
                        // success, and characters 4 to 11 hold the 8-digit value.
                        string reply = this.mypub.op_port("11" + fields[2].Trim().Substring(2), 7);
                        if (reply.Substring(reply.Length - 2, 2) == "ee")
                        {
                            // Both boxes get a row only on success, so their rows stay aligned.
                            // The register row repeats the first three fields and swaps the fourth
                            // for the read value, so it matches the file row when the values
                            // agree.
                            this.richTextBox_reg.Text += fields[0].Trim() + "," + fields[1].Trim() + "," + fields[2].Trim() + ",0x" + reply.Substring(4, 8) + "\n";
                            // A line with fewer than four fields throws here, and the catch ends
                            // reading. Rows added before that point remain.
                            this.richTextBox_file.Text += fields[0].Trim() + "," + fields[1].Trim() + "," + fields[2].Trim() + "," + fields[3].Trim() + "\n";
                        }
                    }
                    base.Invoke(new EventHandler(delegate (object b, EventArgs c) {
                        MessageBox.Show("完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            List<string> mylist = this.getAllRegData();
            for (int i = 0; i < mylist.Count; i++)
            {
                this.richTextBox_reg.Text += mylist[i] + "\n";
            }
        }

        private List<string> getAllRegData()
        {
            List<string> list = new List<string>();
            try
            {
                this.doc.Load(this.filepath);
                foreach (string module in this.regmodules)
                {
                    // If no module has that Name, SelectSingleNode gives null and the exception
                    // goes to the catch below.
                    XmlNodeList childNodes = this.doc.SelectSingleNode("/chip/module[@Name='" + module + "']").ChildNodes;
                    string moduleBase = this.doc.SelectSingleNode("/chip/module[@Name='" + module + "']").Attributes["Address"].Value;
                    foreach (XmlNode node in childNodes)
                    {
                        string offset = node.Attributes["Address"].Value;
                        // Offsets containing '-' are skipped, so only single addresses are read.
                        if (!offset.Contains('-'))
                        {
                            // The module base and the offset are added and the sum is written in
                            // lowercase hex with no prefix. If strToHex gives 0x4000 and 0x10, the
                            // address is "4010".
                            string address = Convert.ToString(this.mypub.strToHex(moduleBase) + this.mypub.strToHex(offset), 16);
                            string reply = this.mypub.op_port("11" + address, 7);
                            if (reply.Substring(reply.Length - 2, 2) == "ee")
                            {
                                list.Add(module + ",\t\t" + node.Attributes["Name"].Value + ",\t\t0x" + address + ",\t\t0x" + reply.Substring(4, 8));
                            }
                        }
                    }
                }
                return list;
            }
            catch (Exception exception)
            {
                // Any failure, XML or port, ends up here and returns the rows gathered so far. The
                // uart read timeout is added to the message.
                MessageBox.Show(exception.Message + " : " + this.mypub.uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return list;
            }
        }

        private void Compare_Load(object sender, EventArgs e)
        {
            opened = true;
            if (this.mypub.isp != null)
            {
                this.filepath = this.mypub.isp.xmlPath + "base.xml";
            }
            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // The box ends in a newline, and Mono's Find throws on the empty last line it gives.
            foreach (string line in this.richTextBox_file.Lines.Where(l => l != ""))
            {
                // Each file line gets its own message showing where it starts in the register box,
                // or -1 if it is not found.
                MessageBox.Show(this.richTextBox_reg.Find(line).ToString());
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
            this.label1 = new Label();
            this.richTextBox_reg = new RichTextBox();
            this.button2 = new Button();
            this.button3 = new Button();
            this.label2 = new Label();
            this.button1 = new Button();
            this.richTextBox_file = new RichTextBox();
            this.button4 = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(58, 37);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "寄存器中的数据";
            this.richTextBox_reg.Location = new Point(43, 82);
            this.richTextBox_reg.Name = "richTextBox_reg";
            this.richTextBox_reg.Size = new Size(391, 315);
            this.richTextBox_reg.TabIndex = 2;
            this.richTextBox_reg.Text = "";
            this.button2.Location = new Point(243, 499);
            this.button2.Name = "button2";
            this.button2.Size = new Size(68, 23);
            this.button2.TabIndex = 5;
            this.button2.Text = "退出";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button3.Location = new Point(99, 423);
            this.button3.Name = "button3";
            this.button3.Size = new Size(77, 21);
            this.button3.TabIndex = 6;
            this.button3.Text = "读取数据";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(544, 37);
            this.label2.Name = "label2";
            this.label2.Size = new Size(77, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "文件中的数据";
            this.button1.Location = new Point(550, 420);
            this.button1.Name = "button1";
            this.button1.Size = new Size(71, 26);
            this.button1.TabIndex = 4;
            this.button1.Text = "打开文件";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.richTextBox_file.Location = new Point(537, 82);
            this.richTextBox_file.Name = "richTextBox_file";
            this.richTextBox_file.Size = new Size(404, 314);
            this.richTextBox_file.TabIndex = 3;
            this.richTextBox_file.Text = "";
            this.button4.Location = new Point(470, 499);
            this.button4.Name = "button4";
            this.button4.Size = new Size(93, 38);
            this.button4.TabIndex = 0;
            this.button4.Text = "比较";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(953, 587);
            base.Controls.Add(this.button4);
            base.Controls.Add(this.button3);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.richTextBox_file);
            base.Controls.Add(this.richTextBox_reg);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "Compare";
            this.Text = "Compare";
            base.Load += new EventHandler(this.Compare_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
