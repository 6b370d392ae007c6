/*
 * Drives the command line's chip commands against a board. Each test types commands into a Cli
 * bound to the board's pub. It then checks the printed text, or reads the board's memory, flash or
 * SD back through Board.Read, or reads the files the commands write. Slow or background results
 * are awaited with Gui.Until rather than taken from Type's return value.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace tests
{
    /// <summary>The command line's chip commands, typed against the board.</summary>
    public class ChipCommandTests : IDisposable
    {
        readonly Board board;
        readonly Cli cli;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own board and window;
        /// the Cli takes the board's pub so its commands reach this board.
        /// </summary>
        public ChipCommandTests()
        {
            board = new Board(port: "isp_port");
            cli = new Cli(board.Pub);
        }

        public void Dispose()
        {
            cli.Dispose();
            board.Dispose();
        }

        /// <summary>
        /// Writes length random bytes to path and returns them; seeding Random with the length
        /// makes the content repeat for a given size, so every 4096-byte file here holds the same
        /// bytes.
        /// </summary>
        static byte[] Data(string path, int length)
        {
            byte[] data = new byte[length];
            new Random(length).NextBytes(data);
            File.WriteAllBytes(path, data);
            return data;
        }

        [Fact]
        public void HelpListsCommands()
        {
            Assert.Contains("uart_send", cli.Type("help"));
        }

        [Fact]
        public void UartSendAndReceived()
        {
            // The first send asks for 7 reply bytes and prints them; the second asks for none, and
            // its reply is then read by a separate uart_received: 7.
            Assert.Contains("Received: 980452010000ee", cli.Type("uart_send: 1191200000, 7"));
            cli.Type("uart_send: 1191200000, 0");
            Assert.Contains("Received: 980452010000ee", cli.Type("uart_received: 7"));
        }

        [Fact]
        public void DciCommandWritesParametersThenCommand()
        {
            // After this, memory at 0x10001e00 holds 784 (0x310) as a big-endian word, then
            // 0x00020001 and 0x00040003: each pair of parameters sits in one word, with the second
            // of the pair in the high half.
            cli.Type("dci_cmd: 1, 2, 3, 4, 784");
            Assert.Equal(new byte[] { 0, 0, 3, 0x10, 0, 2, 0, 1, 0, 4, 0, 3 }, board.Read("memory", 0x10001e00, 12));
        }

        [Fact]
        public void FlashWriteThenRead()
        {
            byte[] data = Data("f.bin", 5000);
            // The address 1000 is read as hex, so the 5000 bytes land at flash offset 0x1000.
            Assert.Contains("Success", cli.Type("flash_write: f.bin, 1000, c0102000"));
            Assert.Equal(data, board.Read("flash", 0x1000, 5000));
            // The count behaves as 1024-byte units, since 4 yields the 4096-byte files below; 8
            // therefore reads more than the 5000 bytes written, and only the first 5000 are
            // compared.
            Assert.Contains("Success", cli.Type("flash_read: fr.bin, 8, 1000, c0102000"));
            Assert.Equal(data, File.ReadAllBytes("fr.bin").Take(5000));
        }

        [Fact]
        public void MemoryWriteThenRead()
        {
            byte[] data = Data("m.bin", 4096);
            // memory_write takes no length; the whole file goes to hex address 20000000.
            Assert.Contains("Success", cli.Type("memory_write: m.bin, 20000000"));
            Assert.Equal(data, board.Read("memory", 0x20000000, 4096));
            Assert.Contains("Success", cli.Type("memory_read: mr.bin, 4, 20000000"));
            Assert.Equal(data, File.ReadAllBytes("mr.bin"));
        }

        [Fact]
        public void SdcardWriteThenRead()
        {
            byte[] data = Data("s.bin", 4096);
            // The arguments follow flash_write's pattern, with 2000 read as the hex offset 0x2000.
            Assert.Contains("Success", cli.Type("sdcard_write: s.bin, 2000, c0102000"));
            Assert.Equal(data, board.Read("sd", 0x2000, 4096));
            Assert.Contains("Success", cli.Type("sdcard_read: sr.bin, 4, 2000, c0102000"));
            Assert.Equal(data, File.ReadAllBytes("sr.bin"));
        }

        [Fact]
        public void WriteRegFromFile()
        {
            // The four file bytes 1, 2, 3, 4 are held on the board in reverse order, 4, 3, 2, 1,
            // at hex address 100.
            File.WriteAllBytes("w.bin", new byte[] { 1, 2, 3, 4 });
            cli.Type("write_reg_from_file: w.bin, 100");
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, board.Read("memory", 0x100, 4));
        }

        [Fact]
        public void SetUartReopensThePort()
        {
            // The last argument is the stop-bit setting; after the port reopens at 57600, the same
            // exchange must still succeed.
            cli.Type("set_uart: isp_port, 57600, 1");
            Assert.Equal(57600, board.Pub.uart.BaudRate);
            Assert.Contains("Received: 980452010000ee", cli.Type("uart_send: 1191200000, 7"));
        }

        [Fact]
        public void SetUartStopBitsZeroGivesOne()
        {
            // A stop-bit value of 0 comes out as StopBits.One, not StopBits.None, and the port
            // still works.
            cli.Type("set_uart: isp_port, 57600, 0");
            Assert.Equal(System.IO.Ports.StopBits.One, board.Pub.uart.StopBits);
            Assert.Contains("Received: 980452010000ee", cli.Type("uart_send: 1191200000, 7"));
        }

        [Fact]
        public void Bin2firmwareReplacesALongerFile()
        {
            // Existing longer output files are cut to the new size: a 1000-byte file becomes a
            // 64-byte header plus 3 image bytes for bin2firmware, and a 512-byte header plus 3 for
            // bin2flash.
            File.WriteAllBytes("img_old.bin", new byte[] { 1, 2, 3 });
            File.WriteAllBytes("out_old.bin", new byte[1000]);
            cli.Type("bin2firmware: img_old.bin, out_old.bin, 10003f00");
            Assert.Equal(64 + 3, File.ReadAllBytes("out_old.bin").Length);
            File.WriteAllBytes("out_old.bin", new byte[1000]);
            cli.Type("bin2flash: img_old.bin, out_old.bin, 1000");
            Assert.Equal(512 + 3, File.ReadAllBytes("out_old.bin").Length);
        }

        [Fact]
        public void JumpResetAndWait()
        {
            // wait must block for at least its argument in milliseconds. reset prints nothing
            // directly, so the board's own reset line is awaited in the pub's uartPrintInfo.
            Assert.Contains("Jumped!", cli.Type("jump: 1000"));
            DateTime t = DateTime.Now;
            cli.Type("wait: 300");
            Assert.True(DateTime.Now - t >= TimeSpan.FromMilliseconds(300));
            cli.Type("reset");
            Assert.True(Gui.Until(() => board.Pub.uartPrintInfo.Any(s => s.Contains("board: reset"))));
        }

        [Fact]
        public void RunScriptsPassAndFail()
        {
            // var binds a command's output to a name and compare checks it; the second script
            // expects a different reply, so its run reports Fail.
            File.WriteAllText("pass.txt", "var a = uart_send: 1191200000, 7\ncompare: a, 980452010000ee\n");
            File.WriteAllText("fail.txt", "var a = uart_send: 1191200000, 7\ncompare: a, 980400000000ee\n");
            cli.Type("run: pass.txt");
            Assert.True(Gui.Until(() => cli.Box.Text.Contains("pass.txt Pass")));
            cli.Type("run: fail.txt");
            Assert.True(Gui.Until(() => cli.Box.Text.Contains("fail.txt Fail")));
        }

        [Fact]
        public void TestRunsEveryFamily()
        {
            // test walks Test/Functional. A uart folder holding one .test script is enough for it
            // to report that script as passing.
            Directory.CreateDirectory("Test/Functional/uart");
            File.WriteAllText("Test/Functional/uart/id.test", "var a = uart_send: 1191200000, 7\ncompare: a, 980452010000ee\n");
            cli.Type("test");
            Assert.True(Gui.Until(() => cli.Box.Text.Contains("id.test Pass")));
        }
    }
}
