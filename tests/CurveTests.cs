/*
 * Runs the curve tools and the AWB advanced panel end to end against the board. Each test seeds
 * registers through the pub, opens a window from a menu or tree handler, and presses its buttons.
 * Mouse handlers are called by reflection instead of moving the real pointer. Results are checked
 * through the windows' private fields, read with Gui.Get, and through the code files the windows
 * write. Those files are then matched word by word against board memory. Message boxes and file
 * dialogs are answered by Gui helpers started before the click, and each test waits for its helper
 * to finish.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tools;
using Xunit;

namespace tests
{
    /// <summary>
    /// Gamma曲线调整, LTM曲线调整 and chip 52's 自动白平衡控制/高级, opened from the main window and
    /// driven through their own buttons and (private) mouse handlers against the board.
    /// </summary>
    public class CurveTests : MainWindow
    {

        // Calls a mouse handler of the window's panel; no messages are pumped meanwhile, so the
        // real pointer (wherever xdotool left it) cannot move a dragged point.
        static void Mouse(Form f, string what, int x, int y, MouseButtons b = MouseButtons.Left)
        {
            // The handler is looked up as panel1_Mouse plus what, so what must be Down, Move, Up
            // or Wheel; the delta 120, one notch up, matters only to Wheel.
            f.GetType().GetMethod("panel1_Mouse" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, new MouseEventArgs(b, 1, x, y, 120) });
        }

        /// <summary>
        /// Finds the button among the form's direct children by name; PerformClick runs its Click
        /// handlers before returning.
        /// </summary>
        static void Click(Form f, string button) { ((Button)f.Controls[button]).PerformClick(); }

        // Clicks a button that opens a file dialog, answering it with path.
        static void Click(Form f, string button, string path)
        {
            // The answerer must start before the click, because the modal dialog holds up
            // PerformClick until it is closed.
            var file = Gui.FileDialog(Path.GetFullPath(path));
            Click(f, button);
            Assert.True(Gui.Until(() => !file.IsAlive));
        }

        T Open<T>(string handler) where T : Form
        {
            Gui.Click(n, handler);
            // Single() fails if the handler opened no window of type T, or if one is already open.
            return Application.OpenForms.OfType<T>().Single();
        }

        void Reg(long address, long word)
        {
            // The address goes as eight lowercase hex digits without 0x and the word as
            // 0x-prefixed hex, e.g. 0x10001e14 and 0x180010 become "10001e14" and "0x180010".
            n.mypub.write_reg(address.ToString("x8"), "0x" + word.ToString("x"), "0x0", "0x0", "0xffffffff");
        }

        uint[] Words(long address, int count)
        {
            byte[] m = board.Read("memory", address, count * 4);
            // Each word is assembled big-endian from the bytes read back, e.g. bytes 00 18 00 10
            // give 0x00180010.
            return Enumerable.Range(0, count).Select(i => (uint)(m[4 * i] << 24 | m[4 * i + 1] << 16 | m[4 * i + 2] << 8 | m[4 * i + 3])).ToArray();
        }

        // A code file the window writes: lines of addresses (consecutive words from each base)
        // then the word; each address must hold that word on the board. Returns the words.
        uint[] CodeOnBoard(string file, params long[] bases)
        {
            // Fields split on tabs or commas and parse as hex, and blank lines are dropped; column
            // k must count up by 4 from bases[k], and the last column is the expected word.
            uint[][] lines = File.ReadAllLines(file).Select(l => l.Split(new[] { '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => Convert.ToUInt32(x, 16)).ToArray()).Where(f => f.Length > 0).ToArray();
            uint[] words = lines.Select(f => f.Last()).ToArray();
            for (int k = 0; k < bases.Length; k++)
            {
                Assert.Equal(lines.Select((f, i) => bases[k] + 4 * i), lines.Select(f => (long)f[k]));
                // The same word list must be found in memory at every base, not just listed in the
                // file.
                Assert.Equal(words, Words(bases[k], lines.Length));
            }
            return words;
        }

        static int[] Column(DataTable t, int column) { return t.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[column])).ToArray(); }

        /// <summary>
        /// Flattens points to X, Y, X, Y… so whole curves compare as one array.
        /// </summary>
        static double[] Coordinates(IEnumerable<Vector> points) { return points.SelectMany(v => new[] { v.X, v.Y }).ToArray(); }

        [Fact]
        public void GammaReadsBackSetsWordsAndRestoresSavedCurve()
        {
            // Y gamma word j holds 16j and 16j+8 (the values >> 2); C gamma word j holds 16j.
            for (int j = 0; j < 41; j++)
            {
                Reg(0x10001e10 + j * 4, 16 * j | (16 * j + 8) << 16);
                // Row 40 lies in word 20's low half, which holds 320: read as Y it shows 320 << 2
                // = 1280.
                Reg(0x10001eb4 + j * 4, 16 * j);
            }
            Gamma g = Open<Gamma>("gammaToolStripMenuItem_Click");
            DataTable tab = Gui.Get<DataTable>(g, "gammaTab");
            List<Vector> keys = Gui.Get<List<Vector>>(g, "key_point");
            ComboBox curve = (ComboBox)g.Controls["comboBox1"];
            curve.SelectedIndex = 1;
            Assert.Equal(320, Column(tab, 1)[40]);  // row 40 is X 2048
            curve.SelectedIndex = 0;
            Assert.Equal(1280, Column(tab, 1)[40]);

            // button4 resets to the straight line. Key points are panel pixels of 8 units each,
            // with y measured down from 512, so the drag ends at X 2048, value (512 − 128) × 8 =
            // 3072.
            Click(g, "button4");
            Mouse(g, "Down", 256, 100);
            Mouse(g, "Move", 256, 128);
            Mouse(g, "Up", 256, 128);
            Assert.Equal(3, keys.Count);
            Application.DoEvents();  // the repaint that samples the new curve
            File.Delete("VALTEVIO/gamma_code.dat");
            Click(g, "button1");
            // Every line gives two addresses, the register and one from 0x91280bec, and both must
            // hold the same 41 words.
            uint[] words = CodeOnBoard("VALTEVIO/gamma_code.dat", 0x10001e10, 0x91280bec);
            Assert.Equal(41, words.Length);
            // The dragged value 3072 is stored >> 2, as 768, in word 20's low half.
            Assert.Equal(3072u >> 2, words[20] & 0xffff);

            // Here button3 saves and button2 loads; a right-click on the dragged point removes it,
            // leaving 2 keys.
            int[] saved = Column(tab, 1);
            File.Delete("gamma_saved.dat");
            Click(g, "button3", "gamma_saved.dat");
            Mouse(g, "Down", 256, 128, MouseButtons.Right);
            Assert.Equal(2, keys.Count);
            Click(g, "button4");
            Assert.Equal(2048, Column(tab, 1)[40]);
            Click(g, "button2", "gamma_saved.dat");
            // Loading the saved table brings it back as 81 key points.
            Assert.Equal(81, keys.Count);
            // Key points come back in panel pixels (8 register units), so within two of them.
            Assert.All(saved.Zip(Column(tab, 1), (s, l) => Math.Abs(s - l)), d => Assert.InRange(d, 0, 16));
        }

        [Fact]
        public void GammaKeepsStraightLineWhenReadBackTimesOut()
        {
            Gamma g = Open<Gamma>("gammaToolStripMenuItem_Click");
            List<Vector> keys = Gui.Get<List<Vector>>(g, "key_point");
            // The board's process id is the second space-separated field of the first line
            // starting with board in its .pids file. SIGSTOP freezes the board so that reads get
            // no answer, and the finally block resumes it for later tests.
            string pid = File.ReadLines(board.Name + ".pids").First(l => l.StartsWith("board")).Split(' ')[1];
            Process.Start("kill", "-STOP " + pid).WaitForExit();  // the board stops answering
            try
            {
                var ok = Gui.OK();
                ((ComboBox)g.Controls["comboBox1"]).SelectedIndex = 0;
                // Choosing a curve starts the read-back, whose time-out raises the message box
                // answered here.
                Assert.True(Gui.Until(() => ok.HasExited));
            }
            finally
            {
                Process.Start("kill", "-CONT " + pid).WaitForExit();
            }
            // The key points remain the initial straight line from (0, 512) to (512, 0) in panel
            // pixels.
            Assert.Equal(new[] { 0.0, 512, 512, 0 }, Coordinates(keys));
        }

        [Fact]
        public void GammaKeepsCurveOnShortFileAndGridText()
        {
            Gamma g = Open<Gamma>("gammaToolStripMenuItem_Click");
            List<Vector> keys = Gui.Get<List<Vector>>(g, "key_point");
            DataGridView grid = (DataGridView)g.Controls["dataGridView1"];
            // The DataGridView indexer takes column, then row: the first point's X, the second
            // point's X and the second point's Y.
            Func<string[]> table = () => new[] { grid[0, 0], grid[0, 1], grid[1, 1] }.Select(c => c.Value.ToString()).ToArray();
            ((ComboBox)g.Controls["comboBox1"]).SelectedIndex = 0;
            Click(g, "button4");
            Assert.Equal(new[] { "0", "4095", "4095" }, table());  // the table shows the straight line's two points
            // A two-line file is refused with a message, and the key points stay untouched.
            File.WriteAllLines("gamma_short.dat", new[] { "0,0,91280bec", "51,51,91280bec" });
            var ok = Gui.OK();
            Click(g, "button2", "gamma_short.dat");
            Assert.True(Gui.Until(() => ok.HasExited));
            Assert.Equal(new[] { 0.0, 512, 512, 0 }, Coordinates(keys));

            // Text typed over a table value is refused and the table shows the key points again.
            grid.CurrentCell = grid[0, 1];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "abc";
            ok = Gui.OK();
            grid.EndEdit();
            Assert.True(Gui.Until(() => ok.HasExited));
            Application.DoEvents();  // the table is rebuilt after the edit has ended
            Assert.Equal(new[] { 0.0, 512, 512, 0 }, Coordinates(keys));
            Assert.Equal(new[] { "0", "4095", "4095" }, table());
        }

        [Fact]
        public void GammaButtonsWarnWithNoCurveChosen()
        {
            Gamma g = Open<Gamma>("gammaToolStripMenuItem_Click");
            File.Delete("VALTEVIO/gamma_code.dat");
            foreach (string button in new[] { "button1", "button2", "button3" })
            {
                var ok = Gui.OK();
                Click(g, button);
                // With no curve chosen, each button shows a message whose answerer must exit with
                // code 0, and button1 writes no code file.
                Assert.True(Gui.Until(() => ok.HasExited) && ok.ExitCode == 0, button);
            }
            Assert.False(File.Exists("VALTEVIO/gamma_code.dat"));
        }

        // The table's half-words are gains: a 12-bit mantissa over 4096 times 2 to the exponent above it.
        static IEnumerable<double> Gains(IEnumerable<uint> words)
        {
            // e.g. 0x1800 gives 0x800 / 4096 × 2¹ = 1.0, and 0xffff gives 4095 / 4096 × 2¹⁵ ≈
            // 32760, the largest gain a half-word holds.
            return words.SelectMany(w => new[] { w & 0xffff, w >> 16 }).Select(h => (h & 0xfff) / 4096.0 * Math.Pow(2, h >> 12));
        }

        [Fact]
        public void LtmSetsTableAndRestoresSavedPoints()
        {
            LTM l = Open<LTM>("lTM曲线调整ToolStripMenuItem_Click");
            Control panel = l.Controls["panel1"];
            List<Vector> keys = Gui.Get<List<Vector>>(l, "key_point");
            // Dragging a point at quarter width from half height up to quarter height adds a third
            // key point.
            Mouse(l, "Down", panel.Width / 4, panel.Height / 2);
            Mouse(l, "Move", panel.Width / 4, panel.Height / 4);
            Mouse(l, "Up", panel.Width / 4, panel.Height / 4);
            Assert.Equal(3, keys.Count);
            Click(l, "button1");
            string data = File.ReadAllText("VALTEVIO/ltmData.dat");
            // button1 writes ltmData.dat with 128 words at consecutive addresses from 0x91280800,
            // and the board must hold them.
            Assert.Equal(128, CodeOnBoard("VALTEVIO/ltmData.dat", 0x91280800).Length);

            File.Delete("ltm_saved.dat");
            // In this window button2 saves and button3 loads, the reverse of the gamma window;
            // button4 resets to the straight line.
            Click(l, "button2", "ltm_saved.dat");
            Click(l, "button4");
            Assert.Equal(2, keys.Count);
            Click(l, "button1");
            // The straight line is a gain of 1 everywhere.
            Assert.All(Gains(CodeOnBoard("VALTEVIO/ltmData.dat", 0x91280800)), x => Assert.InRange(x, 0.999, 1.001));
            Click(l, "button3", "ltm_saved.dat");
            Click(l, "button1");
            // Reloading the saved points must regenerate exactly the same file text as before.
            Assert.Equal(data, File.ReadAllText("VALTEVIO/ltmData.dat"));
            CodeOnBoard("VALTEVIO/ltmData.dat", 0x91280800);
        }

        [Fact]
        public void LtmGainsBeyondTheHalfWordSaturate()
        {
            LTM l = Open<LTM>("lTM曲线调整ToolStripMenuItem_Click");
            Control panel = l.Controls["panel1"];
            // The left end raised to half height: the gain at the smallest input is about 32768.
            Mouse(l, "Down", 0, panel.Height);
            Mouse(l, "Move", 0, panel.Height / 2);
            Mouse(l, "Up", 0, panel.Height / 2);
            Click(l, "button1");
            uint[] words = CodeOnBoard("VALTEVIO/ltmData.dat", 0x91280800);
            // The first gain is pinned at 0xffff, about 32760, because the wanted gain does not
            // fit in a half-word.
            Assert.Equal(0xffffu, words[0] & 0xffff);
            double[] gains = Gains(words).ToArray();
            Assert.All(gains.Zip(gains.Skip(1), (a, b) => a - b), d => Assert.True(d >= 0));  // falling all along
        }

        [Fact]
        public void LtmKeepsPointsWhenLoadingTheTableFile()
        {
            LTM l = Open<LTM>("lTM曲线调整ToolStripMenuItem_Click");
            Control panel = l.Controls["panel1"];
            List<Vector> keys = Gui.Get<List<Vector>>(l, "key_point");
            Mouse(l, "Down", panel.Width / 4, panel.Height / 2);
            Mouse(l, "Up", panel.Width / 4, panel.Height / 2);
            Click(l, "button1");
            double[] points = Coordinates(keys);
            var ok = Gui.OK();
            // Loading the generated table file as a points file is refused with a message, and the
            // points made by the click stay as they were.
            Click(l, "button3", "VALTEVIO/ltmData.dat");
            Assert.True(Gui.Until(() => ok.HasExited));
            Assert.Equal(points, Coordinates(keys));
            Application.DoEvents();
        }

        [Fact]
        public void AwbAdvReadsFrameWritesDraggedCornerZoomsAndPans()
        {
            // Corners (1,2) (1,5) (4,5) (4,1) (6,1) (6,4) (2,2) in U3.7 fields, manual bit set; four
            // white points with both halves 1.0 (U4.12); the current point 2.0 and 1.0.
            uint[] seed = { 0x08040080, 0x28080280, 0x30020200, 0x200c0080, 0x00140100, 0x10001000, 0x10001000, 0x10001000, 0x10001000 };
            // The nine words from 0x10001c54 are five corner words and four white-point words.
            // E.g. 0x08040080 splits into 0x080, 0x100 and 0x080, which at 128 per unit are 1.0,
            // 2.0 and 1.0; 0x10001c8c holds 1.0 high and 2.0 low.
            for (int i = 0; i < seed.Length; i++) Reg(0x10001c54 + i * 4, seed[i]);
            Reg(0x10001c8c, 0x10002000);
            TreeView tree = Gui.Get<TreeView>(n, "treeView_setting");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(t => t.Text == "自动白平衡控制").Nodes.Cast<TreeNode>().Single(t => t.Text == "高级");
            VALTEVIO.AWB_adv a = (VALTEVIO.AWB_adv)Gui.Get<Panel>(n, "panel1").Controls[0];
            Control panel = a.Controls["panel1"];
            List<VALTEVIO.Vector> frame = Gui.Get<List<VALTEVIO.Vector>>(a, "framePoint");
            Func<string, VALTEVIO.Vector> point = name => Gui.Get<VALTEVIO.Vector>(a, name);
            // The seven corners come back as X, Y pairs in seed order.
            Assert.Equal(new[] { 1.0, 2, 1, 5, 4, 5, 4, 1, 6, 1, 6, 4, 2, 2 }, frame.SelectMany(v => new[] { v.X, v.Y }));
            // Both white-point halves of 1.0 plot at 4.0 on each axis.
            Assert.All(Gui.Get<List<VALTEVIO.Vector>>(a, "whitePoint").SelectMany(v => new[] { v.X, v.Y }), c => Assert.Equal(4.0, c));
            Assert.Equal(4.777, point("currPoint").X, 3);  // log2(2) - ln(5/4) + 4
            // Bit 20 of the fifth seed word is set, so checkBox1 starts checked.
            Assert.True(((CheckBox)a.Controls["checkBox1"]).Checked);

            // Corner 1 dragged to (2,6) takes corner 0's X and corner 2's Y with it.
            System.Drawing.Point from = frame[1].ToPoint(panel.Width, panel.Height, 1, 0, 0), to = new VALTEVIO.Vector(2, 6).ToPoint(panel.Width, panel.Height, 1, 0, 0);
            Mouse(a, "Down", from.X, from.Y);
            Mouse(a, "Move", to.X, to.Y);
            Mouse(a, "Up", to.X, to.Y);
            uint[] w = Words(0x10001c54, 5);
            // field(i, k) is word i's k-th 10-bit field, with k = 0 for bits 0–9; the ±1 ranges
            // below allow for rounding a pixel back to U3.7.
            Func<int, int, uint> field = (i, k) => w[i] >> 10 * k & 0x3ff;
            Assert.Equal(new uint[] { 256, 512 }, new[] { field(0, 1), field(1, 1) });       // p0y, p2x kept
            Assert.All(new[] { field(0, 0), field(0, 2) }, x => Assert.InRange(x, 255u, 257u)); // p0x, p1x = 2
            Assert.All(new[] { field(1, 0), field(1, 2) }, y => Assert.InRange(y, 767u, 769u)); // p1y, p2y = 6
            // Only the first two words change; the other three corner words keep their seed
            // values.
            Assert.Equal(seed.Skip(2).Take(3), w.Skip(2));

            // With the current point set to 1.0 and 1.0, button1 rereads it and its X becomes 4.0.
            Reg(0x10001c8c, 0x10001000);
            Click(a, "button1");
            Assert.Equal(4.0, point("currPoint").X);

            // One notch up at the panel's centre zooms to 1.2 and moves both offsets below zero.
            Mouse(a, "Wheel", panel.Width / 2, panel.Height / 2);
            Assert.Equal(1.2f, Gui.Get<float>(a, "scaler"));
            int x0 = Gui.Get<int>(a, "xOffset"), y0 = Gui.Get<int>(a, "yOffset");
            Assert.True(x0 < 0 && y0 < 0);
            // A right-button drag pans by the pointer's movement: from (10, 10) to (30, 40) adds
            // 20 and 30.
            Mouse(a, "Down", 10, 10, MouseButtons.Right);
            Mouse(a, "Move", 30, 40, MouseButtons.Right);
            Mouse(a, "Up", 30, 40, MouseButtons.Right);
            Assert.Equal(new[] { x0 + 20, y0 + 30 }, new[] { Gui.Get<int>(a, "xOffset"), Gui.Get<int>(a, "yOffset") });
            // button2 restores zoom 1 and zero offsets; the values are boxed so the float and the
            // ints compare in one array.
            Click(a, "button2");
            Assert.Equal(new object[] { 1f, 0, 0 }, new[] { Gui.Get<object>(a, "scaler"), Gui.Get<object>(a, "xOffset"), Gui.Get<object>(a, "yOffset") });
        }

        [Fact]
        public void AwbAdvWheelDownStopsZoomAtOneFifth()
        {
            TreeView tree = Gui.Get<TreeView>(n, "treeView_setting");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(t => t.Text == "自动白平衡控制").Nodes.Cast<TreeNode>().Single(t => t.Text == "高级");
            VALTEVIO.AWB_adv a = (VALTEVIO.AWB_adv)Gui.Get<Panel>(n, "panel1").Controls[0];
            // Four wheel steps down from 1 reach 0.2; the fifth leaves it there.
            for (int i = 0; i < 5; i++)
                a.GetType().GetMethod("panel1_MouseWheel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(a, new object[] { a, new MouseEventArgs(MouseButtons.None, 0, 300, 190, -120) });
            // A delta of −120 is one notch down, and four steps from 1 reach 0.2, so each takes
            // off 0.2; the fifth is held there, and six places allow for float rounding.
            Assert.Equal(0.2, Gui.Get<float>(a, "scaler"), 6);
        }
    }
}
