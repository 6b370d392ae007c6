/*
 * Lets tests type lines into a CommandLine window and read back what each line appended to its
 * rich text box. CommandLineTests opens a fresh window with no board for every test, so it sticks
 * to commands that work on files, variables and the parser. It checks bin2flash and bin2firmware
 * output files, compare's return value, argument errors, variables and the print command. Through
 * reflection, it also calls an older Command parser and the private Enter-key handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ScriptParser;
using Xunit;

namespace tests
{
    /// <summary>The command line window, typed into as its Enter key does.</summary>
    public sealed class Cli : IDisposable
    {
        public readonly CommandLine Window = new CommandLine();
        /// <summary>
        /// Searched for by name on every access, nested controls included; the [0] throws if the
        /// window has no richTextBox1.
        /// </summary>
        public RichTextBox Box { get { return (RichTextBox)Window.Controls.Find("richTextBox1", true)[0]; } }

        /// <summary>
        /// Without a board, the window keeps its own mypub. Show gives the window a handle, which
        /// the BeginInvoke calls pumped by Type need.
        /// </summary>
        public Cli(pubfunc.pub board = null)
        {
            if (board != null) Window.mypub = board;
            Window.Show();
        }

        // Runs one line through the window's parser, lets the queued BeginInvoke calls reach the
        // text box, and returns what the line printed.
        public string Type(string line)
        {
            // Text already in the box is excluded, so only what this line appended is returned.
            int start = Box.TextLength;
            Window.commandParser2(line);
            // Twenty passes is a fixed bound, not a wait for completion; output queued later than
            // that is missed, which is why slower commands are awaited with Gui.Until.
            for (int i = 0; i < 20; i++) Application.DoEvents();
            return Box.Text.Substring(start);
        }

        public void Dispose()
        {
            Window.Close();
        }
    }

    public class CommandLineTests : IDisposable
    {
        readonly Cli cli = new Cli();
        readonly CommandLine cl;

        public CommandLineTests()
        {
            cl = cli.Window;
        }

        public void Dispose()
        {
            cli.Dispose();
        }

        string Type(string line)
        {
            return cli.Type(line);
        }

        [Fact]
        public void Bin2flashWritesHeaderAndImage()
        {
            byte[] img = { 0x80, 0x90, 0x01, 0x02, 0x03 };
            File.WriteAllBytes("img_flash.bin", img);
            File.Delete("out_flash.bin");
            // The third argument holds two hex addresses, 1000 and 2000, separated by a backslash
            // (written as an escaped pair in C#).
            Type("bin2flash: img_flash.bin, out_flash.bin, 1000\\2000");
            byte[] o = File.ReadAllBytes("out_flash.bin");
            // The 512-byte header starts with a fixed 8-byte signature, keeps the address count 2
            // at 16 and the addresses at 20 and 24, then the image length at 304 and the first
            // address again at 312; the image follows at 512.
            Assert.Equal(512 + img.Length, o.Length);
            Assert.Equal(new byte[] { 0xf8, 0xc9, 0xb7, 0xa4, 0x31, 0x36, 0x48, 0x46 }, o.Take(8));
            Assert.Equal(2, BitConverter.ToInt32(o, 16));
            Assert.Equal(0x1000, BitConverter.ToInt32(o, 20));
            Assert.Equal(0x2000, BitConverter.ToInt32(o, 24));
            Assert.Equal(img.Length, BitConverter.ToInt32(o, 304));
            Assert.Equal(0x1000, BitConverter.ToInt32(o, 312));
            Assert.Equal(0x16, o[316]);
            Assert.Equal(img, o.Skip(512));
        }

        [Fact]
        public void Bin2firmwareWritesHeaderAndImage()
        {
            byte[] img = { 0xff, 0xff, 0x03 };
            File.WriteAllBytes("img_fw.bin", img);
            File.Delete("out_fw.bin");
            Type("bin2firmware: img_fw.bin, out_fw.bin, 10003f00");
            byte[] o = File.ReadAllBytes("out_fw.bin");
            // The 64-byte header keeps the image length at 48 and the hex load address 10003f00 at
            // 56, with byte 60 set to 1; the image follows unchanged.
            Assert.Equal(64 + img.Length, o.Length);
            Assert.Equal(img.Length, BitConverter.ToInt32(o, 48));
            Assert.Equal(0x10003f00, BitConverter.ToInt32(o, 56));
            Assert.Equal(0x01, o[60]);
            Assert.Equal(img, o.Skip(64));
        }

        [Fact]
        public void CompareFilesSameAndDifferent()
        {
            File.WriteAllBytes("cmp_a.bin", new byte[] { 1, 2, 3 });
            File.WriteAllBytes("cmp_b.bin", new byte[] { 1, 2, 3 });
            File.WriteAllBytes("cmp_c.bin", new byte[] { 1, 2, 4 });
            // commandParser2 returns the command's result, so compare can be checked directly.
            // FILE<...> makes compare use the named files' contents, which is why two differently
            // named files compare as Same.
            Assert.Equal("Same", cl.commandParser2("compare: FILE<cmp_a.bin>, FILE<cmp_b.bin>"));
            Assert.Equal("Different", cl.commandParser2("compare: FILE<cmp_a.bin>, FILE<cmp_c.bin>"));
        }

        [Fact]
        public void CompareRunsBeforeATrailingComment()
        {
            // The command still runs and returns its result when a // comment follows its
            // arguments.
            Assert.Equal("Different", cl.commandParser2("compare: 1, 2 // they differ"));
        }

        [Fact]
        public void WaitWithoutANumberIsAnError()
        {
            // A non-numeric argument and a missing one both print the same error.
            Assert.Contains("Error: Invalid Parameter", Type("wait: x"));
            Assert.Contains("Error: Invalid Parameter", Type("wait"));
        }

        // The older parser, Command, writes to the text box it is given.
        static object Call(object command, string method, params object[] args)
        {
            // Invokes a public instance method by name; GetMethod throws AmbiguousMatchException
            // if that name is overloaded.
            return command.GetType().GetMethod(method).Invoke(command, args);
        }

        static object OlderParser(TextBox tb)
        {
            // Command is looked up by its full name in CommandLine's assembly and built with the
            // TextBox as its only constructor argument.
            return Activator.CreateInstance(typeof(CommandLine).Assembly.GetType("ScriptParser.Command"), tb);
        }

        [Fact]
        public void OlderParserComparesVariablesAfterCommaAndSpace()
        {
            object c = OlderParser(new TextBox());
            Call(c, "commandParser2", "var a = compare: 1, 1");
            Call(c, "commandParser2", "var b = compare: 2, 2");
            // a and b each hold Same, and compare resolves both names to their values, so the
            // space after the comma must not stop b from being found.
            Assert.Equal("Same", Call(c, "commandExcuter2", "compare", "a, b"));
        }

        [Fact]
        public void OlderParserReportsANonNumericLength()
        {
            TextBox tb = new TextBox();
            // The older parser reports errors into the given TextBox, so the box's text is checked
            // rather than a return value.
            Call(OlderParser(tb), "commandExcuter2", "uart_received", "x");
            Assert.Contains("Error: Invalid Parameter", tb.Text);
        }

        [Fact]
        public void VarThenPrint()
        {
            // var stores compare's result under a; printing a name never set reports that name.
            Type("var a = compare: 5, 5");
            Assert.Contains("Same", Type("print: a"));
            Assert.Contains("Variable 'b' does not exist", Type("print: b"));
        }

        // Typed after the prompt and sent with Enter, as a user does: after a script that is not found, the next command runs.
        [Fact]
        public void MissingScriptGivesThePromptBack()
        {
            Action<string> enter = line =>
            {
                cli.Box.AppendText(line);
                // The handler is private, so it is found with NonPublic binding flags; it gets the
                // box as its sender, as a real key press would.
                cl.GetType().GetMethod("richTextBox1_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cl, new object[] { cli.Box, new KeyEventArgs(Keys.Return) });
            };
            enter("run: nosuch.txt");
            Assert.True(Gui.Until(() => cli.Box.Text.Contains("nosuch.txt Not Found")));
            // This wait is not asserted, so help is sent even if the third prompt is not seen in
            // time.
            Gui.Until(() => cli.Box.Text.Count(c => c == '>') == 3);   // the first prompt, Enter's and the script's
            enter("help");
            // until Enter's own prompt after help: its thread is then done with the window, which closes after the test
            Assert.True(Gui.Until(() => cli.Box.Text.Count(c => c == '>') > 3 && cli.Box.Text.EndsWith(">")));
            Assert.Contains("Description: Help", cli.Box.Text);
        }

        [Fact]
        public void UnknownNameIsNoCommand()
        {
            Assert.Contains("Error: Not A Command", Type("frobnicate"));
        }
    }
}
