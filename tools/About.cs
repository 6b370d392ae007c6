/*
 * Shows the program's name, assembly version and assembly description in a fixed dialog; the last
 * two are filled in on Load.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace tools
{
    /// <summary>
    /// 版本信息 window: the program's name, version and description, read as Normal reads them
    /// for its title.
    /// </summary>
    public class About : Form
    {
        private Label label_name;
        private Label label_version;
        private Label label_description;
        private Button button_ok;

        public About()
        {
            this.InitializeComponent();
        }

        private void About_Load(object sender, EventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            this.label_version.Text = "版本：" + assembly.GetName().Version.ToString();
            // Takes the first AssemblyDescriptionAttribute; an assembly without one makes this
            // index throw.
            this.label_description.Text = ((AssemblyDescriptionAttribute)assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
        }

        private void InitializeComponent()
        {
            this.label_name = new Label();
            this.label_version = new Label();
            this.label_description = new Label();
            this.button_ok = new Button();
            base.SuspendLayout();
            this.label_name.AutoSize = true;
            this.label_name.Location = new Point(24, 18);
            this.label_name.Name = "label_name";
            this.label_name.Text = "CoolView_Core";
            this.label_version.AutoSize = true;
            this.label_version.Location = new Point(24, 46);
            this.label_version.Name = "label_version";
            this.label_description.AutoSize = true;
            this.label_description.Location = new Point(24, 74);
            this.label_description.Name = "label_description";
            this.button_ok.DialogResult = DialogResult.OK;
            this.button_ok.Location = new Point(90, 110);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.TabIndex = 0;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            base.AcceptButton = this.button_ok;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(274, 148);
            base.Controls.Add(this.button_ok);
            base.Controls.Add(this.label_description);
            base.Controls.Add(this.label_version);
            base.Controls.Add(this.label_name);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "About";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "版本信息";
            base.Load += new EventHandler(this.About_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
