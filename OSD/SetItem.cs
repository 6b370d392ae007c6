using System;
using System.Windows.Forms;

namespace OSD
{
    /// <summary>
    /// Edits one ItemCtrl. The caller sets the four fields before ShowDialog and reads the text
    /// boxes after OK.
    /// </summary>
    public partial class SetItem : Form
    {
        public string val;
        public string enable;
        public string item_idx;
        public string item_en;

        public SetItem()
        {
            InitializeComponent();
        }

        private void SetItem_Load(object sender, EventArgs e)
        {
            textBox_val.Text = val;
            textBox_en.Text = enable;
            textBox_item_idx.Text = item_idx;
            textBox_item_en.Text = item_en;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            val = textBox_val.Text;
            enable = textBox_en.Text;
            item_idx = textBox_item_idx.Text;
            item_en = textBox_item_en.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
