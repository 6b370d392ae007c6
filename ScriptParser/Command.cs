/*
 * Runs a small line-based script language for hardware commands and shows the results in a
 * WinForms TextBox. commandParser2 matches a line against one regular expression, which splits it
 * into an optional "var", an assignment target, a command name and comma-separated parameters. It
 * passes the command name and the raw parameter text to commandExcuter2, which dispatches through
 * a switch, writes messages to the text box and returns a result string. That result is stored in
 * the shared variableList under the assigned name, so later print and compare lines can read it.
 * chip_test sends every line of the *.test files back through commandParser2, and commandParser
 * with commandExcuter form a separate colon-split path that returns its text instead of writing
 * it.
 */
using System;
using System.Collections.Generic;
using pubfunc;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;

namespace ScriptParser
{
    internal class Command
    {
        /// <summary>
        /// Device calls (op_port, dciControl) and the value check in compare all go through this
        /// one shared instance.
        /// </summary>
        public pub mypub = new pub();
        /// <summary>
        /// commandExcuter2 writes its output here, and only the TextBox constructor sets it, so
        /// with the parameterless constructor it stays null.
        /// </summary>
        private TextBox currTb;
        /// <summary>
        /// This is evaluated when the object is built, so a later change of the working directory
        /// does not change the folder that chipTest reads.
        /// </summary>
        private string testPath = Environment.CurrentDirectory + "\\ChipTest\\";
        /// <summary>
        /// Names that may not be used as a command or a variable name; "var" is its only entry.
        /// </summary>
        private List<string> keywordList = new List<string>();
        /// <summary>
        /// Maps a script variable name to the result string of the command assigned to it; it lives
        /// as long as this object, so definitions carry across lines and across test files.
        /// </summary>
        private Dictionary<string, string> variableList = new Dictionary<string, string>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public Command()
        {
            keywordList.Add("var");
        }

        public Command(TextBox tb)
        {
            currTb = tb;
            keywordList.Add("var");
        }

        /// <summary>
        /// Returns a folder-missing message, or the gathered error text of every line plus a
        /// "finished." line for each file processed.
        /// </summary>
        private string chipTest()
        {
            string rtn = "";
            if (!Directory.Exists(testPath))
            {
                rtn = "'" + testPath + "' does not exist";
            }
            else
            {
                FileStream fs = null;
                StreamReader sr = null;
                // Only files ending in .test directly inside the folder are read, in the order
                // GetFiles returns them.
                string[] testFiles = Directory.GetFiles(testPath, "*.test");
                foreach (string file in testFiles)
                {
                    fs = new FileStream(file, FileMode.Open);
                    sr = new StreamReader(fs);
                    int i = 0;
                    try
                    {
                        while (sr.Peek() >= 0)
                        {
                            string oneLine = sr.ReadLine();
                            // commandParser2 returns only error text, so that is all that is
                            // gathered here, while command output goes straight to the text box.
                            rtn += commandParser2(oneLine);
                            i++;
                        }
                    }
                    finally
                    {
                        // The finally block closes each file even when parsing a line throws,
                        // before the exception leaves chipTest.
                        sr.Close();
                        fs.Close();
                    }
                    rtn = rtn + Environment.NewLine + file + " finished.";
                }
            }
            return rtn;
        }

        /// <summary>
        /// Splits "command: p1, p2" at colons and hands the pieces to commandExcuter.
        /// </summary>
        private string commandParser(string cmd)
        {
            string command = "";
            string param = "";
            string[] paramArray = null;
            // Only the first two pieces are used, so "uart_send: 55AA:3" gives param "55AA" and
            // drops "3".
            string[] cmdArray = cmd.Split(':');
            if (cmdArray.Length > 0)
            {
                command = cmdArray[0].Trim();
            }
            if (cmdArray.Length > 1)
            {
                param = cmdArray[1].Trim();
                paramArray = param.Split(',');
                foreach (string oneParam in paramArray)
                {
                    oneParam.Trim();
                }
            }

            // With no colon, paramArray stays null, so any command that reads a parameter throws
            // NullReferenceException, which commandExcuter reports as a wrong parameter count.
            return commandExcuter(command, paramArray);
        }

