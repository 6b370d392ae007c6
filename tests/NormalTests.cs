/*
 * Drives the main window Normal through its menu handlers against a board, and checks the status
 * bar, the serial port, the Info window and the bytes the board ends up holding. Start builds the
 * Board and shows a fresh Normal. xUnit makes a new instance for every test and calls Dispose
 * after it, which closes the Info windows, the port and the board. Job wraps the handlers that
 * move a file on a thread of their own: it arms answers for the file dialog and the final message
 * box before clicking, then waits for the job's end. Image makes the images those jobs move.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using tools;
using Xunit;

namespace tests
{
    /// <summary>The main window's chip jobs, clicked as a user clicks them, against the board.</summary>
    public class NormalTests : IDisposable
    {
        /// <summary>
        /// Set by Start, or directly by a test that never shows the window. Dispose uses both, so
        /// every test must set them.
        /// </summary>
        Board board;
        Normal n;

        /// <summary>
        /// Defaults to the chip 52 board. port is passed on to Board, and the auto-detect test
        /// gives /dev/ttyUSB0 and expects Normal to end on that name.
        /// </summary>
        void Start(string chip = "52", string env = "", string port = null)
        {
            board = new Board(chip, env, false, port);
            n = new Normal();
            n.Show();
        }

        public void Dispose()
        {
            // ToArray copies the list first, because closing a form removes it from
            // Application.OpenForms while the list is being walked.
            foreach (Form f in Application.OpenForms.OfType<CoolView.Info>().ToArray()) f.Close();
            Board.Close(n.mypub);
            n.Hide();
            board.Dispose();
        }

        string Status(string label = "toolStripStatusLabel_isp")
        {
            // Reads the text of a named status label. The default label is the one that reports
            // the detected chip.
            return Gui.Get<ToolStripStatusLabel>(n, label).Text;
        }

        /// <summary>
        /// Returns the padded image the device should hold. The bytes are random but seeded by
        /// length, so a rerun gives the same data, and everything from length on is zeroed; only
        /// the first length bytes go to the file. For Image(p, 5000, 8192) the file has 5000 bytes
        /// and the array has 8192, its last 3192 zero. A test that compares 8192 bytes therefore
        /// expects the job to fill past the file's end with zeros.
        /// </summary>
        static byte[] Image(string path, int length, int padded)
        {
            byte[] img = new byte[padded];
            new Random(length).NextBytes(img);
            Array.Clear(img, length, padded - length);
            File.WriteAllBytes(path, img.Take(length).ToArray());
            return img;
        }

        // Answers the file dialog with path and the closing message box, then waits for the job's end.
        // The window is hidden meanwhile: Mono crashes when it paints while the job thread's dialog holds the caret.
        void Job(string handler, string path)
        {
            if (Path.GetFileName(path).StartsWith("export")) File.Delete(path); // else Mono asks to overwrite
            // Both helpers are started before the click, so they are already waiting when the
            // job's dialogs open.
            var ok = Gui.OK();
            var file = Gui.FileDialog(path);
            Gui.Click(n, handler);
            n.Hide();
            // the job's thread closes its file after the box, then hides the progress bar
            Assert.True(Gui.Until(() => !file.IsAlive && ok.HasExited && !Gui.Get<ToolStripProgressBar>(n, "toolStripProgressBar1").Available));
            n.Show();
        }

        [Fact]
        public void StartDetectsChip52()
        {
            Start();
            // Right after Start, the 52 board must already be detected, with no click.
            Assert.Equal("检测到芯片：FH8520", Status());
        }

        [Fact]
        public void PortClosesAndReopens()
        {
            Start();
            // The same handler toggles the port. The first click closes it and the status drops to
            // no chip; the second reopens it and detects the chip again.
            Gui.Click(n, "打开串口ToolStripMenuItem_Click");
            Assert.False(n.mypub.uart.IsOpen);
            Assert.Equal("没有检测到芯片", Status());
            Gui.Click(n, "打开串口ToolStripMenuItem_Click");
            Assert.True(n.mypub.uart.IsOpen);
            Assert.Equal("检测到芯片：FH8520", Status());
        }

        [Fact]
        public void PortThatIsGoneIsReportedAndStaysClosed()
        {
            Start();
            Gui.Click(n, "打开串口ToolStripMenuItem_Click");
            // Renaming the closed port to a device that does not exist makes the reopen fail. The
            // error box is answered by ok.
            n.mypub.uart.PortName = board.Port + "-gone";
            var ok = Gui.OK();
            Gui.Click(n, "打开串口ToolStripMenuItem_Click");
            Assert.True(Gui.Until(() => ok.HasExited));
            Assert.False(n.mypub.uart.IsOpen);
            Assert.Equal("没有检测到芯片", Status());
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] e);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Lists the ids of visible windows whose title starts with CoolView_Core, one per line of
        /// xdotool's output. The array is empty when there are none.
        /// </summary>
        static string[] MainWindows()
        {
            Process p = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name ^CoolView_Core") { UseShellExecute = false, RedirectStandardOutput = true });
            string found = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return found.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void ClosingTheMainWindowEndsTheProgram()
        {
            // Board and Normal are made only so Dispose has something to close. The window under
            // test belongs to a separate tools.exe run under mono.
            board = new Board("52", "", false);
            n = new Normal();
            // Windows already open are recorded, so the new process's window can be told apart by
            // difference.
            string[] before = MainWindows(), started = null;
            Process p = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tools.exe")) { UseShellExecute = false });
            try
            {
                // Exactly one new window must appear, and its id is kept in started.
                Assert.True(Gui.Until(() => (started = MainWindows().Except(before).ToArray()).Length == 1));
                Thread.Sleep(1000);
                // the close button's request (an XClientMessageEvent: type, serial, send_event, display, window, message_type, format, data)
                IntPtr x = XOpenDisplay(null);
                // An XEvent is 24 longs wide, and each field of the client message takes one long
                // slot here. 33 is ClientMessage, e[4] is the window id parsed from xdotool,
                // format 32 makes the data read as longs, and data.l[0] names WM_DELETE_WINDOW.
                long[] e = new long[24];
                e[0] = 33; e[4] = long.Parse(started[0]); e[5] = (long)XInternAtom(x, "WM_PROTOCOLS", false); e[6] = 32; e[7] = (long)XInternAtom(x, "WM_DELETE_WINDOW", false);
                // With an empty event mask, the event goes to the client that created the window,
                // which is the program under test.
                XSendEvent(x, (IntPtr)e[4], false, IntPtr.Zero, e);
                XCloseDisplay(x);
                // The program must end by itself within 20 seconds and report exit code 0.
                Assert.True(p.WaitForExit(20000));
                Assert.Equal(0, p.ExitCode);
            }
            finally
            {
                // A program that did not close is killed, so it cannot outlive the test.
                if (!p.HasExited) p.Kill();
            }
        }

        [Fact]
        public void AutoDetectFindsBoardAndLeavesPortOpen()
        {
            Start(port: "/dev/ttyUSB0");
            Gui.Click(n, "自动检测串口ToolStripMenuItem_Click");
            // Auto detection finishes later than the click, so the test waits for the status label
            // to end with 检查完毕.
            Assert.True(Gui.Until(() => Status("toolStripStatusLabel1").EndsWith("检查完毕")));
            // The chosen port is saved as the first field of port.dat.
            Assert.StartsWith("/dev/ttyUSB0,", File.ReadAllText("port.dat"));
            Assert.Equal("/dev/ttyUSB0", n.mypub.uart.PortName);
            // The port must still be open and answering: a word read gives the same reply as on a
            // fresh start.
            Assert.Equal("980452010000ee", n.mypub.op_port("1191200000", 7));
        }

        [Fact]
        public void ResetReachesBoardAndPrintInfoShowsIt()
        {
            Start();
            // The Info window is opened first, so the reset's output has somewhere to appear.
            Gui.Click(n, "printInfoToolStripMenuItem_Click");
            Gui.Click(n, "resetToolStripMenuItem_Click");
            Form info = Application.OpenForms.OfType<CoolView.Info>().Single();
            // The text arrives later than the click, so the test polls the window's rich text box.
            Assert.True(Gui.Until(() => info.Controls.Find("richTextBox1", true)[0].Text.Contains("board: reset")));
            info.Close();
        }

        [Fact]
        public void PrintInfoShowsTextQueuedWhileTheWindowIsBusy()
        {
            Start();
            Gui.Click(n, "printInfoToolStripMenuItem_Click");
            Form info = Application.OpenForms.OfType<CoolView.Info>().Single();
            // Text is queued straight onto pub's print list, where print frames from the board
            // also go, rather than being typed into the window.
            n.mypub.uartPrintInfo.Add("busy\n");
            Thread.Sleep(500); // the poller drains it and passes again before the window takes the update
            Assert.True(Gui.Until(() => info.Controls.Find("richTextBox1", true)[0].Text.Contains("busy")));
        }

        [Fact]
        public void PrintInfoClearWhileDrainingKeepsShowingText()
        {
            Start();
            Gui.Click(n, "printInfoToolStripMenuItem_Click");
            Form info = Application.OpenForms.OfType<CoolView.Info>().Single();
            // Ten thousand lines keep the poller busy long enough for the clear button to be
            // pressed mid-drain.
            n.mypub.uartPrintInfo.AddRange(Enumerable.Repeat("line\n", 10000));
            Thread.Sleep(250); // the poller is still draining the queue
            Gui.Click(info, "button5_Click");
            n.mypub.uartPrintInfo.Add("after clear\n");
            // Text queued after the clear must still show, so clearing must not stop the display.
            Assert.True(Gui.Until(() => info.Controls.Find("richTextBox1", true)[0].Text.Contains("after clear")));
        }

        [Fact]
        public void Upgrade52ThenExportGiveBackTheBytes()
        {
            Start();
            // A 5000-byte file is padded to 8192. The flash must hold the file followed by zeros,
            // and the export must start with the same 8192 bytes.
            byte[] img = Image(Path.GetFullPath("up52.img"), 5000, 8192);
            Job("正常升级ToolStripMenuItem_Click", Path.GetFullPath("up52.img"));
            Assert.Equal(img, board.Read("flash", 0, 8192));
            Job("导出固件ToolStripMenuItem_Click", Path.GetFullPath("export52.img"));
            Assert.Equal(img, File.ReadAllBytes("export52.img").Take(8192));
        }

        [Fact]
        public void Upgrade51eThenExportGiveBackTheBytes()
        {
            Start("51e");
            Assert.Equal("检测到芯片：FH8515", Status());
            // On 51e the image goes to eeprom; its 100 bytes are padded to 112.
            byte[] img = Image(Path.GetFullPath("up51e.img"), 100, 112);
            Job("固件升级ToolStripMenuItem_Click", Path.GetFullPath("up51e.img"));
            Assert.Equal(img, board.Read("eeprom", 0, 112));
            Job("导出固件ToolStripMenuItem_Click", Path.GetFullPath("export51e.img"));
            Assert.Equal(img, File.ReadAllBytes("export51e.img").Take(112));
        }

        [Fact]
        public void FlashRecoveryWritesTheImageOnceLoaded()
        {
            Start();
            byte[] img = Image(Path.GetFullPath("recover.img"), 5000, 8192);
            // Answers Yes to the question the recovery job asks before it writes; the test then
            // checks that this box was shown and answered.
            var yes = Gui.OK("Yes"); // 是否加载完毕？
            Job("flashToolStripMenuItem_Click", Path.GetFullPath("recover.img"));
            Assert.True(yes.HasExited);
            Assert.Equal(img, board.Read("flash", 0, 8192));
        }

        [Fact]
        public void DebugInterfaceWritesWordsFromFile()
        {
            Start();
            File.WriteAllBytes("debug.img", new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            Job("fH8610写入DebugToolStripMenuItem_Click", Path.GetFullPath("debug.img"));
            // Each 4-byte word is stored byte-reversed: file bytes 1 2 3 4 become 4 3 2 1 in
            // memory, and 5 6 7 8 become 8 7 6 5.
            Assert.Equal(new byte[] { 4, 3, 2, 1, 8, 7, 6, 5 }, board.Read("memory", 0, 8));
        }

        [Fact]
        public void ParametersGoToFlashThroughDci()
        {
            Start();
            // Answers the message box that ends the driver write.
            var ok = Gui.OK();
            Gui.Click(n, "驱动写入ToolStripMenuItem_Click");
            // Checks the four bytes at 0x10001e00, the address Compare lists as dci_cmd, after the
            // write.
            Assert.Equal(new byte[] { 0, 0, 3, 0x10 }, board.Read("memory", 0x10001e00, 4));
        }

        [Fact]
        public void ParametersGoToEepromOn51e()
        {
            Start("51e");
            // A known word in register 1000000c lets the test see it arrive in eeprom at 0x50, in
            // the same byte order.
            n.mypub.write_reg("1000000c", "0xa1b2c3d4", "0x0", "0x0", "0xffffffff");
            var ok = Gui.OK();
            Gui.Click(n, "驱动写入ToolStripMenuItem_Click");
            Assert.Equal(new byte[] { 0xa1, 0xb2, 0xc3, 0xd4 }, board.Read("eeprom", 0x50, 4));
        }
    }
}
