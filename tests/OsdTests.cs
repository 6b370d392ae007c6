using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace tests
{
    public class OsdTests
    {
        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        static FieldInfo Field(string name)
        {
            return typeof(OSD.OSD).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        // Builds 主菜单 = [Mirror (string), Brightness (range), Reset (button), submenu Video [DCI_RETURN], DCI_EXIT]
        // with the window's drop, move, delete and add handlers and clicks on the grid's row header, then 生成
        // with a font chosen, which writes the files and flashes them.
        [Fact]
        public void MenuIsBuiltWrittenAndFlashed()
        {
            using (Board b = new Board("52"))
            using (OSD.OSD osd = new OSD.OSD { mypub = b.Pub })
            {
                osd.Show();
                TreeView lib = (TreeView)Field("treeView_Lib").GetValue(osd), menu = (TreeView)Field("treeView_Menu").GetValue(osd);
                DataGridView grid = (DataGridView)Field("dataGridView_Prop").GetValue(osd);
                TreeNode root = menu.Nodes[0];
                Func<string, TreeNode> find = text => menu.Nodes.Cast<TreeNode>().Concat(lib.Nodes[0].Nodes.Cast<TreeNode>())
                    .SelectMany(m => m.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()))).First(n => n.Text == text);
                Action<string, TreeNode> drop = (text, on) =>
                {
                    Point p = menu.PointToScreen(new Point(on.Bounds.X + 2, on.Bounds.Y + 2));
                    Call(osd, "treeView_Menu_DragDrop", menu, new DragEventArgs(new DataObject(find(text)), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
                };
                Action header = () => Call(grid, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, grid.ColumnHeadersHeight + 5, 0));
                Action<string, string> click = (text, handler) => { menu.SelectedNode = find(text); Gui.Click(osd, handler); };

                foreach (string text in new[] { "BRIGHTNESS", "MIRROR", "RESET", "CONTRAST" }) drop(text, root);
                click("CONTRAST", "button_del_Click");
                click("BRIGHTNESS", "button_down_Click");
                grid.Rows[0].Cells[3].Value = "20";
                header();
                menu.SelectedNode = root;
                Gui.Click(osd, "button_add_Click");
                for (int i = 0; i < 4; i++) grid.Rows[0].Cells[i].Value = new[] { "4", "Video", "视频", "0" }[i];
                header();
                drop("DCI_EXIT", find("Video"));
                drop("DCI_RETURN", root);
                click("DCI_RETURN", "button_right_Click");
                click("DCI_EXIT", "button_left_Click");
                click("DCI_EXIT", "button_up_Click");
                Assert.Equal("MIRROR Brightness RESET Video DCI_EXIT", string.Join(" ", root.Nodes.Cast<TreeNode>().Select(n => n.Text)));

                // the second item of MIRROR enabled through SetItem, as picking it in the grid's option list opens it
                menu.SelectedNode = find("MIRROR");
                var t = new Timer { Interval = 100, Enabled = true };
                t.Tick += (s, e) => { var f = Application.OpenForms.OfType<OSD.SetItem>().FirstOrDefault(); if (f == null) return; t.Stop(); f.textBox_en.Text = "1"; Gui.Click(f, "button_ok_Click"); };
                Call(osd, "dgvComboBox_SelectedIndexChanged", new ComboBox { Items = { "Off", "Horizontal" }, SelectedIndex = 1 }, EventArgs.Empty);

                Field("word_font").SetValue(osd, new System.Drawing.Font(FontFamily.GenericSansSerif, 12));
                var ok = Gui.OK();
                Gui.Click(osd, "button_bin_Click");
                Assert.Equal(new[] { "{\"Main Menu\", \"主菜单\"},", "{\"Mirror\", \"镜像\"},", "{\"Off\", \"关\"}," }, File.ReadLines("OSD/stringIndex.txt").Take(3));
                Assert.Equal(File.ReadAllText("OSD/OSD_STREAM.txt").Length * 36, new FileInfo("OSD/Font.dat").Length);

                // 8 header words, then 57 words per command; option: 6 fields, 10 items of 4, 10 name indices, code
                byte[] bin = File.ReadAllBytes("OSD/osdBinary.bin");
                uint[] w = Enumerable.Range(0, bin.Length / 4).Select(i => (uint)(bin[4 * i] << 24 | bin[4 * i + 1] << 16 | bin[4 * i + 2] << 8 | bin[4 * i + 3])).ToArray();
                Func<int, int, uint[]> at = (i, n) => w.Skip(i).Take(n).ToArray();
                Assert.Equal((8 + 5 * 57 + 8 + 57) * 4, bin.Length);
                Assert.Equal(new uint[] { 0xa5f74648, 0x270f, 0, 0x270f, 0, 5, 0, 2 }, at(0, 8));
                Assert.Equal(new uint[] { 3, 1, 1, 0, 3, 0, 0, 0, 0, 0, 1, 1, 0, 0, 2, 0, 0, 0, 0 }, at(8, 19));
                Assert.Equal(new uint[] { 2, 3, 4, 0, 0, 0, 0, 0, 0, 0, 0x1a03 }, at(8 + 46, 11));
                Assert.Equal(new uint[] { 2, 1, 5, 20, 0, 100, 0, 1, 0x1a01, 0 }, at(65, 10));
                Assert.Equal(new uint[] { 1, 1, 6, 0x1c02, 0 }, at(122, 5));
                Assert.Equal(new uint[] { 4, 1, 7, 1003, 0 }, at(179, 5));
                Assert.Equal(new uint[] { 4, 1, 9, 0, 0 }, at(236, 5));
                Assert.Equal(new uint[] { 0xa5f74648, 1003, 1, 0x270f, 0, 1, 7, 2, 4, 1, 8, 0x270f, 0 }, at(293, 13));

                // each file at its place, and its length padded to 4 KB, in decimal digits, in its slot
                foreach (var f in new[] { Tuple.Create("osdBinary.bin", 0x83000, 0x1050), Tuple.Create("Font.bin", 0xa3000, 0x1060), Tuple.Create("OSD_LANGUAGE.bin", 0xb3000, 0x1070) })
                {
                    byte[] data = File.ReadAllBytes("OSD/" + f.Item1);
                    Assert.Equal(data, b.Read("flash", f.Item2, data.Length));
                    string length = ((data.Length + 4095) / 4096 * 4096).ToString("D8");
                    Assert.Equal(Enumerable.Range(0, 4).Select(i => Convert.ToByte(length.Substring(2 * i, 2), 16)), b.Read("flash", f.Item3, 4));
                }
                osd.Close();
            }
        }
            // Submenus added on the grid: A and B under 主菜单, A1 under A and B1 under B, each of the last two
        // the first child at level 2, so their ids must still differ; a cleared name is refused; add with an
        // option selected makes a submenu under it.
        [Fact]
        public void MenusAddedOnTheGridGetTheirOwnIds()
        {
            using (OSD.OSD osd = new OSD.OSD())
            {
                osd.Show();
                TreeView lib = (TreeView)Field("treeView_Lib").GetValue(osd), menu = (TreeView)Field("treeView_Menu").GetValue(osd);
                DataGridView grid = (DataGridView)Field("dataGridView_Prop").GetValue(osd);
                Action header = () => Call(grid, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, grid.ColumnHeadersHeight + 5, 0));
                Func<TreeNode, string, TreeNode> add = (parent, name) =>
                {
                    menu.SelectedNode = parent;
                    Gui.Click(osd, "button_add_Click");
                    for (int i = 0; i < 4; i++) grid.Rows[0].Cells[i].Value = new[] { "4", name, name + "x", "0" }[i];
                    header();
                    return parent.LastNode;
                };
                TreeNode root = menu.Nodes[0], a = add(root, "A"), b = add(root, "B");
                add(a, "A1");
                add(b, "B1");

                Call(osd, "treeViewToNodeList");
                Call(osd, "make_OSD_StringIndex");
                Call(osd, "make_OSD_Binary");
                byte[] bin = File.ReadAllBytes("OSD/osdBinary.bin");
                uint[] w = Enumerable.Range(0, bin.Length / 4).Select(i => (uint)(bin[4 * i] << 24 | bin[4 * i + 1] << 16 | bin[4 * i + 2] << 8 | bin[4 * i + 3])).ToArray();
                // menus in tree order, 8 header words (id at 1, parent at 3) and 57 words per command (a submenu
                // command's target id at 3): 主菜单 [A, B], A [A1], A1, B [B1], B1
                Assert.Equal(new uint[] { 0x270f, 1000, 2000, 1001, 2001 }, new[] { 0, 122, 187, 195, 260 }.Select(i => w[i + 1]));
                Assert.Equal(new uint[] { 1000, 1001, 2000, 2001 }, new[] { 8, 65, 130, 203 }.Select(i => w[i + 3]));
                Assert.Equal(new uint[] { 1000, 1001 }, new[] { 187, 260 }.Select(i => w[i + 3]));

                menu.SelectedNode = a;
                grid.Rows[0].Cells[1].Value = "";
                var ok = Gui.OK();
                header();
                Assert.Equal("A", a.Text);

                TreeNode mirror = (TreeNode)lib.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "MIRROR").Clone();
                root.Nodes.Add(mirror);
                Assert.Equal("Menu", add(mirror, "M").Tag.GetType().Name);
                osd.Close();
            }
        }

        // The board refuses the first ten imports, so the first length word cannot be written: the job ends
        // there, after its error, and neither writes the rest nor reports the menu written.
        [Fact]
        public void FailedWriteEndsTheFlashJob()
        {
            using (Board b = new Board("52", "BOARD_REFUSE_IMPORTS=10"))
            using (OSD.OSD osd = new OSD.OSD { mypub = b.Pub })
            {
                osd.Show();
                Field("word_font").SetValue(osd, new System.Drawing.Font(FontFamily.GenericSansSerif, 12));
                System.Diagnostics.Process ok = null;
                var t = new Timer { Interval = 300, Enabled = true };
                t.Tick += (s, e) => { if (ok == null || ok.HasExited) ok = Gui.OK(); };
                Gui.Click(osd, "button_bin_Click");
                t.Stop();
                if (!ok.HasExited) ok.Kill();
                Assert.NotEqual("完成", Gui.Get<ToolStripStatusLabel>(osd, "toolStripStatusLabel_prog").Text);
                Assert.Equal(Enumerable.Repeat((byte)0xff, 16), b.Read("flash", 0x1060, 16));
                osd.Close();
            }
        }
    }
}