        /// <summary>
        /// Parses one script line, runs its command and records the result in variableList; it
        /// returns only error text, and command output goes to the text box.
        /// </summary>
        public string commandParser2(string cmd)
        {
            string rtn = "";
            string rtn2 = "";

            // For "var x = uart_send: 55AA, 4", group 2 is "var ", group 4 is "x", group 6 is
            // "uart_send" and group 8 is "55AA, 4". Parameters may hold letters, digits, colons,
            // backslashes, dots and angle brackets.
            Regex regexWhole = new Regex(@"(^[\s\t]*)(var[\s]+)*(([a-zA-Z][a-zA-Z0-9]*)([\s]*=[\s]*))*([a-zA-Z][a-zA-Z0-9_]*)(:[\s]*)*(([a-zA-Z0-9:\\.><]+[\s]*,[\s]*)*([a-zA-Z0-9:\\.><]+))?[\s]*$");
            Match m = regexWhole.Match(cmd);
            // Because ^ without RegexOptions.Multiline matches only at the start of the input,
            // NextMatch finds nothing more, so the body runs at most once per line.
            while (m.Success)
            {
                string variableName = m.Groups[4].ToString();
                string commandName = m.Groups[6].ToString();
                // A bare "var" has no whitespace after it, so it matches as the command name in
                // group 6 and is rejected here.
                if (keywordList.Contains(commandName))
                {
                    rtn2 = Environment.NewLine + "Invalid token at '" + commandName + "': Method name is a keyword.";
                }
                else
                {
                    // The command runs before the variable checks below, so its device calls and
                    // text box output happen even when the assignment is then rejected.
                    rtn = commandExcuter2(commandName, m.Groups[8].ToString());
                }
                // Group 2 keeps the whitespace that followed "var", whether one space, several or a
                // tab.
                if (m.Groups[2].ToString().Trim() == "var")
                {
                    if (keywordList.Contains(variableName))
                    {
                        rtn2 = Environment.NewLine + "Invalid token at '" + variableName + "': Variable name is a keyword.";
                    }
                    else
                    {
                        // A second "var" for the same name keeps the first stored value and
                        // reports an error, though the command has already run.
                        if (variableList.ContainsKey(variableName))
                        {
                            rtn2 = Environment.NewLine + "Variable '" + variableName + "' is already defined";
                        }
                        else
                        {
                            variableList.Add(variableName, rtn);
                        }
                    }
                }
                else if (m.Groups[2].ToString() == string.Empty)
                {
                    // A plain "x = cmd" creates or overwrites x without needing "var". A line with
                    // no "name =" part leaves group 4 empty, so its result is written under an
                    // empty key.
                    variableList[variableName] = rtn;
                }
                else
                {

                }

                m = m.NextMatch();
            }
            return rtn2;
        }

        /// <summary>
        /// Runs one command by name with its raw comma-separated parameter text, writing messages
        /// to currTb and returning the value a variable should hold.
        /// </summary>
        public string commandExcuter2(string command, string param)
        {
            string rtn = "";
            string rtn2 = "";

            if (command == string.Empty)
            {
                return "";
            }
            // Split on an empty string yields one empty element, so "print" with no parameters
            // looks up an empty name instead of throwing.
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
                        currTb.Text = currTb.Text + Environment.NewLine +
                            "Command: " + Environment.NewLine +
                            "\thelp".PadRight(20, ' ') + " ".PadRight(30, ' ') + "Help" + Environment.NewLine +
                            "\tuart_send".PadRight(20, ' ') + "command, receivedLength".PadRight(30, ' ') + "Send bytes via UART" + Environment.NewLine +
                            "\tuart_received".PadRight(20, ' ') + "receivedLength".PadRight(30, ' ') + "Received bytes via UART" + Environment.NewLine +
                            "\tdci_cmd".PadRight(20, ' ') + "p0, p1, p2, p3, command".PadRight(30, ' ') + "Send DCI Command" + Environment.NewLine;
                        break;
                    case "uart_send":
                        // The second parameter is the number of bytes expected back.
                        // Convert.ToInt32 throws FormatException on non-numeric text, which is
                        // reported as an invalid parameter.
                        rtn = Environment.NewLine + mypub.op_port(paramArray[0], Convert.ToInt32(paramArray[1]));
                        currTb.Text = currTb.Text + "Send: " + paramArray[0];
                        break;
                    case "uart_received":
                        rtn = Environment.NewLine + mypub.op_port("", Convert.ToInt32(paramArray[0]));
                        currTb.Text = currTb.Text + "Received: " + rtn;
                        break;
                    case "dci_cmd":
                        mypub.dciControl(Convert.ToInt32(paramArray[0]), Convert.ToInt32(paramArray[1]), Convert.ToInt32(paramArray[2]), Convert.ToInt32(paramArray[3]), Convert.ToInt32(paramArray[4]));
                        currTb.Text = currTb.Text + "Send: " + paramArray[0];
                        break;
                    case "flash_write":
                        break;
                    case "flash_read":
                        currTb.Text += Environment.NewLine + "Reading..." + Environment.NewLine;
                        System.Threading.Thread.Sleep(3000);
                        break;
                    case "memory_write":
                        break;
                    case "memory_read":
                        break;
                    case "print":
                        // Prints the stored value with no leading newline.
                        if (variableList.ContainsKey(paramArray[0]))
                        {
                            currTb.Text += variableList[paramArray[0]];
                        }
                        else
                        {
                            currTb.Text = currTb.Text + Environment.NewLine + "Variable '" + paramArray[0] + "' does not exist";
                        }
                        break;
                    case "compare":
                        // Each operand is replaced by a variable's stored value when one has that
                        // name, and is otherwise used as literal text; for example "compare: a,
                        // 55AA" compares a's value with the text 55AA.
                        string para1 = paramArray[0];
                        string para2 = paramArray[1];
                        if (variableList.ContainsKey(paramArray[0]))
                        {
                            para1 = variableList[paramArray[0]];
                        }
                        if (variableList.ContainsKey(paramArray[1]))
                        {
                            para2 = variableList[paramArray[1]];
                        }
                        if (mypub.compare(para1, para2))
                        {
                            rtn = "Same";
                            currTb.Text = currTb.Text + Environment.NewLine + "Compare Result: Same";
                        }
                        else
                        {
                            rtn = "Different";
                            currTb.Text = currTb.Text + Environment.NewLine + "Compare Result: Different";
                        }
                        break;
                    case "chip_test":
                        // The gathered error text of all the test files is appended in one go
                        // after every file has run.
                        rtn2 = Environment.NewLine + chipTest();
                        currTb.Text += rtn2;
                        break;
                    case "cls":
                        currTb.Text = "";
                        break;
                    default:
                        currTb.Text = currTb.Text + Environment.NewLine + "Error: Not A Command" + Environment.NewLine;
                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
                // An index past the split parameters lands here; for example "uart_send: 55AA" has
                // no second element.
                currTb.Text = currTb.Text + Environment.NewLine + "Error: Invalid Number of Parameters" + Environment.NewLine;
            }
            catch (FormatException)
            {
                currTb.Text = currTb.Text + Environment.NewLine + "Error: Invalid Parameter" + Environment.NewLine;
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException gets the same message as a missing parameter.
                currTb.Text = currTb.Text + Environment.NewLine + "Error: Invalid Number of Parameters" + Environment.NewLine;
            }
            return rtn;
        }

