/*
 * Supplies a borderless 600 by 450 form base and thirteen empty subclasses, each passing its own
 * class name as Name and a Chinese caption as Text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FH51E
{
    /// <summary>
    /// Chip "51e" settings panels that Normal hosts in its panel (TopLevel false), each empty and
    /// carrying its node's name.
    /// </summary>
    public class Panel51E : Form
    {
        /// <summary>
        /// The name becomes the form's Name and the text becomes its caption; neither is checked.
        /// </summary>
        public Panel51E(string name, string text)
        {
            this.InitializeComponent(name, text);
        }

        /// <summary>
        /// Only the sizing, the border and the two strings are set; no controls are added, so every
        /// panel shows blank.
        /// </summary>
        private void InitializeComponent(string name, string text)
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(600, 450);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = name;
            this.Text = text;
            base.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Each subclass adds nothing but its fixed name and caption, so a new panel needs only one
    /// such line.
    /// </summary>
    public class AEC : Panel51E { public AEC() : base("AEC", "自动曝光控制常规") { } }
    public class AEC_adv : Panel51E { public AEC_adv() : base("AEC_adv", "自动曝光控制高级") { } }
    public class AWB : Panel51E { public AWB() : base("AWB", "自动白平衡控制常规") { } }
    public class AWB_adv : Panel51E { public AWB_adv() : base("AWB_adv", "自动白平衡控制高级") { } }
    public class CCM_L : Panel51E { public CCM_L() : base("CCM_L", "日光下色彩校正") { } }
    public class CCM_R : Panel51E { public CCM_R() : base("CCM_R", "钨丝灯下色彩校正") { } }
    public class IE : Panel51E { public IE() : base("IE", "图像增强") { } }
    public class NR : Panel51E { public NR() : base("NR", "数字降噪") { } }
    public class ADV : Panel51E { public ADV() : base("ADV", "高级功能常规") { } }
    public class SP : Panel51E { public SP() : base("SP", "图像锐化") { } }
    public class ADV_INM : Panel51E { public ADV_INM() : base("ADV_INM", "红外/夜晚模式") { } }
    public class ADV_SPA : Panel51E { public ADV_SPA() : base("ADV_SPA", "自动锐化调整") { } }
    public class CSA : Panel51E { public CSA() : base("CSA", "自动色彩抑制") { } }
}
