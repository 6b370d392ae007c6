/*
 * Fills a checkbox list with the Name attribute of each /chip/module node in base.xml. It then
 * hands the checked names and this form's pub object to a new Compare window. A static opened flag
 * tracks whether a Tool form is shown: Load sets it and FormClosing clears it. isOffline must be
 * set before the form loads, because Load reads it once to choose the title and the button state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace tools
{
    /// <summary>
    /// 高级模式 / 离线模式 window. It lists the modules of the chip's base.xml and opens the register
    /// comparison (CoolView.Compare) for the checked ones. Compare reads the chip, so offline it
    /// stays closed.
    /// </summary>
    public class Tool : Form
    {
        public static bool opened;
        public bool isOffline;
        public Normal father;
        public pubfunc.pub mypub = new pubfunc.pub();
        private Label label1;
        private CheckedListBox checkedListBox_modules;
        private Button button_compare;

        public Tool()
        {
            this.InitializeComponent();
        }

        private void Tool_Load(object sender, EventArgs e)
        {
            opened = true;
            this.Text = this.isOffline ? "离线模式" : "高级模式";
            this.button_compare.Enabled = !this.isOffline;
            // Only chips whose folder ships a base.xml (chip "52": VALTEVIO) have modules to list.
            if (this.mypub.isp != null && File.Exists(this.mypub.isp.xmlPath + "base.xml"))
            {
                // With a null isp or no base.xml the list stays empty, and Compare then gets no
                // modules.
                XmlDocument doc = new XmlDocument();
                doc.Load(this.mypub.isp.xmlPath + "base.xml");
                foreach (XmlNode node in doc.SelectNodes("/chip/module"))
                {
                    this.checkedListBox_modules.Items.Add(node.Attributes["Name"].Value);
                }
            }
        }

        private void button_compare_Click(object sender, EventArgs e)
        {
            CoolView.Compare compare = new CoolView.Compare();
            // Compare gets this same pub instance, so it sees the same isp and xmlPath.
            compare.mypub = this.mypub;
            foreach (object module in this.checkedListBox_modules.CheckedItems)
            {
                // Names are added in list order, not in the order they were checked.
                compare.regmodules.Add(module.ToString());
            }
            compare.Show();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.checkedListBox_modules = new CheckedListBox();
            this.button_compare = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 18);
            this.label1.Name = "label1";
            this.label1.Text = "寄存器模块：";
            this.checkedListBox_modules.CheckOnClick = true;
            this.checkedListBox_modules.Location = new Point(24, 36);
            this.checkedListBox_modules.Name = "checkedListBox_modules";
            this.checkedListBox_modules.Size = new Size(224, 132);
            this.checkedListBox_modules.TabIndex = 0;
            this.button_compare.Location = new Point(90, 180);
            this.button_compare.Name = "button_compare";
            this.button_compare.Size = new Size(93, 23);
            this.button_compare.TabIndex = 1;
            this.button_compare.Text = "寄存器比较";
            this.button_compare.UseVisualStyleBackColor = true;
            this.button_compare.Click += new EventHandler(this.button_compare_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 218);
            base.Controls.Add(this.button_compare);
            base.Controls.Add(this.checkedListBox_modules);
            base.Controls.Add(this.label1);
            base.Name = "Tool";
            this.Text = "高级模式";
            base.Load += new EventHandler(this.Tool_Load);
            base.FormClosing += (sender, e) => opened = false;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
