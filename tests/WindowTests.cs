/*
 * Opens each small window of Normal's menus through its handler, fills it in, and checks what
 * reaches the board or the saved files, using the window and board from MainWindow. Modal windows
 * are reached with On, which queues its action before the click because ShowDialog does not return
 * until the window closes. Transfer runs the Data window's file moves the way the main window's
 * jobs are run. It first waits until no earlier dialog is still on screen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using tools;
using Xunit;

namespace tests
{
    /// <summary>
    /// The small windows of Normal's menus, opened by its handlers and filled in as a user does,
    /// against the board; each also gets one harmless mistake that it must refuse.
    /// </summary>
    public class WindowTests : MainWindow
    {

        // Runs act on the first open T from inside the loop that shows it (ShowDialog's own).
        static void On<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, so it still fires inside the modal
            // loop. It stops at the first window found and acts only once.
            Timer t = new Timer { Interval = 20 };
            t.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (f != null) { t.Stop(); act(f); }
            };
            t.Start();
        }

        /// <summary>
        /// Searches child controls at every depth and takes the first match; a missing name throws.
        /// </summary>
        static Control Find(Form f, string name) { return f.Controls.Find(name, true)[0]; }

        static void Press(Form f, string button) { ((Button)Find(f, button)).PerformClick(); }

        // Presses button, answers the file dialog and the closing message box, and waits until the transfer is over.
        // The dialogs of a transfer just ended must first be gone from the display, or the helpers answer them again.
        void Transfer(Form f, string button, string path)
        {
            Assert.True(Gui.Until(() =>
            {
                // xdotool exits with a nonzero code when no window matches, meaning no OK, Open or
                // Save As dialog is left.
                Process p = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^(OK|Open|Save As)$\"") { UseShellExecute = false, RedirectStandardOutput = true });
                p.WaitForExit();
                return p.ExitCode != 0;
            }));
            var ok = Gui.OK();
            var file = Gui.FileDialog(path);
            Press(f, button);
            // Mono crashes when a window paints while the transfer thread's dialog holds the caret.
            f.Hide();
            n.Hide();
            // The transfer counts as over when pub's wait is back at the port's read timeout. The
            // failure message shows each part of the condition and the window's first status text.
            Assert.True(Gui.Until(() => !file.IsAlive && ok.HasExited && n.mypub.wait == n.mypub.uart.ReadTimeout), !file.IsAlive + " " + ok.HasExited + " " + n.mypub.wait + " " + ((StatusStrip)Find(f, "statusStrip1")).Items[0].Text);
            n.Show();
            f.Show();
        }

        [Fact]
        public void SetportSavesFieldsThenNormalReconnects()
        {
            string before = File.ReadAllText("port.dat"), shown = null;
            bool refused = false;
            // Clearing isp lets the test see that saving the port reconnects and identifies the
            // chip again.
            n.mypub.isp = null;
            On<Setport>(f =>
            {
                shown = Find(f, "comboBox_port").Text;
                // An empty timeout must be refused: the window stays open and port.dat is
                // unchanged.
                Find(f, "textBox_timeout").Text = "";
                Press(f, "button_ok");
                refused = f.Visible && File.ReadAllText("port.dat") == before;
                Find(f, "textBox_timeout").Text = "200";
                Press(f, "button_ok");
            });
            Gui.Click(n, "setPortToolStripMenuItem_Click_1");
            Assert.Equal(board.Port, shown);
            Assert.True(refused);
            // In the saved line, the port name is the first field and the new timeout of 200 is
            // the sixth.
            Assert.Equal(board.Port + ",115200,NONE,8,1,200,COM2", File.ReadAllLines("port.dat")[0]);
            Assert.Equal(200, n.mypub.uart.ReadTimeout);
            Assert.Equal("52", n.mypub.isp.ispName);
        }

        [Fact]
        public void SetwifiKeepsTheUdpLinkInWifiDat()
        {
            string ip = IPAddress.Loopback.ToString();
            bool refused = false;
            // Deleting wifi.dat first lets the refusal be seen as the file never appearing.
            File.Delete("wifi.dat");
            On<CoolView.Setwifi>(f =>
            {
                Find(f, "textBox_remoteip").Text = ip;
                Find(f, "textBox_remoteport").Text = "5001";
                Press(f, "button_ok");
                refused = f.Visible && !File.Exists("wifi.dat");
                // The first OK is refused while the local port is still empty; 0 is then accepted.
                Find(f, "textBox_localport").Text = "0";
                Press(f, "button_ok");
            });
            Gui.Click(n, "wIFIToolStripMenuItem_Click");
            Assert.True(refused);
            string[] v = File.ReadAllLines("wifi.dat")[0].Split(',');
            // The saved order is remote ip, local port, remote port.
            Assert.Equal(new[] { ip, "0", "5001" }, v);
            // Opening a UDP link from the saved fields shows they are usable; its socket is closed
            // at once.
            new Network.UDP(v[0], v[1], v[2]).udpSocket.Close();
        }

        [Fact]
        public void DataWritesFlashAndReadsItBack()
        {
            Gui.Click(n, "flash读写ToolStripMenuItem_Click");
            Form d = Application.OpenForms.OfType<CoolView.Data>().Single();
            // 1g000 is not hex, so the write is refused with a 请填写 prompt before any dialog opens.
            Find(d, "textBox_addr").Text = "1g000";
            Press(d, "button_write");
            Assert.StartsWith("请填写", ((StatusStrip)Find(d, "statusStrip1")).Items["toolStripStatusLabel_prog"].Text);
            byte[] img = new byte[8192];
            new Random(8192).NextBytes(img);
            File.WriteAllBytes("flash_in.bin", img);
            File.Delete("flash_out.img");
            Find(d, "textBox_addr").Text = "10000";
            // 8192 random bytes go to flash at 0x10000.
            Transfer(d, "button_write", Path.GetFullPath("flash_in.bin"));
            Assert.Equal(img, board.Read("flash", 0x10000, 8192));
            // Size is in units of 1024 bytes: 8 reads back 8192 bytes, the whole block just
            // written.
            Find(d, "textBox_size").Text = "8";
            Transfer(d, "button_read", Path.GetFullPath("flash_out.img"));
            Assert.Equal(img, File.ReadAllBytes("flash_out.img"));
        }

        [Fact]
        public void DciSendsParametersAndCommand()
        {
            Gui.Click(n, "dCI控制ToolStripMenuItem_Click");
            Form d = Application.OpenForms.OfType<CoolView.DCI>().Single();
            // The command box starts empty, so this send is refused and the twelve bytes stay
            // zero.
            Press(d, "button_send");
            Assert.Equal(new byte[12], board.Read("memory", 0x10001e00, 12));
            string[] v = { "1", "2", "3", "4", "1288" }, boxes = { "textBox_p0", "textBox_p1", "textBox_p2", "textBox_p3", "textBox_cmd" };
            for (int i = 0; i < 5; i++) Find(d, boxes[i]).Text = v[i];
            Press(d, "button_send");
            // 1288 is 0x508 and lands as 00 00 05 08 at 0x10001e00. Each next word packs two
            // parameters, the higher-numbered one first: 00 02 00 01 for p1 and p0, then 00 04 00
            // 03 for p3 and p2.
            Assert.Equal(new byte[] { 0, 0, 5, 8, 0, 2, 0, 1, 0, 4, 0, 3 }, board.Read("memory", 0x10001e00, 12));
        }

        [Fact]
        public void AboutShowsVersionAndDescription()
        {
            string text = null;
            // Labels come in Controls order, which follows the Add calls: description, version,
            // name. The window is then closed so ShowDialog returns.
            On<About>(f => { text = string.Join("|", f.Controls.OfType<Label>().Select(l => l.Text)); f.Close(); });
            Gui.Click(n, "版本ToolStripMenuItem_Click");
            Assert.Equal("ISP调试工具|版本：2.0.0.0|CoolView_Core", text);
        }

        [Fact]
        public void ToolOpensCompareThatReadsTheCheckedModules()
        {
            Gui.Click(n, "高级模式ToolStripMenuItem1_Click");
            Form t = Application.OpenForms.OfType<Tool>().Single();
            CheckedListBox list = (CheckedListBox)Find(t, "checkedListBox_modules");
            Assert.Equal(new[] { "chip", "drv", "dci", "ltm" }, list.Items.Cast<string>());
            // With only chip and dci checked, the compare lists the chip_id row and the three dci
            // rows, each with its address and current value.
            list.SetItemChecked(0, true);
            list.SetItemChecked(2, true);
            Press(t, "button_compare");
            CoolView.Compare c = Application.OpenForms.OfType<CoolView.Compare>().Single();
            Press(c, "button3");
            Assert.Equal("chip,\t\tchip_id,\t\t0x91200000,\t\t0x52010000\ndci,\t\tdci_cmd,\t\t0x10001e00,\t\t0x00000000\n"
                + "dci,\t\tdci_param01,\t\t0x10001e04,\t\t0x00000000\ndci,\t\tdci_param23,\t\t0x10001e08,\t\t0x00000000\n", Find(c, "richTextBox_reg").Text);
        }
    }
}