        /// <summary>
        /// Takes the same command set as commandExcuter2, but returns all output as text and
        /// touches no text box. FormatException from Convert.ToInt32 is not caught here, so it
        /// reaches the caller.
        /// </summary>
        private string commandExcuter(string command, string[] paramArray)
        {
            string rtn = "";

            if (command == string.Empty)
            {
                return "";
            }
            try
            {
                switch (command)
                {
                    case "help":
                        rtn = Environment.NewLine +
                            "Command: " + Environment.NewLine +
                            "\thelp".PadRight(20, ' ') + " ".PadRight(30, ' ') + "Help" + Environment.NewLine +
                            "\tuart_send".PadRight(20, ' ') + "command, receivedLength".PadRight(30, ' ') + "Send bytes via UART" + Environment.NewLine +
                            "\tuart_received".PadRight(20, ' ') + "receivedLength".PadRight(30, ' ') + "Received bytes via UART" + Environment.NewLine +
                            "\tdci_cmd".PadRight(20, ' ') + "p0, p1, p2, p3, command".PadRight(30, ' ') + "Send DCI Command" + Environment.NewLine;
                        break;
                    case "uart_send":
                        rtn = Environment.NewLine + mypub.op_port(paramArray[0], Convert.ToInt32(paramArray[1]));
                        break;
                    case "uart_received":
                        rtn = Environment.NewLine + mypub.op_port("", Convert.ToInt32(paramArray[0]));
                        break;
                    case "dci_cmd":
                        mypub.dciControl(Convert.ToInt32(paramArray[0]), Convert.ToInt32(paramArray[1]), Convert.ToInt32(paramArray[2]), Convert.ToInt32(paramArray[3]), Convert.ToInt32(paramArray[4]));
                        rtn = Environment.NewLine;
                        break;
                    case "flash_write":
                        break;
                    case "flash_read":
                        break;
                    case "memory_write":
                        break;
                    case "memory_read":
                        break;
                    default:
                        // An unknown name is reported in the returned text rather than thrown.
                        rtn = Environment.NewLine + "Error: Not A Command" + Environment.NewLine;
                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
                rtn = Environment.NewLine + "Error: Invalid Number of Parameters" + Environment.NewLine;
            }
            catch (NullReferenceException)
            {
                rtn = Environment.NewLine + "Error: Invalid Number of Parameters" + Environment.NewLine;
            }
            return rtn;
        }

    }
}
