/*
 * Checks pub's serial layer against a board that each test makes and disposes in a using block. It
 * covers word writes and reads, how waiting bytes are split into replies, print text and noise,
 * and how a failed block read is retried. It also covers what a missing reply gives, how
 * flash-write retries end, and the serial boot that sends a jump image. Several tests put bytes in
 * uartBuffer before a call, so the next reply is parsed together with them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace tests
{
    /// <summary>The serial rules every chip job rests on, against the board.</summary>
    public class SerialTests
    {
        [Fact]
        public void WordWrittenIsReadBack()
        {
            using (Board b = new Board())
            {
                Assert.Equal("0x12345678", b.Pub.write_reg("10001c00", "0x12345678", "0x0", "0x0", "0xffffffff"));
                // op_port takes 11 followed by the address, plus a reply length of 7. The 7-byte
                // reply carries the written word in its middle four bytes, and memory holds it in
                // the same order.
                Assert.Equal("980412345678ee", b.Pub.op_port("1110001c00", 7));
                Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, b.Read("memory", 0x10001c00, 4));
            }
        }

        [Fact]
        public void FramesAreSplitByTheirFirstByte()
        {
            using (Board b = new Board())
            {
                // Bytes already waiting are parsed with the next reply: noise is dropped, a print
                // frame goes to the print info, status bytes and data frames to the reply.
                b.Pub.uartBuffer.AddRange(new byte[] { 0x12, 0xee, 0xe0, 0, 2, 0x68, 0x69, 0xee, 0x99, 0, 1, 0xaa, 0xee });
                // Trace: 12 is noise and dropped, and ee stays as a status byte. e0 00 02 68 69 ee
                // is a print frame that yields hi, and 99 00 01 aa ee is a data frame kept whole.
                // The 7-byte word reply follows, so 1 + 5 + 7 = 13 bytes are asked for.
                Assert.Equal("ee990001aaee980452010000ee", b.Pub.op_port("1191200000", 13));
                Assert.Equal("hi", b.Pub.uartPrintInfo.Last());
            }
        }

        [Fact]
        public void FrameWithBadTerminatorIsDroppedAsNoise()
        {
            using (Board b = new Board())
            {
                // Seven bytes shaped like a reply but ending in 05 instead of ee are thrown away,
                // so only the real reply is returned.
                b.Pub.uartBuffer.AddRange(new byte[] { 0x98, 0x04, 1, 2, 3, 4, 5 });
                Assert.Equal("980452010000ee", b.Pub.op_port("1191200000", 7));
            }
        }

        [Fact]
        public void ReadBlockWithBadTerminatorIsNotSaved()
        {
            using (Board b = new Board())
            using (MemoryStream file = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(file))
            {
                // A stray status byte ahead of the reply shifts it, so the block fails and is read
                // again, with the wait the read jobs set.
                b.Pub.wait = 200;
                b.Pub.uartBuffer.Add(0xee);
                Assert.False(b.Pub.exportMemory(16, bw, "91200000"));
                // The failed first read writes nothing to the file. After the leftover bytes are
                // cleared, the second read leaves exactly the 16 board bytes in it.
                b.Pub.uartReceivedData.Clear();
                Assert.True(b.Pub.exportMemory(16, bw, "91200000"));
                Assert.Equal(b.Read("memory", 0x91200000, 16), file.ToArray());
            }
        }

        [Fact]
        public void ReplyThatNeverComesGivesEmpty()
        {
            using (Board b = new Board())
            {
                // Nothing answers command 75, so op_port returns an empty string rather than
                // throwing.
                Assert.Equal("", b.Pub.op_port("75", 1));
            }
        }

        [Fact]
        public void DriverSaveNobodyAnswersIsNotReportedAsSuccess()
        {
            // The board's process, named by the second field of the line starting with board in
            // its .pids file, is killed so that nothing answers.
            using (Board b = new Board(chip: "51e"))
            {
                // The board stops answering; the line stays.
                Process.Start("kill", File.ReadLines(b.Name + ".pids").First(l => l.StartsWith("board")).Split(' ')[1]).WaitForExit();
                string shown = null;
                // Watches from another thread for Mono's message box. It reads the box's text and
                // presses its first button on the form's own thread through Invoke, so drv2e2 can
                // return.
                Thread answer = new Thread(() =>
                {
                    while (shown == null)
                    {
                        Thread.Sleep(100);
                        Form f;
                        // OpenForms can change while it is being walked; that enumeration error is
                        // skipped and tried again on the next pass.
                        try { f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm"); }
                        catch (InvalidOperationException) { continue; }
                        if (f != null) f.Invoke((Action)(() => { shown = Gui.Get<string>(f, "msgbox_text"); Gui.Get<Button[]>(f, "buttons")[0].PerformClick(); }));
                    }
                });
                // As a background thread, it does not keep the test process alive if no box ever
                // appears.
                answer.IsBackground = true;
                answer.Start();
                b.Pub.drv2e2(390);
                Assert.Equal("写入驱动失败", shown);
            }
        }

        [Fact]
        public void FlashWriteRetriesAfterRefusedImportAndGivesUpAfterTen()
        {
            byte[] data = new byte[4096];
            new Random(2).NextBytes(data);
            File.WriteAllBytes("retry.bin", data);
            // One refused import is retried and the write still succeeds with all 4096 bytes in
            // flash. With ten refusals, the command line reports ImportMemory Failed.
            using (Board b = new Board(env: "BOARD_REFUSE_IMPORTS=1"))
            using (Cli cli = new Cli(b.Pub))
            {
                Assert.Contains("Success", cli.Type("flash_write: retry.bin, 0, c0102000"));
                Assert.Equal(data, b.Read("flash", 0, 4096));
            }
            using (Board b = new Board(env: "BOARD_REFUSE_IMPORTS=10"))
            using (Cli cli = new Cli(b.Pub))
            {
                Assert.Contains("Error: ImportMemory Failed", cli.Type("flash_write: retry.bin, 0, c0102000"));
            }
        }

        [Fact]
        public void SerialBootRequestSendsJumpImage()
        {
            byte[] img = new byte[4096];
            new Random(3).NextBytes(img);
            // The jump file holds 200 random bytes, and the array is zero past them, so comparing
            // 4080 bytes of boot memory also checks the padding.
            Array.Clear(img, 200, 4096 - 200);
            Directory.CreateDirectory("FH61");
            File.WriteAllBytes("FH61/jump.hex", img.Take(200).ToArray());
            var ok = Gui.OK();
            using (Board b = new Board(env: "BOARD_UART_BOOT=1 BOARD_BOOT_IDLE=0.03", connect: false))
            {
                // Built with connect false, the port is opened only by set_port. That call must
                // send the jump image, close with its box, and then identify the chip as 52.
                b.Pub.set_port();
                Assert.True(Gui.Until(() => ok.HasExited));
                Assert.Equal(img.Take(4080), b.Read("boot", 0, 4080));
                Assert.Equal("52", b.Pub.isp.ispName);
            }
        }
    }
}
