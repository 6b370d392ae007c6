/*
 * Windows Forms window with no code of its own beyond building its designer-made controls.
 */
using System;
using System.Windows.Forms;

namespace OSD
{
    public partial class Font : Form
    {
        public Font()
        {
            InitializeComponent();
        }
    }
}
