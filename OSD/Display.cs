/*
 * Empty Windows Forms window whose constructor only builds the controls laid out in its designer
 * part.
 */
using System;
using System.Windows.Forms;

namespace OSD
{
    public partial class Display : Form
    {
        public Display()
        {
            InitializeComponent();
        }
    }
}
