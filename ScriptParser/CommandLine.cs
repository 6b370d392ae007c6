/*
 * Provides an interactive command console in a Windows Forms rich text box: the user types after a
 * '>' prompt, and Enter hands the typed text to a background thread that parses and runs it.
 * commandParser2 splits a line into an optional var declaration or assignment, a command name and
 * comma-separated parameters. commandExcuter2 dispatches on the name, mostly to the mypub helper,
 * and returns a string that the parser may store in the shared variable table. Script files and
 * the folder-wide test feed each line through the same parser on their own background threads,
 * ending a file at the first compare that yields Different. Output from worker threads is queued
 * to the UI thread with BeginInvoke, and startIndex is written only on the UI thread so the next
 * Enter reads just the new input.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;
using pubfunc;

namespace ScriptParser
{
    public partial class CommandLine : Form
    {
        /// <summary>
        /// Receives the port, DCI, flash, memory, SD card and compare calls, and its uartBuffer and
        /// uartReceivedData are cleared by reset; console and script threads use the same instance.
        /// </summary>
        public pub mypub = new pub();
        /// <summary>
        /// Text offset where the current command begins, just after the last '&gt;' prompt; Enter
        /// takes everything from here to the end as the command.
        /// </summary>
        int startIndex = 0;
        /// <summary>
        /// Command history for Up and Down. Enter appends each command to undoStack, Up moves
        /// entries from undoStack to redoStack, and Down moves them back.
        /// </summary>
        List<string> redoStack = new List<string>();
        List<string> undoStack = new List<string>();
        /// <summary>
        /// Built once, when the form is constructed, from the working directory at that moment;
        /// chipTest() runs the .test files found one folder level below it.
        /// </summary>
        string testPath = System.Environment.CurrentDirectory + @"\Test\Functional";
        /// <summary>
        /// Names rejected as command or variable names; Load adds only "var".
        /// </summary>
        List<string> keywordList = new List<string>();
        /// <summary>
        /// Variable table shared by the console and script threads, which is why it is a concurrent
        /// dictionary. runScript and both chipTest overloads clear it before each file, so a script
        /// starts with no variables.
        /// </summary>
        ConcurrentDictionary<string, string> variableList = new ConcurrentDictionary<string, string>();
        public CommandLine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filters typed characters, while KeyDown handles the keys themselves; the Backspace rule
        /// here matches the one in KeyDown.
        /// </summary>
        private void richTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows the Enter character so no line break enters the text; KeyDown runs the
            // command instead.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }

            // Typed '&' and '(' are swallowed as well, so neither can be entered from the
            // keyboard.
            if (e.KeyChar == '&')
            {
                e.Handled = true;
            }

            if (e.KeyChar == '(')
            {
                e.Handled = true;
            }

            if (e.KeyChar == (char)Keys.Back)
            {
                // Backspace works only when at least one character sits between the prompt and the
                // caret. Example: with the last '\n' at index 20, '>' is at 21; a caret at 22
                // gives 22 > 22, false, so the key is blocked, and after one typed character the
                // caret at 23 is allowed.
                if (richTextBox1.SelectionStart > (richTextBox1.Text.LastIndexOf("\n") + 2))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Writes a banner and the first prompt, then sets startIndex just after that prompt so the
        /// first Enter reads only what the user types.
        /// </summary>
        private void CommandLine_Load(object sender, EventArgs e)
        {
            this.richTextBox1.AppendText("CoolView Command Line");
            this.richTextBox1.AppendText(Environment.NewLine + ">");
            richTextBox1.SelectionStart = richTextBox1.TextLength;
            startIndex = richTextBox1.SelectionStart;

            keywordList.Add("var");
        }

        /// <summary>
        /// Handles Enter (run), Up and Down (history) and Backspace (prompt guard) in the console
        /// box.
        /// </summary>
        private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                // Everything after the prompt is the command, including text the user never
                // edited; an empty line still goes to the parser and the history.
                string cmd = richTextBox1.Text.Substring(startIndex);
                undoStack.Add(cmd);

                // Parsing and execution run off the UI thread so port waits and sleeps don't
                // freeze the window; control updates inside are queued with BeginInvoke.
                ThreadStart threadStart1 = delegate
                {
                    commandParser2(cmd);

                    // Posted after commandParser2 returns, and BeginInvoke callbacks run in
                    // posting order, so the new prompt follows the command's output. Example: for
                    // cls the queue holds the newline, the clear and then this prompt, so the box
                    // ends as ">" with startIndex 1.
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        //此处控件的操作。
                        this.richTextBox1.AppendText(">");
                        this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                        this.startIndex = richTextBox1.SelectionStart;
                    }
                   ));

                };

                Thread thread1 = new Thread(threadStart1);
                // A background thread does not keep the process alive once the form closes.
                thread1.IsBackground = true;
                // The apartment state must be set before Start.
                thread1.SetApartmentState(ApartmentState.STA);
                thread1.Start();
            }

            // Recalls the newest command: replaces the text after the prompt with the top of
            // undoStack and moves that entry onto redoStack. Example: undo [a,b,c] shows c and
            // leaves undo [a,b], redo [c]; a second Up shows b, leaving undo [a], redo [c,b].
            if (e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                if (undoStack.Count > 0)
                {
                    this.richTextBox1.Text = this.richTextBox1.Text.Remove(startIndex, this.richTextBox1.TextLength - startIndex);
                    richTextBox1.AppendText(undoStack[undoStack.Count - 1]);
                    redoStack.Add(undoStack[undoStack.Count - 1]);
                    undoStack.RemoveAt(undoStack.Count - 1);
                    richTextBox1.SelectionStart = richTextBox1.TextLength;
                }
            }

            // Needs at least two entries in redoStack. It shows the second-from-top entry and
            // moves the top back to undoStack; when one entry is left, that one is also moved and
            // redoStack is emptied. Example: from undo [a], redo [c,b], Down shows c, then undo
            // becomes [a,b,c] and redo [].
            if (e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                if (redoStack.Count > 1)
                {
                    this.richTextBox1.Text = this.richTextBox1.Text.Remove(startIndex, this.richTextBox1.TextLength - startIndex);
                    richTextBox1.AppendText(redoStack[redoStack.Count - 2]);
                    undoStack.Add(redoStack[redoStack.Count - 1]);
                    redoStack.RemoveAt(redoStack.Count - 1);
                    richTextBox1.SelectionStart = richTextBox1.TextLength;
                    if (redoStack.Count == 1)
                    {
                        undoStack.Add(redoStack[redoStack.Count - 1]);
                        redoStack.Clear();
                    }
                }
            }

            // Same prompt guard as in KeyPress, applied to the key event.
            if (e.KeyCode == Keys.Back)
            {
                if (richTextBox1.SelectionStart > (richTextBox1.Text.LastIndexOf("\n") + 2))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Parses one line and runs it, returning the command's result string, or a line break for
        /// an empty line. Console input, runScript and chipTest call it on worker threads.
        /// </summary>
        public string commandParser2(string cmd)
        {
            // Queued first so any output from the command starts on a new line below the echoed
            // input.
            this.BeginInvoke(new EventHandler((e, s) =>
            {
                this.richTextBox1.AppendText(Environment.NewLine);
            }));

            string ret = "";

            // This strips a trailing "//" comment only when the text before it contains nothing
            // but whitespace, commas, '=' and the listed characters. Group 1 keeps that text, so a
            // line holding only a comment reduces to leading whitespace.
            Regex r0 = new Regex(@"(^[\t\s]*[a-zA-Z0-9:\\._><,=\s]*)(//[\s\S]*)");//comment
            // The pattern is anchored with ^, so this loop runs at most once.
            for (Match m0 = r0.Match(cmd); m0.Success; m0 = m0.NextMatch())
            {
                cmd = m0.Groups[1].ToString();
            }

            // An empty line returns here and the command regex never runs.
            if (cmd == string.Empty)
            {
                return Environment.NewLine;
            }

            // Group 1 is leading whitespace, group 2 "var" plus whitespace, group 4 the assigned
            // variable, group 6 the command and group 8 the parameters after a colon. Example:
            // "var x = uart_send: 55aa, 4" gives group 2 "var ", group 4 "x", group 6 "uart_send"
            // and group 8 "55aa, 4". Without a colon, parameters cannot follow, so "print x" does
            // not match.
            Regex r = new Regex(@"(^[\s\t]*)(var[\s]+)*(([a-zA-Z][a-zA-Z0-9]*)([\s]*=[\s]*))*([a-zA-Z][a-zA-Z0-9_]*)(:[\s]*)*(([a-zA-Z0-9:\\\\._><]+[\s]*,[\s]*)*([a-zA-Z0-9:\\\\.><_]+))?[\s]*$");
            // Anchored at both ends, so at most one match; a line that does not match runs nothing
            // and returns an empty string.
            for (Match m = r.Match(cmd); m.Success; m = m.NextMatch())
            {

                string variableName = m.Groups[4].ToString();
                string functionName = m.Groups[6].ToString();

                // A keyword used as the command name is reported and not executed, leaving ret
                // empty for the storage step below.
                if (keywordList.Contains(functionName))
                {
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        this.richTextBox1.AppendText("Invalid token at '" + functionName + "': Method name is a keyword." + Environment.NewLine);
                    }));
                }
                else
                {
                    // The command runs before the declaration checks, so a declaration rejected
                    // below has still executed its command.
                    ret = commandExcuter2(functionName, m.Groups[8].ToString());
                }

                // Group 2 keeps the whitespace after var, whether one space, several or a tab.
                if (m.Groups[2].ToString().Trim() == "var")
                {
                    // Here continue just ends the single-match loop, so nothing is stored.
                    if (keywordList.Contains(variableName))
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Invalid token at '" + variableName + "': Variable name is a keyword." + Environment.NewLine);
                        }));
                        continue;
                    }

                    // A var declaration may not redeclare a name; plain assignment below may
                    // overwrite.
                    if (variableList.ContainsKey(variableName))
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Variable '" + variableName + "' is already defined" + Environment.NewLine);
                        }));
                        continue;
                    }
                    else
                    {
                        // Declared values have CRLF removed, so "var x = uart_received: 2" stores
                        // the reply without the line break that commandExcuter2 appends.
                        variableList.TryAdd(variableName, ret.Replace("\r\n", ""));
                    }
                }
                else if (m.Groups[2].ToString() == string.Empty)
                {
                    // A line without var stores its result under group 4 with CRLF kept,
                    // overwriting any earlier value; with no "name =" part that name is empty.
                    variableList[variableName] = ret;
                }
            }


            return ret;
        }
        

        /// <summary>
        /// Runs one named command with its comma-separated parameters. A missing parameter raises
        /// IndexOutOfRangeException, which is reported as a parameter-count error (and makes a
        /// compare Different). Numeric parameters go through Convert.ToInt32, so non-numeric text
        /// raises a FormatException, which is reported as an invalid parameter.
        /// </summary>
        public string commandExcuter2(string command, string param)
        {
            string ret = "";

            // An empty command name returns before the parameters are split.
            if (command == string.Empty)
            {
                return "";
            }
            // Splitting never yields an empty array: an empty param gives one empty element, so
            // paramArray[0] exists even with no parameters. Example: "" gives [""], and "a, b"
            // gives ["a", " b"] before trimming.
            string[] paramArray = param.Split(new char[] { ',' });

            for (int i = 0; i < paramArray.Length; i++)
            {
                paramArray[i] = paramArray[i].Trim();
            }
            try
            {
                switch (command)
                {
                    case "help":
                        // Prints the usage table on the UI thread; the name column is padded to 25
                        // characters and the parameter column to 40.
                        this.BeginInvoke(new EventHandler((e, s) => //跨线程操作，在主线程中操作
                        {
                            //此处控件的操作。
                            this.richTextBox1.AppendText(
                            Environment.NewLine + "\thelp".PadRight(25, ' ') + "None".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Help" + Environment.NewLine
                            + "\tset_uart".PadRight(25, ' ') + "port name, baudrate, stop bits".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Change port properties" + Environment.NewLine
                            + "\tuart_send".PadRight(25, ' ') + "command, receivedLength".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Send bytes via UART" + Environment.NewLine
                            + "\tuart_received".PadRight(25, ' ') + "receivedLength".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Received bytes via UART" + Environment.NewLine
                            + "\tdci_cmd".PadRight(25, ' ') + "p0, p1, p2, p3, command".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Send DCI Command" + Environment.NewLine
                            + "\tflash_write".PadRight(25, ' ') + "filepath, flash address, buffer address".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Write Flash" + Environment.NewLine
                            + "\tflash_read".PadRight(25, ' ') + "filepath, size in Kb, flash address, buffer address".PadRight(40, ' ') + Environment.NewLine + "\tDescription: Read Flash" + Environment.NewLine
                            + "\tmemory_write".PadRight(25, ' ') + "filepath, memory address".PadRight(40, ' ') + "Write Memory" + Environment.NewLine + "\tDescription: Read Flash" + Environment.NewLine
                            + "\tmemory_read".PadRight(25, ' ') + "filepath, size in Kb, memory address".PadRight(40, ' ') + "Read Memory" + Environment.NewLine + "\tDescription: Read Flash" + Environment.NewLine
                            + "\twrite_reg_from_file".PadRight(25, ' ') + "filepath, memory address".PadRight(40, ' ') + "Write Memory using Register Write Command" + Environment.NewLine
                            + "\tprint".PadRight(25, ' ') + "variable name".PadRight(40, ' ') + "print variable value" + Environment.NewLine
                            + "\tcompare".PadRight(25, ' ') + "param0, param1".PadRight(40, ' ') + "Compare two value, you can also compare binary file using compare: FILE<filepath>, FILE<filepath>"
                            + Environment.NewLine
                            );
                        }));
                        return "";

                    case "uart_send":
                        // The result gets a CRLF appended, on every runtime, so it can be printed
                        // directly; compare strips that CRLF again before comparing stored values.
                        ret = mypub.op_port(paramArray[0], Convert.ToInt32(paramArray[1])) + "\r\n";
                        // The lambda runs later on the UI thread but reads ret and paramArray,
                        // which are not changed after this point.
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Send: " + paramArray[0] + ", Received: " + ret);
                        }));
                        return ret;

                    case "uart_received":
                        // Same as uart_send with an empty command, only reading the requested
                        // number of bytes; the result also ends with CRLF.
                        ret = mypub.op_port("", Convert.ToInt32(paramArray[0])) + "\r\n";
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Received: " + ret);
                        }));
                        return ret;

                    case "dci_cmd":
                        // All five parameters must parse as integers; the fifth is echoed as the
                        // sent command.
                        mypub.dciControl(Convert.ToInt32(paramArray[0]), Convert.ToInt32(paramArray[1]),
                        Convert.ToInt32(paramArray[2]), Convert.ToInt32(paramArray[3]), Convert.ToInt32(paramArray[4]));
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Send: " + paramArray[4] + Environment.NewLine);
                        }));
                        return "";

                    case "print":
                        // The variable is looked up when the UI callback runs, not when print is
                        // parsed; the stored value is printed as-is, with no added line break.
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            if (variableList.ContainsKey(paramArray[0]))
                            {
                                richTextBox1.AppendText(variableList[paramArray[0]]);
                            }
                            else
                            {
                                richTextBox1.AppendText("Variable '" + paramArray[0] + "' does not exist" + Environment.NewLine);
                            }
                        }));
                        return "";

                    case "compare":
                        // Each argument is either a variable name, whose stored value is used, or
                        // literal text. Example: with x stored as "abc", "compare: x, abc"
                        // compares "abc" with "abc" and returns Same.
                        string param0 = paramArray[0].Replace("\r\n","");
                        string param1 = paramArray[1].Replace("\r\n", "");
                        if (variableList.ContainsKey(paramArray[0]))
                        {
                            param0 = variableList[paramArray[0]].Replace("\r\n","");
                        }
                        if (variableList.ContainsKey(paramArray[1]))
                        {
                            param1 = variableList[paramArray[1]].Replace("\r\n", "");
                        }
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            richTextBox1.AppendText("Compare '" + param0 + "' with '" + param1 + "'" + Environment.NewLine);
                        }));

                        // The returned "Same" or "Different" is what the script loops test to
                        // decide Pass or Fail.
                        if (mypub.compare(param0, param1))
                        {
                            ret = "Same";
                            this.BeginInvoke(new EventHandler(delegate
                            {
                                richTextBox1.AppendText("Compare Result: Same" + Environment.NewLine);
                            }));
                        }
                        else
                        {
                            ret = "Different";
                            this.BeginInvoke(new EventHandler(delegate
                            {
                                richTextBox1.AppendText("Compare Result: Different" + Environment.NewLine);
                            }));
                        }
                        return ret;

                    case "bin2flash":
                        // Runs to completion on the worker thread and only then reports Finished.
                        mypub.bin2flash(paramArray[0], paramArray[1], paramArray[2]);
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Finished" + Environment.NewLine);
                        }));
                        return "";
                    case "bin2firmware":
                        mypub.bin2firmware(paramArray[0], paramArray[1], paramArray[2]);
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText("Finished" + Environment.NewLine);
                        }));
                        return "";
                    case "write_reg_from_file":
                        // The address is left-padded with zeros to 8 characters, so "1000" becomes
                        // "00001000". The control itself is passed to the helper, and this case
                        // writes nothing here.
                        mypub.write_reg_from_file(paramArray[0], paramArray[1].PadLeft(8, '0'), richTextBox1);
                        return "";
                    case "flash_write":
                        // The constant 4096 is passed unchanged; the file path, flash address and
                        // buffer address come from the parameters.
                        mypub.write_flash(paramArray[0], 4096, paramArray[1], paramArray[2], richTextBox1);
                        return "";
                    case "flash_read":
                        // The size is given in Kb and converted to bytes, so "4" becomes 4096; a
                        // non-numeric size raises FormatException.
                        mypub.read_flash(paramArray[0], Convert.ToInt32(paramArray[1]) * 1024, 4096, paramArray[2], paramArray[3], richTextBox1);
                        return "";
                    case "memory_write":
                        mypub.write_memory(paramArray[0], 4096, paramArray[1], richTextBox1);
                        return "";
                    case "memory_read":
                        mypub.read_memory(paramArray[0], Convert.ToInt32(paramArray[1]) * 1024, 4096, paramArray[2], richTextBox1);
                        return "";
                    case "sdcard_read":
                        mypub.read_sdcard(paramArray[0], Convert.ToInt32(paramArray[1]) * 1024, 4096, paramArray[2], paramArray[3], richTextBox1);
                        return "";
                    case "sdcard_write":
                        mypub.write_sdcard(paramArray[0], 4096, paramArray[1], paramArray[2], richTextBox1);
                        return "";
                    case "set_uart":
                        mypub.set_uart(paramArray[0], paramArray[1], paramArray[2]);
                        return "";
                    case "test":
                        chipTest();
                        return "";
                    case "cls":
                        this.BeginInvoke(new EventHandler((e, s) => //跨线程操作，在主线程中操作
                        {
                            //此处控件的操作。
                            this.richTextBox1.Text = "";
                        }));
                        return "";
                    case "jump":
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            // Builds the port command from "80" and the address padded to 8
                            // characters, so "1000" becomes "8000001000", and reports Jumped only
                            // if the reply equals "ee". The port exchange runs inside this UI
                            // callback, on the UI thread.
                            if (mypub.op_port("80" + paramArray[0].PadLeft(8, '0'), 1) == "ee")
                            {
                                this.richTextBox1.AppendText("Jumped!" + Environment.NewLine);
                            }
                            else
                            {
                                this.richTextBox1.AppendText("Failed!" + Environment.NewLine);
                            }
                        }));
                        return "";
                    case "wait":
                        // Blocks the calling worker thread for the given number of milliseconds,
                        // which pauses a running script between lines.
                        Thread.Sleep(Convert.ToInt32(paramArray[0]));
                        return "";
                    case "reset":
                        // After sending, waits one second and then empties both receive stores in
                        // mypub so later reads start fresh.
                        mypub.op_port("75", 0);
                        Thread.Sleep(1000);
                        mypub.uartBuffer.Clear();
                        mypub.uartReceivedData.Clear();
                        return "";

                    case "run":
                        // Starts the script on its own thread and returns at once, so the caller
                        // does not wait for it; that script prints its own result and prompt when
                        // done.
                        runScript(paramArray[0]);
                        return "";


                    default:
                        // An unknown name is reported, and an empty string is returned.
                        this.BeginInvoke(new EventHandler((e, s) => //跨线程操作，在主线程中操作
                        {
                            //此处控件的操作。
                            this.richTextBox1.AppendText("Error: Not A Command" + Environment.NewLine + Environment.NewLine);
                        }));
                        return "";

                }
            }
            catch (IndexOutOfRangeException)
            {
                this.BeginInvoke(new EventHandler((ee, s) => //跨线程操作，在主线程中操作
                {
                    //此处控件的操作。
                    this.richTextBox1.AppendText("Error: Invalid Number of Parameters" + Environment.NewLine);
                }));
                // A compare with a missing argument counts as Different, so a script using it
                // fails.
                return command == "compare" ? "Different" : "";
            }
            catch (FormatException)
            {
                this.BeginInvoke(new EventHandler((ee, s) => //跨线程操作，在主线程中操作
                {
                    //此处控件的操作。
                    this.richTextBox1.AppendText("Error: Invalid Parameter" + Environment.NewLine);
                }));
                return "";
            }
            catch (NullReferenceException)
            {
                // Reported with the same message as a parameter-count error.
                this.BeginInvoke(new EventHandler((ee, s) => //跨线程操作，在主线程中操作
                {
                    //此处控件的操作。
                    this.richTextBox1.AppendText("Error: Invalid Number of Parameters" + Environment.NewLine);
                }));
                return "";
            }

        }

        /// <summary>
        /// Runs one script file line by line on a new background thread and reports Pass or Fail
        /// with a fresh prompt. Missing files are reported without running anything.
        /// </summary>
        private void runScript(string path)
        {
            ThreadStart threadStart1 = delegate
            {

                string ret = "";

                bool success = true;

                // Every run starts with an empty variable table; a nested run inside a script
                // clears the same table while the outer script continues.
                variableList.Clear();
                string[] pathStrArray = path.Split(new char[] { '\\' });
                // The test name is the last segment after a backslash, e.g. "C:\\Scripts\\a.test"
                // gives "a.test".
                string testName = pathStrArray[pathStrArray.Length - 1];
                if (!File.Exists(path))
                {
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        this.richTextBox1.AppendText(testName + " Not Found" + Environment.NewLine);
                        // a fresh prompt, as after Pass or Fail below
                        this.richTextBox1.AppendText(">");
                        this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                        this.startIndex = richTextBox1.SelectionStart;
                    }));
                    return;
                }
                else
                {
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        this.richTextBox1.AppendText(testName + " Start..." + Environment.NewLine);
                    }));

                    FileStream myFs = new FileStream(path, FileMode.Open);
                    StreamReader sr = new StreamReader(myFs);
                    int count = 0;
                    // Each line is echoed after a '>' and run synchronously on this thread, so a
                    // wait line delays the next one.
                    while (sr.Peek() >= 0)
                    {
                        string s = sr.ReadLine();
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText(">" + s);
                        }));
                        ret = commandParser2(s);
                        // The raw line text is checked, so a line mentioning compare anywhere,
                        // even inside a comment, is tested; a Different result ends the file as
                        // Fail.
                        if (s.Contains("compare") && ret.Contains("Different"))
                        {
                            success = false;
                            break;
                        }
                        count++;

                    }

                    // Queued after all the line output, so the verdict and prompt appear last and
                    // startIndex moves past them.
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        if (success)
                        {
                            this.richTextBox1.AppendText(testName + " Pass" + Environment.NewLine + Environment.NewLine);
                        }
                        else
                        {
                            this.richTextBox1.AppendText(testName + " Fail" + Environment.NewLine + Environment.NewLine);
                        }
                        this.richTextBox1.AppendText(">");
                        this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                        this.startIndex = richTextBox1.SelectionStart;
                    }));

                    sr.Close();
                    myFs.Close();

                    return;
                }

            };

            Thread thread1 = new Thread(threadStart1);
            thread1.IsBackground = true;
            thread1.SetApartmentState(ApartmentState.STA);
            thread1.Start();

        }

        /// <summary>
        /// Runs a single given file the same way as runScript but without the existence check, so a
        /// missing file makes the FileStream constructor throw.
        /// </summary>
        private void chipTest(string path)
        {
            ThreadStart threadStart1 = delegate
            {

                string ret = "";

                bool success = true;

                variableList.Clear();
                string[] pathStrArray = path.Split(new char[] { '\\' });
                string testName = pathStrArray[pathStrArray.Length - 1];
                this.BeginInvoke(new EventHandler(delegate
                {
                   this.richTextBox1.AppendText(testName + " Start..." + Environment.NewLine);
                }));

                FileStream myFs = new FileStream(path, FileMode.Open);
                StreamReader sr = new StreamReader(myFs);
                int count = 0;
                while (sr.Peek() >= 0)
                {
                    string s = sr.ReadLine();
                    this.BeginInvoke(new EventHandler(delegate
                    {
                        this.richTextBox1.AppendText(">"+s);
                    }));
                    ret = commandParser2(s);
                    if (s.Contains("compare") && ret.Contains("Different"))
                    {
                        success = false;
                        break;
                    }
                    count++;

                }

                this.BeginInvoke(new EventHandler(delegate
                {
                    if (success)
                    {
                        this.richTextBox1.AppendText(testName + " Pass" + Environment.NewLine + Environment.NewLine);
                    }
                    else
                    {
                        this.richTextBox1.AppendText(testName + " Fail" + Environment.NewLine + Environment.NewLine);
                    }
                    this.richTextBox1.AppendText(">");
                    this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                    this.startIndex = richTextBox1.SelectionStart;
                }));

                sr.Close();
                myFs.Close();

            };

            Thread thread1 = new Thread(threadStart1);
            thread1.IsBackground = true;
            thread1.SetApartmentState(ApartmentState.STA);
            thread1.Start();

        }

        /// <summary>
        /// Runs every .test file in each immediate subfolder of testPath, one after another on a
        /// single background thread; files directly in testPath are not run.
        /// </summary>
        private void chipTest()
        {
            // This check runs on the caller's thread, which is the command worker when reached
            // from the test command, so the message goes through BeginInvoke.
            if (!Directory.Exists(testPath))
            {
                this.richTextBox1.BeginInvoke(new EventHandler(delegate
                {
                    this.richTextBox1.AppendText("'" + testPath + "' does not exist" + Environment.NewLine);
                }));
                return;
            }

            ThreadStart threadStart1 = delegate
            {
                string ret = "";
                FileStream myFs = null;
                StreamReader sr = null;

                // Only one level is searched: each subfolder's files are listed, but deeper
                // folders are not.
                string[] testFamilyDirectories = Directory.GetDirectories(testPath);
                foreach (var testFamily in testFamilyDirectories)
                {
                    string[] testFiles = Directory.GetFiles(testFamily, "*.test");


                    foreach (var test in testFiles)
                    {
                        // Each file gets its own verdict and an empty variable table; a failing
                        // file stops only itself, and the loop goes on to the next file.
                        bool success = true;
                        variableList.Clear();
                        string[] pathStrArray = test.Split(new char[] { '\\' });
                        string testName = pathStrArray[pathStrArray.Length - 1];
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            this.richTextBox1.AppendText(testName + " Start..." + Environment.NewLine);
                        }));

                        myFs = new FileStream(test, FileMode.Open);
                        sr = new StreamReader(myFs);
                        int count = 0;
                        while (sr.Peek() >= 0)
                        {
                            string s = sr.ReadLine();
                            this.BeginInvoke(new EventHandler(delegate
                            {
                                this.richTextBox1.AppendText(">" + s);
                            }));
                            ret = commandParser2(s);
                            // Same Fail rule as runScript: a line containing compare whose result
                            // contains Different.
                            if (s.Contains("compare") && ret.Contains("Different"))
                            {
                                success = false;
                                break;
                            }
                            count++;

                        }

                        this.BeginInvoke(new EventHandler(delegate
                        {
                            if (success)
                            {
                                this.richTextBox1.AppendText(testName + " Pass" + Environment.NewLine + Environment.NewLine);
                            }
                            else
                            {
                                this.richTextBox1.AppendText(testName + " Fail" + Environment.NewLine + Environment.NewLine);
                            }
                            this.richTextBox1.AppendText(">");
                            this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                            this.startIndex = richTextBox1.SelectionStart;
                        }));
                        // Each file's reader is closed before the next file is opened, reusing the
                        // same two locals.
                        sr.Close();
                        myFs.Close();
                    }
                }

            };
            Thread thread1 = new Thread(threadStart1);
            thread1.IsBackground = true;
            thread1.SetApartmentState(ApartmentState.STA);
            thread1.Start();
        }

    }
}
