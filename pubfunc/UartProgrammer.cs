/*
 * Drives a board over one serial port with a hex command protocol, and moves data between files on
 * the PC and the board's memory and the areas reached through the e2, flash and SD-card requests.
 * Received bytes reach uart_DataReceived from the serial event, or on Mono from a polling thread;
 * it splits them into reply bytes in uartReceivedData and print text in uartPrintInfo. op_port
 * writes one command, waits in WaitForBytes, and takes its reply from the front of
 * uartReceivedData. The request builders such as importMemory, exportMemory and mem2Flash use
 * op_port, and most block transfers clear both lists under uartBuffer's lock before each block and
 * retry after reopening the port. set_port or detectPort must configure and open the port first,
 * and detect_isp sets the isp profile that dciControl, enableISP and disableISP read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using Network;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;




namespace pubfunc
{
    /// <summary>
    /// Holds one port with its parse state and settings, so every method here talks to the same
    /// board through the same uart, the same lists and the same wait value; two transfers run at
    /// once would consume each other's replies.
    /// </summary>
    public class pub
    {
        #region definition
        #region pre-define
        /// <summary>
        /// uart
        /// </summary>
        public SerialPort uart = new SerialPort();
        /// <summary>
        /// Reply bytes that uart_DataReceived has framed and accepted, in arrival order. op_port
        /// removes its reply from the front, so a byte left over from an earlier exchange would be
        /// read as part of the next reply.
        /// </summary>
        public List<byte> uartReceivedData = new List<byte>();
        /// <summary>
        /// Text payloads of 0xe0 frames, decoded with Encoding.Default; in this class entries are
        /// only ever added.
        /// </summary>
        public List<string> uartPrintInfo = new List<string>();
        /// <summary>
        /// These lists are filled by the serial event thread and read by callers, so writers and
        /// readers run on different threads; both take uartBuffer's lock to touch uartBuffer and
        /// uartReceivedData.
        /// </summary>
        public List<byte> uartHistory = new List<byte>();    //for reuse last frame
        /// <summary>
        /// Raw bytes not yet framed. A frame that has only partly arrived stays here until later
        /// bytes complete it.
        /// </summary>
        public List<byte> uartBuffer = new List<byte>();
        /// <summary>
        /// Every hex command op_port writes, appended in send order.
        /// </summary>
        public List<string> uartSent = new List<string>();
        /// <summary>
        /// Set by detect_isp, and null when detection threw. enableISP and disableISP do nothing
        /// while it is null, while dciControl reads dciAddress from it directly.
        /// </summary>
        public IspProfile isp;
        string asciiHistory = "";

        /// <summary>
        /// udp
        /// </summary>
        private UDP myudp;
        /// <summary>
        /// others
        /// </summary>
        public List<int> baud = new List<int>() { 38400, 57600, 115200 };
        /// <summary>
        /// Raised while uart_DataReceived runs, and on Mono while receiveLoop checks for bytes;
        /// set_port spins on it before closing the port.
        /// </summary>
        public bool listening = false;
        /// <summary>
        /// While set, uart_DataReceived returns at once and receiveLoop skips polling, so nothing
        /// reads the port while it is being closed.
        /// </summary>
        public bool closing = false;
        /// <summary>
        /// Holds one line of seven comma-separated fields: port name, baud rate, parity, data bits,
        /// stop bits, timeout in ms, and the port name written into the batch file.
        /// </summary>
        public string portpath = "port.dat";
        public string batpath = Environment.CurrentDirectory + "\\load_image\\double-click.bat";
        public string commandpath = Environment.CurrentDirectory + "\\load_image\\command.txt";
        /// <summary>
        /// Time limit for WaitForBytes, counted in its own loop passes rather than milliseconds.
        /// set_port copies ReadTimeout into it, and the block transfers raise it to 200 and set it
        /// back from ReadTimeout when they end.
        /// </summary>
        public int wait = 100;
        public string wifipath = "wifi.dat";
        private List<byte> wifiBuffer = new List<byte>();

        ///thread
        private Thread receiveThread;
        /// <summary>
        /// The thread running downloadFirmware inside uart_DataReceived, null at other times;
        /// receiveLoop's timer compares against it to decide when to hand polling to a new thread.
        /// </summary>
        private Thread bootThread;
        #endregion
        #region download
        /// <summary>
        /// This reopens the port with the given name, rate and stop bits. "0" gives one stop bit, as
        /// a serial port cannot have none; stop bits other than "0", "1", "1.5" or "2" leave the
        /// previous setting.
        /// </summary>
        public void set_uart(string portname, string baudrate, string stopbit)
        {
            // A null port is rebuilt with defaults before the name, rate and stop bits are
            // overwritten, so its parity and data bits stay at none and 8. A port that already
            // exists keeps its earlier parity and data bits.
            if (uart == null)
            {
                uart = new SerialPort("com1", 38400, Parity.None, 8, StopBits.One);
            }
            // SerialPort refuses a new PortName while open, so the port is closed before the
            // settings change.
            if (uart.IsOpen)
            {
                uart.Close();
            }
            uart.PortName = portname;
            // A non-numeric rate throws FormatException to the caller, as nothing in this method
            // catches it.
            uart.BaudRate = Convert.ToInt32(baudrate);
            switch (stopbit)
            {
                case "0":
                    uart.StopBits = StopBits.One;
                    break;
                case "1":
                    uart.StopBits = StopBits.One;
                    break;
                case "1.5":
                    uart.StopBits = StopBits.OnePointFive;
                    break;
                case "2":
                    uart.StopBits = StopBits.Two;
                    break;
                default:
                    break;
            }

            uart.Open();
            // Blocks the calling thread for one second after the port opens.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Loads the settings line from portpath, writing a default line first if the file is
        /// missing, and applies it to uart. It then wires the receive handler, opens the port, and
        /// points the batch file and command.txt at the configured port and baud rate. Every
        /// failure, including an empty file or a port that will not open, ends in one message box
        /// that shows the exception text followed by the current ReadTimeout in ms.
        /// </summary>
        public void set_port()
        {
            try
            {
                if(uart.IsOpen)
                {
                    // closing makes the handler return at once, and the loop pumps UI messages
                    // until a running handler has cleared listening, so the port is not closed in
                    // the middle of a read.
                    closing = true;
                    while (listening) Application.DoEvents();
                    uart.Close();
                }
                if (!File.Exists(portpath))
                {
                    // File.Create returns an open stream, which is closed at once so the
                    // StreamWriter can open the same path.
                    File.Create(portpath).Close();
                    StreamWriter sw = new StreamWriter(portpath);
                    // Default line: COM1 at 38400, parity NONE, 8 data bits, 2 stop bits, 100 ms
                    // timeout, and COM2 for the batch file.
                    sw.WriteLine("COM1,38400,NONE,8,2,100,COM2");
                    sw.Close();
                }
                StreamReader sr = new StreamReader(portpath);
                // Only the first line counts. An empty file gives null, and the Split then throws,
                // which lands in the catch.
                string line = sr.ReadLine();
                string[] variables = line.Split(new char[] { ',' });
                sr.Close();
                // On this early return the port stays closed and closing stays set until a later
                // call gets through to the end.
                if (variables.Length < 7)
                {
                    MessageBox.Show("Port.dat文件已损坏，请删除并重新启动程序", "文件已损坏", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                uart.PortName = variables[0];
                uart.BaudRate = Convert.ToInt32(variables[1]);
                // Matching is case-sensitive. The NONE written by the default line and by
                // detectPort hits no case and falls to default, which also gives Parity.None, and
                // lower-case odd or even would fall to None as well.
                switch (variables[2])
                {
                    case "None":
                        uart.Parity = Parity.None;
                        break;
                    case "ODD":
                        uart.Parity = Parity.Odd;
                        break;
                    case "EVEN":
                        uart.Parity = Parity.Even;
                        break;
                    case "MARK":
                        uart.Parity = Parity.Mark;
                        break;
                    case "SPACE":
                        uart.Parity = Parity.Space;
                        break;
                    default:
                        uart.Parity = Parity.None;
                        break;
                }
                uart.DataBits = Convert.ToInt32(variables[3]);
                // Unlike set_uart, an unknown stop-bit field here falls back to one stop bit
                // instead of keeping the old value.
                switch (variables[4])
                {
                    case "1":
                        uart.StopBits = StopBits.One;
                        break;
                    case "1.5":
                        uart.StopBits = StopBits.OnePointFive;
                        break;
                    case "2":
                        uart.StopBits = StopBits.Two;
                        break;
                    default:
                        uart.StopBits = StopBits.One;
                        break;
                }
                uart.RtsEnable = true;
                // The sixth field drives the read timeout, the write timeout and WaitForBytes
                // alike: 100 in the default line makes wait 100.
                uart.ReadTimeout = Convert.ToInt32(variables[5]);
                uart.WriteTimeout = Convert.ToInt32(variables[5]);
                wait = uart.ReadTimeout;
                // Removing before adding keeps exactly one subscription however many times
                // set_port or detectPort run, because removing a handler that is not attached does
                // nothing.
                uart.DataReceived -= new SerialDataReceivedEventHandler(uart_DataReceived);
                uart.DataReceived += new SerialDataReceivedEventHandler(uart_DataReceived);
                // startReceiveThread starts a polling thread only on Mono, and it does nothing
                // once a polling thread already runs.
                startReceiveThread();
                // closing is cleared before Open, so bytes that arrive right after the port opens
                // are parsed instead of dropped.
                closing = false;
                uart.Open();

                // set uart for grmon bat
                StreamWriter batwriter = new StreamWriter(batpath, false);
                // The batch file changes to its own folder and runs the tool with the seventh
                // field lower-cased (COM2 becomes com2) and with command.txt as its script.
                batwriter.WriteLine("cd %~dp0");
                batwriter.WriteLine("grmon-eval -uart " + variables[6].ToLower() + " -c ./command.txt");
                batwriter.Close();
                string[] lines = File.ReadAllLines(commandpath, Encoding.Default);
                // Every line holding the firmware load text is replaced whole by that text plus an
                // underscore and the baud field, so 115200 appends _115200. The new line still
                // contains the search text, so later calls rewrite it to the current rate.
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Contains("load ./valtevio_firmware"))
                    {
                        lines[i] = "load ./valtevio_firmware_" + variables[1];
                    }
                }
                // Lines are joined with CRLF, and no newline is added after the last one.
                File.WriteAllText(commandpath, String.Join("\r\n", lines));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Probes every serial port name at each rate in baud (38400, 57600 and 115200) with no
        /// parity and two stop bits. For each combination it sends one read command and accepts the
        /// port whose seven-byte reply contains 9804. The first hit is saved to portpath and
        /// reopened through set_port. If nothing answers, only the finished text is added to the
        /// label.
        /// </summary>
        public void detectPort(ToolStripStatusLabel lb)
        {
            // uart detection
            uart.DataReceived -= new SerialDataReceivedEventHandler(uart_DataReceived);
            uart.DataReceived += new SerialDataReceivedEventHandler(uart_DataReceived);
            startReceiveThread();
            // ReadTimeout 5 bounds the port's own reads and writes. How long op_port waits for the
            // probe reply follows wait, which this method leaves unchanged.
            uart.ReadTimeout = 5;
            string[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                if (uart.IsOpen)
                {
                    uart.Close();
                }
                uart.PortName = port;

                foreach (int bd in baud)
                {
                    // An exception for one combination, such as a port held by another program, is
                    // swallowed, and the next rate is tried.
                    try
                    {
                        if (uart.IsOpen)
                        {
                            uart.Close();
                        }
                        uart.RtsEnable = true;
                        uart.BaudRate = bd;
                        uart.Parity = Parity.None;
                        uart.StopBits = StopBits.Two;
                        uart.Open();
                        lb.Text = "正在检测..." + uart.PortName + ", " + uart.BaudRate.ToString();
                        // op_port returns lower-case hex with two characters per byte, or an empty
                        // string on timeout. Fourteen characters are seven bytes, the size of a
                        // 0x98 frame whose length byte is 4 (98 04, four data bytes, ee), so 9804
                        // is that frame's header.
                        string recv = op_port("1110001c00", 7);
                        if (recv.Length == 14 && recv.Contains("9804"))
                        {
                            lb.Text = "可用串口：" + uart.PortName + ", " + uart.BaudRate.ToString();
                            StreamWriter portwriter = new StreamWriter(portpath, false);
                            // Only the name and rate come from the probe. The remaining fields are
                            // written as defaults, including the 2 stop bits the probe used.
                            portwriter.WriteLine(uart.PortName + "," + uart.BaudRate.ToString() + ",NONE,8,2,100,COM2");
                            portwriter.Close();
                            // set_port closes and reopens the port from the line just written, and
                            // it also rewrites the batch file and command.txt.
                            set_port();
                            // The search ends here, leaving the port open on the board found.
                            lb.Text += " 检查完毕";
                            return;
                        }
                    }
                    catch
                    {

                    }
                }

            }
            lb.Text += " 检查完毕";
        }

        /// <summary>
        /// Parses text that starts with 0x or 0X as an unsigned hex number: 0x1A gives 1*16+10 =
        /// 26. Text without that prefix, and empty text, give 0. After the prefix, characters that
        /// are not hex digits are skipped, so 0x1_A also gives 26. More than eight digits keep only
        /// the low 32 bits, because uint arithmetic wraps in the default unchecked context.
        /// </summary>
        public uint strToHex(string str)
        {
            int index;
            int len = str.Length;
            char ch;
            uint ch2;
            uint value = 0;

            if (str.Length > 0)
            {
                if ((str[0] == '0') && ((str[1] == 'x') || (str[1] == 'X')))
                {
                    for (index = 2; index < len; ++index)
                    {
                        ch = str[index];
                        if (((ch >= '0') && (ch <= '9')) || ((ch >= 'a') && (ch <= 'f')) || ((ch >= 'A') && (ch <= 'F')))
                        {
                            if ((ch >= '0') && (ch <= '9'))
                            {
                                // Subtracting 0x30 maps 0-9 to 0..9, 0x57 maps a-f to 10..15, and
                                // 0x37 maps A-F to 10..15; for example a is 0x61, and 0x61 - 0x57
                                // = 10.
                                ch2 = Convert.ToUInt32(ch) - 0x30;
                            }
                            else if ((ch >= 'a') && (ch <= 'f'))
                            {
                                ch2 = Convert.ToUInt32(ch) - 0x57;
                            }
                            else
                            {
                                ch2 = Convert.ToUInt32(ch) - 0x37;
                            }
                            value = (value * 16) + ch2;
                        }
                    }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Reads everything waiting on the port, appends it to uartBuffer, and splits the buffer
        /// into frames by lead byte. Single 0xee or 0xff bytes and whole 0x98 and 0x99 frames go to
        /// uartReceivedData, and 0xe0 frames become text in uartPrintInfo. A five-byte marker that
        /// starts with 0x75 triggers the serial boot answer, and any other lead byte is dropped. A
        /// frame that has not fully arrived stops the loop and waits in uartBuffer for the next
        /// call.
        /// </summary>
        public void uart_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // While a closer has set closing, waiting bytes are not read here.
            if (closing) return;
            try
            {
                listening = true;
                // count can be 0 when the event fires with nothing left. The empty read then adds
                // nothing, and the loop re-parses only what is already buffered.
                int count = uart.BytesToRead;
                byte[] data = new byte[count];
                uart.Read(data, 0, count);
                // uartBuffer's lock guards both lists against the callers that clear and consume
                // them on other threads; it is held for the parse and released in finally.
                Monitor.Enter(uartBuffer);
                uartBuffer.AddRange(data);
                while (uartBuffer.Count > 0)
                {
                    // Status bytes move one at a time, so a reply of ff followed by ee reads back
                    // in op_port as ffee when two bytes are asked for.
                    if (uartBuffer[0] == 0xee || uartBuffer[0] == 0xff)                     // single byte returned value
                    {
                        uartReceivedData.Add(uartBuffer[0]);
                        uartBuffer.RemoveAt(0);
                    }
                    else if (uartBuffer[0] == 0x98)                                         // DCI read
                    {
                        // A 0x98 frame is the lead byte, one length byte, that many data bytes and
                        // 0xee, so it needs length + 3 bytes. Length 4 gives 98 04, four data
                        // bytes and ee: seven bytes, the reply that register reads wait for.
                        if (uartBuffer.Count < 3) break;
                        int length = uartBuffer[1];
                        // When the byte where 0xee should be holds something else, the lead byte
                        // is dropped as noise, so the parser can find the next frame start.
                        if (uartBuffer.Count < length + 3) break;
                        else if (uartBuffer[length + 2] != 0xee) { uartBuffer.RemoveAt(0); continue; }
                        for (int i = 0; i < length + 3; i++)
                        {
                            uartReceivedData.Add(uartBuffer[0]);
                            uartBuffer.RemoveAt(0);
                        }
                    }
                    else if (uartBuffer[0] == 0x99)                                         // DCI write
                    {
                        if (uartBuffer.Count < 4) break;
                        // A 0x99 frame carries a two-byte big-endian length and spans length + 4
                        // bytes. 99 00 10 announces 16 data bytes and a 20-byte frame, which is
                        // what exportMemory waits for with size 16.
                        int length = (uartBuffer[1] << 8) + uartBuffer[2];
                        if (uartBuffer.Count < length + 4) break;
                        else if (uartBuffer[length + 3] != 0xee) { uartBuffer.RemoveAt(0); continue; }
                        for (int i = 0; i < length + 4; i++)
                        {
                            uartReceivedData.Add(uartBuffer[0]);
                            uartBuffer.RemoveAt(0);
                        }
                    }
                    else if (uartBuffer[0] == 0xe0)                                       // print
                    {
                        if (uartBuffer.Count < 4) break;
                        // Print frames use the 0x99 layout, but only the data between header and
                        // terminator is kept, as text. Nothing reaches uartReceivedData, so print
                        // output never changes how many reply bytes op_port sees.
                        int length = (uartBuffer[1] << 8) + uartBuffer[2];
                        if (uartBuffer.Count < length + 4) break;
                        else if (uartBuffer[length + 3] != 0xee) { uartBuffer.RemoveAt(0); continue; }
                        byte[] bytes = new byte[length];
                        for (int i = 0; i < length; i++)
                        {
                            bytes[i] = uartBuffer[3 + i];
                        }
                        uartPrintInfo.Add(Encoding.Default.GetString(bytes));
                        // Removes the three header bytes, the length data bytes and the terminator
                        // in one step.
                        uartBuffer.RemoveRange(0, 4 + length);
                    }
                    else if (uartBuffer[0] == 0x75)                                         // u
                    {
                        // Fewer than five bytes may still be a marker that has not fully arrived,
                        // so parsing waits for more.
                        if (uartBuffer.Count < 5) break;
                        if (uartBuffer[0] == 0x75 && uartBuffer[1] == 0x61 && uartBuffer[2] == 0x72 && uartBuffer[3] == 0x74 && uartBuffer[4] == 0x2e)
                        {
                            // On a match, the handler acknowledges, clears the buffer and pushes
                            // the jump image. This all happens on the serial event thread, which
                            // lets go of the lists meanwhile, as the image's replies are parsed
                            // on another.
                            op_port("f8c9b7a4", 0);
                            uartBuffer.Clear();
                            Monitor.Exit(uartBuffer);
                            bootThread = Thread.CurrentThread;
                            downloadFirmware();
                            bootThread = null;
                            // The lock is taken again, so the finally below releases a lock this
                            // thread holds. The loop then goes on with whatever the buffer holds
                            // by now.
                            Monitor.Enter(uartBuffer);
                        }
                        else
                        {
                            // A 0x75 that does not begin the full marker clears the whole buffer,
                            // dropping any frames queued behind it, and ends this pass.
                            uartBuffer.Clear();
                            break;
                        }
                    }
                    else
                    {
                        // Unknown lead bytes are skipped one at a time until a known frame start
                        // comes to the front.
                        uartBuffer.RemoveAt(0);
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box is shown from the thread that delivered the bytes, not from the
                // UI thread.
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // The boot path exits the lock and enters it again, and an exception thrown
                // between those steps would leave it released. Exiting a lock this thread does not
                // hold throws, so the lock is released only if still held.
                if (Monitor.IsEntered(uartBuffer)) Monitor.Exit(uartBuffer);
                listening = false;
            }
        }

        /// <summary>
        /// Mono never raises DataReceived, so there receiveThread plays the serial event thread and
        /// runs uart_DataReceived whenever bytes wait. Where the event fires, no thread is started,
        /// so nothing is delivered twice.
        /// </summary>
        private void startReceiveThread()
        {
            // A non-null receiveThread means a loop is already polling, so repeated calls from
            // set_port and detectPort start at most one.
            if (receiveThread != null || Type.GetType("Mono.Runtime") == null) return;
            receiveThread = new Thread(receiveLoop);
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }

        /// <summary>
        /// Polls the port, sleeping 1 ms between empty checks, and calls uart_DataReceived whenever
        /// bytes wait. It runs until receiveThread names another thread, and it then stops as soon
        /// as its current handler call returns.
        /// </summary>
        private void receiveLoop()
        {
            while (receiveThread == Thread.CurrentThread)
            {
                try
                {
                    // listening is raised before the checks, so a closer that sets closing and waits
                    // on listening never closes the port under the handler.
                    listening = true;
                    // An exception from these checks or from the handler lands in the catch, which
                    // clears listening, sleeps, and keeps polling.
                    if (closing || !uart.IsOpen || uart.BytesToRead == 0)
                    {
                        listening = false;
                        Thread.Sleep(1);
                        continue;
                    }
                    // A handler in the serial boot answer, which waits for replies itself, hands
                    // the polling to a new thread at the next 50 ms tick, as the event goes on
                    // firing on other threads. Only there: a handler that has not yet read its
                    // bytes would lose them to the new thread and time out.
                    Thread self = Thread.CurrentThread;
                    // The timer is disposed when the handler returns, so a handover can happen
                    // only while this handler call is still running. Its callback runs every 50 ms
                    // from the first tick.
                    using (new System.Threading.Timer(s => { if (bootThread == self && receiveThread == self) { receiveThread = null; startReceiveThread(); } }, null, 50, 50))
                        uart_DataReceived(uart, null);
                }
                catch
                {
                    listening = false;
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Spins until uartReceivedData holds at least received_len bytes and then returns true. It
        /// returns false once wait + 2 outer passes have found too few. Each pass checks the count
        /// up to 10000 × wait times, so with wait 100 a timeout takes 102 passes of up to a million
        /// checks, and its length in seconds depends on processor speed. With received_len 0 it
        /// returns true at once.
        /// </summary>
        public bool WaitForBytes(int received_len)
        {
            int delta_time = 0;
            while (uartReceivedData.Count < received_len)
            {
                for (int k = 0; k < 10000 * wait; k++)
                {
                    if (uartReceivedData.Count >= received_len) break;
                }
                if (delta_time > wait) return false;
                delta_time++;
            }
            return true;
        }

        /// <summary>
        /// Writes the hex command as bytes, records it in uartSent, waits for received_len framed
        /// bytes, and removes exactly that many from the front of uartReceivedData. The reply comes
        /// back as lower-case hex with two digits per byte, so a byte 0x0e gives 0e. A timeout
        /// returns an empty string and leaves any partial reply in the list, which is why the block
        /// transfers clear both lists before each request. An empty send writes nothing and only
        /// collects replies, as importMemory does between chunks.
        /// </summary>
        public string op_port(string send, int received_len)
        {
            string recv = "";

            byte[] command = strToByte(send);

            // send.Length / 2 equals the length of strToByte's array, so an odd final character is
            // never sent.
            uart.Write(command, 0, send.Length / 2);
            uartSent.Add(send);
            if(!WaitForBytes(received_len))
            {
                return "";
            }
            lock (uartBuffer)
            {
                for (int i = 0; i < received_len; i++)
                {
                    recv += Convert.ToString(uartReceivedData[0], 16).PadLeft(2, '0');
                    uartReceivedData.RemoveAt(0);

                }
            }
            return recv;
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte: 60100010000000 becomes the seven bytes 60
        /// 10 00 10 00 00 00. A trailing odd digit is ignored, and a pair that is not hex throws
        /// FormatException.
        /// </summary>
        public byte[] strToByte(string s)
        {
            byte[] bytes = new byte[s.Length / 2];
            for (int i = 0; i < s.Length / 2; i++)
            {
                bytes[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Counts the zero bits below the lowest set bit of a 0x-prefixed mask: 0x00F0 is 11110000
        /// in binary, giving 4. A mask that strToHex reads as 0 gives 1, the length of the binary
        /// text 0.
        /// </summary>
        public int shift_bits(string mask)
        {
            string mask_bin = Convert.ToString((long)strToHex(mask), 2);
            int i = 0;
            for (i = 0; i < mask_bin.Length; i++)
            {
                if (mask_bin[mask_bin.Length - i - 1] == '1') break;
            }
            return i;
        }

        /// <summary>
        /// Places bitdata into the field that bitmask selects, over regdata shifted left by
        /// regmask's count of low zero bits, and writes the word with 10 + regaddr + eight hex
        /// digits. Example: regdata 0x12345678, regmask 0xFFFFFFFF (shift 0), bitmask 0x0000FF00
        /// (shift 8) and bitdata 0xAB give (0x12345678 &amp; 0xFFFF00FF) | 0xAB00 = 0x1234AB78. It
        /// returns 0x1234ab78 when the board answers ee, and an empty string otherwise.
        /// </summary>
        public string write_reg(string regaddr, string regdata, string bitdata, string bitmask, string regmask)
        {
            try
            {
                string rdata = Convert.ToString(strToHex(regdata));
                string send = Convert.ToString((long)(((strToHex(regdata)) << shift_bits(regmask)) & (~strToHex(bitmask)) | ((strToHex(bitdata)) << shift_bits(bitmask))), 16);
                if (op_port("10" + regaddr + send.PadLeft(8, '0'), 1) == "ee") return "0x" + send;
                else return "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return "";
            }
        }

        // GUI set
        public void SetRegisterField(string regaddr, string regmask, string bitmask, string text, string fmt, Regex re)
        {
            // Empty text does nothing. The text must match re when one is given, or otherwise be a
            // plain integer or decimal such as -1.25. fmt must start with a sign letter and hold a
            // dot before the fraction bit count, so S3.10 means signed with 10 fraction bits.
            if (text == "") return;
            if (re != null)
            {
                if (!re.IsMatch(text))
                {
                    MessageBox.Show("输入内容不正确", "格式", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                Regex intorfloat = new Regex(@"^(-?\d+)(\.\d+)?$");
                if (!intorfloat.IsMatch(text))
                {
                    MessageBox.Show("输入内容不正确", "格式", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            // Only the part after the first dot is read, as the fraction bit count; the digits
            // between the letter and the dot are not used.
            string sign = fmt.Substring(0, 1);
            string frac = fmt.Split(new char[] { '.' })[1];
            double fracBits = Convert.ToDouble(frac);
            uint sendvalue;
            // maxvalue is the field's all-ones value: bitmask 0FF0, given here without 0x, shifts
            // down to 0xFF = 255.
            uint maxvalue = strToHex("0x" + bitmask) >> shift_bits("0x" + bitmask);
            double tmp;
            if (sign == "S")
            {
                // Negative signed input is stored as 8192 minus its scaled magnitude, a 13-bit
                // two's-complement pattern. With 10 fraction bits, -1.5 gives 1.5 × 1024 = 1536
                // and 8192 - 1536 = 6656, and tmp recovers 1.5 for the range check.
                if (text.Substring(0, 1) == "-")
                {
                    sendvalue = 8192 - Convert.ToUInt32(Convert.ToDouble(text.Substring(1)) * Math.Pow(2.0, fracBits));
                    tmp = (8192 - sendvalue) / Math.Pow(2.0, fracBits);
                }
                else
                {
                    // Convert.ToUInt32 rounds the scaled value to the nearest integer: 2.3 with 4
                    // fraction bits is 36.8, stored as 37.
                    sendvalue = Convert.ToUInt32(Convert.ToDouble(text) * Math.Pow(2.0, fracBits));
                    tmp = sendvalue / Math.Pow(2.0, fracBits);
                }
                // Both branches leave tmp as the magnitude, so the same limit of about 8 applies
                // to either sign. A refused value sends nothing to the port.
                if (tmp > 7.9999 || tmp < -7.9999)
                {
                    MessageBox.Show("输入值: " + tmp + " 超出范围 : 允许范围为 -7.999 ~ 7.999", "超出范围", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                // Unsigned values are checked against the field width instead. With maxvalue 255
                // and 4 fraction bits, 10 scales to 160 and passes, while 20 scales to 320 and is
                // refused with a limit shown as 15.9375.
                sendvalue = Convert.ToUInt32(Convert.ToDouble(text) * Math.Pow(2.0, fracBits));
                if (sendvalue > maxvalue)
                {
                    MessageBox.Show("输入值: " + sendvalue / Math.Pow(2.0, fracBits) + " 超出范围 : 允许范围为 0 ~ " + (maxvalue / Math.Pow(2.0, fracBits)).ToString(), "超出范围", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            try
            {
                // This is a read-modify-write. The current value comes from a seven-byte read,
                // whose hex characters 4 to 11 are the four data bytes after the 98 04 header.
                // Only the field that bitmask selects is replaced before the 10 write, and an
                // empty reply makes Substring throw into the catch below.
                string regData = "0x" + op_port("11" + regaddr, 7).Substring(4, 8);
                string tobehexed = Convert.ToString(sendvalue, 16);
                string send =
                    Convert.ToString((long)(
                        ((strToHex(regData)) << shift_bits("0x" + regmask)) & (~strToHex("0x" + bitmask))
                        //Let rd signals unchanged
                        | ((strToHex("0x" + tobehexed)) << shift_bits("0x" + bitmask))), 16);
                if (op_port("10" + regaddr + send.PadLeft(8, '0'), 1) == "ee") return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        /// <summary>
        /// Reads the register at address, extracts the field that mask selects, and converts it
        /// back from fixed point using the fraction bits in fmt, undoing SetRegisterField's
        /// encoding. In a signed format a field value of 0x1000 or more (more than three hex
        /// digits) is read as negative: 6656 with 10 fraction bits gives -(8192 - 6656)/1024 =
        /// -1.5000. With zero fraction bits the number is printed without fixed decimals, otherwise
        /// with four.
        /// </summary>
        public string GetRegisterField(string address, string mask, string fmt)
        {
            //register bit Q format parse
            string sign = fmt.Substring(0, 1);
            string frac = fmt.Split(new char[] { '.' })[1];
            double fracBits = Convert.ToDouble(frac);
            // An empty reply after a timeout makes Substring throw, and nothing in this method
            // catches it, so the exception reaches the caller.
            string regValue = "0x" + op_port("11" + address, 7).Substring(4, 8);
            // read register from address
            uint value = (strToHex(regValue) & strToHex("0x" + mask)) >> shift_bits("0x" + mask);   //get bits from reg value

            // truncate value to Q format
            double scaled;
            if (sign == "S" && Convert.ToString((long)value, 16).Length > 3)
            {
                scaled = (8192u - value) / Math.Pow(2.0, fracBits);
                if (fracBits == 0) return Convert.ToString(scaled * -1);
                else return (scaled * -1).ToString("0.0000");
            }
            else
            {
                scaled = value / Math.Pow(2.0, fracBits);
                if (fracBits == 0) return Convert.ToString(scaled);
                else return scaled.ToString("0.0000");
            }
        }

        /// <summary>
        /// Chooses the isp profile from one or two register reads. It uses the first four data
        /// digits of the first read, or, when they are neither 5201 nor 51e0, all eight data digits
        /// of a second read. The text is then searched for 51e, 52 and 61 in that order, so a
        /// second read of 61520000 picks 52, and anything else gives the none profile. A timeout
        /// makes Substring throw on the empty reply, which leaves isp null.
        /// </summary>
        public void detect_isp()
        {
            try
            {
                string recv_isp = op_port("1191200000", 7).Substring(4, 4);
                if (recv_isp != "5201" && recv_isp != "51e0")
                {
                    recv_isp = op_port("119A600000", 7).Substring(4, 8);
                }
                if (recv_isp.Contains("51e"))
                {
                    isp = new IspProfile("51e");
                }
                else if (recv_isp.Contains("52"))
                {
                    isp = new IspProfile("52");
                }
                else if (recv_isp.Contains("61"))
                {
                    isp = new IspProfile("61");
                }
                else
                {
                    isp = new IspProfile("none");
                }

            }
            catch
            {
                isp = null;
            }
        }
        #endregion
        #region GUI function
        /// <summary>
        /// Lets the user pick a file and returns its bytes padded with zeros to a whole number of
        /// unit-sized blocks: 5000 bytes with unit 4096 become 8192, the last 3192 of them zero.
        /// Cancel returns null, and so does a read error after its message box. An empty file
        /// returns an empty array.
        /// </summary>
        public byte[] getBinFile(int unit)
        {
            byte[] bin = null;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|Bin 文件(*.bin)|*.bin|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string filepath = dialog.FileName;
                    FileStream fs = new FileStream(filepath, FileMode.Open);
                    BinaryReader br = new BinaryReader(fs);
                    long size = fs.Length;
                    if (fs.Length % unit != 0)
                        size = fs.Length + unit - fs.Length % unit;
                    bin = new byte[size];
                    for (int i = 0; i < fs.Length; i++)
                    {
                        bin[i] = br.ReadByte();
                    }
                    br.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return bin;
        }
        /// <summary>
        /// Reads the file at filepath padded with zeros to a multiple of 4096 bytes. Any failure,
        /// such as a missing file, returns null without a message, which write_flash and
        /// write_sdcard report as a missing file.
        /// </summary>
        public byte[] getBinFile(string filepath)
        {
            byte[] bin = null;
            try
            {
                FileStream fs = new FileStream(filepath, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);
                long size = fs.Length;
                if (fs.Length % 4096 != 0)
                    size = fs.Length + 4096 - fs.Length % 4096;
                bin = new byte[size];
                for (int i = 0; i < fs.Length; i++)
                {
                    bin[i] = br.ReadByte();
                }
                br.Close();
                fs.Close();
            }
            catch
            {
            }
            return bin;
        }

        /// <summary>
        /// Returns length bytes, rounded up to a multiple of unit, starting at offset index of the
        /// picked file, and passes the chosen path back through filepath before the file is opened.
        /// With index 256, length 1000 and unit 512 it reads the first 1280 bytes, drops 256, and
        /// returns bytes 256 to 1279.
        /// </summary>
        public byte[] getBinFile(int unit, int index, int length, ref string filepath)
        {
            byte[] bin = null;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|Bin 文件(*.bin)|*.bin|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string fp = dialog.FileName;
                    filepath = fp;
                    FileStream fs = new FileStream(fp, FileMode.Open);
                    BinaryReader br = new BinaryReader(fs);
                    long size = length;
                    if (size % unit != 0)
                        size = size + unit - size % unit;
                    bin = br.ReadBytes(index + (int)size);
                    List<byte> tmp = new List<byte>();
                    tmp.AddRange(bin);
                    tmp.RemoveRange(0, index);
                    bin = tmp.ToArray();
                    br.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return bin;
        }

        /// <summary>
        /// Overwrites the existing file at filepath with all of bin starting at byte index, and
        /// grows the file only if the write runs past its end. FileMode.Open makes a missing file
        /// throw to the caller.
        /// </summary>
        public void setBinFile(byte[] bin, string filepath, int index, int count)
        {
            FileStream fs = new FileStream(filepath, FileMode.Open);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Seek(index, SeekOrigin.Begin);
            bw.Write(bin);
            bw.Close();
            fs.Close();
        }

        /// <summary>
        /// Returns len bytes all set to 0xdd. The upload loops write one block of it after a failed
        /// importMemory and before reopening the port.
        /// </summary>
        public byte[] getTrashBin(int len)
        {
            byte[] bin = new byte[len];
            for (int i = 0; i < len; i++)
            {
                bin[i] = 0xdd;
            }
            return bin;
        }
        /// <summary>
        /// Sends request 60 with size as four hex digits and address padded to eight; size 4096 at
        /// 10000000 gives 60 1000 10000000. After the board's ff it writes the whole range in
        /// 16-byte chunks without pausing, then collects one reply byte per chunk. Success needs
        /// size/16 - 1 matches of ff in the collected hex and a final ee, so size 64 expects ff ff
        /// ff ee.
        /// </summary>
        public bool importMemoryFastMode(int size, string address, byte[] bin, int offset)
        {
            string request = "60" + Convert.ToString(size, 16).PadLeft(4, '0') + address.PadLeft(8, '0');
            if (op_port(request, 1) == "ff")
            {
                for (int i = 0; i < size / 16; i++)
                {
                    this.uart.Write(bin, offset + i * 16, 16);
                }
                string register = op_port("", size / 16);
                MatchCollection mc = new Regex("ff").Matches(register);
                if (mc.Count == size / 16 - 1 && register.Substring(register.Length - 2) == "ee") return true;
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// Uses the same 60 request as the fast mode, but waits for one reply byte after every
        /// 16-byte chunk. ff means go on; ee means the board has taken the block, and the method
        /// returns true at once. Anything else, including a timeout's empty string, returns false,
        /// as does a block whose replies are all ff. Only whole chunks are sent, so a size of 40
        /// sends 32 bytes.
        /// </summary>
        public bool importMemory(int size, string address, byte[] bin, int offset)
        {
            string request = "60" + Convert.ToString(size, 16).PadLeft(4, '0') + address.PadLeft(8, '0');
            //check valid bit
            if (op_port(request, 1) == "ff")
            {
                for (int i = 0; i < size / 16; i++)
                {
                    this.uart.Write(bin, offset + i * 16, 16);

                    //check valid bit after writing 16 bytes returns ff
                    string reg = op_port("", 1);
                    if (reg != "ff")
                    {
                        if (reg == "ee")
                            return true;
                        else
                            return false;
                    }
                }
            }
            else return false;
            return false;
        }
        /// <summary>
        /// Request 40 carries a four-digit size, then memory and e2 exactly as given, without
        /// padding, so callers pass full-width addresses; drv2e2 passes eight and four digits. It
        /// returns true only on an ee reply.
        /// </summary>
        public bool MemoryToE2(int size, string memory, string e2)
        {
            string request = "40" + Convert.ToString(size, 16).PadLeft(4, '0') + memory + e2;
            return op_port(request, 1) == "ee";
        }
        /// <summary>
        /// Request 46 copies size bytes from e2 to memory, with both addresses used unpadded, and
        /// returns true only on ee.
        /// </summary>
        public bool E2ToMemory(int size, string e2, string memory)
        {
            string request = "46" + Convert.ToString(size, 16).PadLeft(4, '0') + e2 + memory;
            if (op_port(request, 1) == "ee") return true;
            else return false;
        }

        /// bw is the filestream
        public bool exportMemory(int size, BinaryWriter bw, string address)
        {
            // Request 61 reads size bytes from address, and the reply is a 0x99 frame of size + 4
            // bytes. In hex that is 6 header characters, size × 2 data characters and then ee: for
            // size 16, 40 characters, with the data at 6..37 and ee at 38..39.
            string request = "61" + Convert.ToString(size, 16).PadLeft(4, '0') + address.PadLeft(8, '0');
            string memoryData = op_port(request, size + 4);
            // A timeout gives an empty string, and nothing is written to bw.
            if (memoryData == "") return false;
            string mem = memoryData.Substring(6, size * 2);
            // The terminator is checked before any byte goes to bw, so a failed block adds nothing
            // to the file and its retry writes it once.
            if (mem.Length == size * 2 && memoryData.Substring(size * 2 + 6, 2) == "ee")
            {
                for (int i = 0; i < size; i++)
                {
                    // Each pair of digits is parsed back to a byte and written in order, so the
                    // file gets the block exactly as it arrived.
                    uint byt = strToHex("0x" + mem.Substring(i * 2, 2));
                    bw.Write(Convert.ToByte(byt));
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Request 41 copies size bytes from memory to flash. Both addresses are padded to eight
        /// digits, and the method returns true only on ee; the three requests below share this
        /// shape.
        /// </summary>
        public bool mem2Flash(int size, string memory, string flash)
        {
            string request = "41" + Convert.ToString(size, 16).PadLeft(4, '0') + memory.PadLeft(8, '0') + flash.PadLeft(8, '0');
            return op_port(request, 1) == "ee";
        }
        public bool flash2Mem(int size, string flash, string memory)
        {
            // Request 47 runs the other way, from flash to memory.
            string request = "47" + Convert.ToString(size, 16).PadLeft(4, '0') + flash.PadLeft(8, '0') + memory.PadLeft(8, '0');
            return op_port(request, 1) == "ee";
        }
        public bool mem2SDCard(int size, string memory, string card)
        {
            // Request 42 copies from memory to the card area, and 48 below copies back.
            string request = "42" + Convert.ToString(size, 16).PadLeft(4, '0') + memory.PadLeft(8, '0') + card.PadLeft(8, '0');
            return op_port(request, 1) == "ee";
        }
        public bool sdCard2Mem(int size, string card, string memory)
        {
            string request = "48" + Convert.ToString(size, 16).PadLeft(4, '0') + card.PadLeft(8, '0') + memory.PadLeft(8, '0');
            return op_port(request, 1) == "ee";
        }

        /// <summary>
        /// First copies 12 bytes from memory 10000000 to e2 0044. It then copies numofreg/16 blocks
        /// of 16 bytes, from memory 1000000c onward to e2 0050 onward, both stepping by 16:
        /// numofreg 48 copies 1000000c to 0050, 1000001c to 0060 and 1000002c to 0070. The success
        /// box appears only after the last block, so a numofreg below 16 copies the first 12 bytes
        /// and shows nothing.
        /// </summary>
        public void drv2e2(int numofreg)
        {
            try
            {
                // A copy the board does not acknowledge stops the job with a failure message.
                if (!MemoryToE2(0xc, "10000000", "0044")) { MessageBox.Show("写入驱动失败"); return; }
                for (int i = 0; i < numofreg / 16; i++)
                {
                    if (!MemoryToE2(16, "1000" + Convert.ToString(12 + i * 16, 16).PadLeft(4, '0'), Convert.ToString(0x50 + i * 16, 16).PadLeft(4, '0'))) { MessageBox.Show("写入驱动失败"); return; }
                    if (i == numofreg / 16 - 1)
                        MessageBox.Show("写入驱动成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Issues DCI command 0x310 with all parameters zero and reports success without reading
        /// any status. A null isp throws inside dciControl, which the catch shows as a connection
        /// error.
        /// </summary>
        public void drv2flash()
        {
            try
            {
                dciControl(0, 0, 0, 0, 0x310);
                MessageBox.Show("写入驱动成功");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Writes three register words with the 10 command: param0 | param1 &lt;&lt; 16 at
        /// dciAddress + 4, param2 | param3 &lt;&lt; 16 at dciAddress + 8, and then cmd at
        /// dciAddress itself, so both parameter words are written before the command word. With
        /// dciAddress 40000000 and cmd 0x310 the last command is 10 40000000 00000310. The replies
        /// are collected but not checked.
        /// </summary>
        public void dciControl(int param0, int param1, int param2, int param3, int cmd)
        {
            string address = isp.dciAddress;
            string[] cmds = new string[3];

            cmds[0] = "10" + Convert.ToString((long)(strToHex("0x" + address) + 4), 16) + Convert.ToString((param0 | (param1 << 16)), 16).PadLeft(8, '0');
            cmds[1] = "10" + Convert.ToString((long)(strToHex("0x" + address) + 8), 16) + Convert.ToString((param2 | (param3 << 16)), 16).PadLeft(8, '0');
            cmds[2] = "10" + address + Convert.ToString(cmd, 16).PadLeft(8, '0');

            for (int i = 0; i < 3; i++)
            {
                op_port(cmds[i], 1);
            }
        }

        /// <summary>
        /// Does nothing without a profile or for 51e. For 52 it writes one register through the 10
        /// command and then issues DCI commands 1288 and 1296. enableISP runs the matching steps in
        /// reverse order, commands 1287 and 1289 first and its register write last. The 61 branch
        /// sends nothing.
        /// </summary>
        public void disableISP()
        {
            if (isp == null) return;
            if (isp.ispName == "51e") return;
            else if (isp.ispName == "52")
            {
                op_port("1010001804000000ff", 1);
                dciControl(0, 0, 0, 0, 1288);
                dciControl(0, 0, 0, 0, 1296);
            }
            else if (isp.ispName == "61")
            {
            }
        }

        /// <summary>
        /// The transfers call this in finally, so it runs after success, failure or an exception
        /// alike.
        /// </summary>
        public void enableISP()
        {
            if (isp == null) return;
            if (isp.ispName == "51e") return;
            else if (isp.ispName == "52")
            {
                dciControl(0, 0, 0, 0, 1287);
                dciControl(0, 0, 0, 0, 1289);
                op_port("1010001804000001ff", 1);
            }
            else if (isp.ispName == "61")
            {
            }
        }

        /// <summary>
        /// seconds is passed to WaitForExit as milliseconds; 0 means wait with no limit. Output is
        /// read to its end before that wait, so a child never blocks on a full pipe, and failures
        /// return an empty string.
        /// </summary>
        public string Execute(string dosCommand, int seconds)
        {
            string output = ""; //输出字符串 
            if (dosCommand != null && dosCommand != "")
            {
                Process process = new Process(); //创建进程对象     
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "cmd.exe"; //设定需要执行的命令 
                startInfo.Arguments = "/C " + dosCommand; //“/C”表示执行完命令后马上退出       
                startInfo.UseShellExecute = false; //不使用系统外壳程序启动       
                startInfo.RedirectStandardInput = false; //不重定向输入       
                startInfo.RedirectStandardOutput = true; //重定向输出       
                startInfo.CreateNoWindow = false;
                process.StartInfo = startInfo;
                try
                {
                    if (process.Start()) //开始进程       
                    {
                        output = process.StandardOutput.ReadToEnd();//读取进程的输出 
                        if (seconds == 0)
                        {
                            process.WaitForExit();
                        } //这里无限等待进程结束       
                        else
                        {
                            process.WaitForExit(seconds); //等待进程结束，等待时间为指定的毫秒      
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (process != null) process.Close();
                }
            }
            return output;
        }

        /// write the specific area with bin file
        public void write_memory(int unit, string offset, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            // wait is raised to 200 for the whole upload and set back from ReadTimeout in finally,
            // whatever the outcome.
            wait = 200;
            form.BeginInvoke((EventHandler)delegate
            {
                lab.Text = "正在载入文件...";
            });
            // Cancel returns here, before try, so disableISP has not run and finally does not call
            // enableISP.
            byte[] bin = getBinFile(unit);
            if (bin == null)
                return;
            form.BeginInvoke((EventHandler)delegate
            {
                bar.Visible = true;
                bar.Value = 0;
                lab.Text = "正在升级...(0/" + bin.Length.ToString() + ")";
                bar.Maximum = bin.Length;
            });
            try
            {
                // disableISP is undone by enableISP in finally, including after an exception.
                disableISP();
                // fail_count counts failures over the whole file, not per block, so ten failures
                // spread over many blocks also abort.
                int fail_count = 0;
                bool result = false;
                // Block i goes from bin[i × unit] to offset + i × unit: with offset 10000000 and
                // unit 4096, block 2 goes to 10002000.
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        // Both lists are emptied under the lock, so stale bytes from a failed
                        // attempt cannot be read as this block's answer.
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (this.importMemory(unit, Convert.ToString((strToHex("0x" + offset) + i * unit), 16), bin, i * unit))
                        {
                            // The handler reads i when it runs, so the bar shows whatever block
                            // was current at that moment.
                            form.BeginInvoke((EventHandler)delegate
                            {
                                bar.Value = i * unit;
                                lab.Text = "正在写入...(" + (i * unit) + "/" + bin.Length.ToString() + ")";
                            });
                            break;
                        }
                        else
                        {
                            // After a failed block, one block of filler is written and the port is
                            // closed and reopened before the same block is tried again.
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            // The tenth failure shows a message and jumps past the loop with
                            // result still false.
                            if (fail_count > 9)
                            {
                                MessageBox.Show("import memory失败");
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    // result becomes true only when the last block succeeds. An empty file has no
                    // blocks and ends as a failure.
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            // Reached either after the last block or by goto on the tenth failure; result tells
            // the two apart.
            OUT:
                if (result)
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "写入成功！";
                        // The messages append fail_count, the number of retries over the whole
                        // file.
                        MessageBox.Show("写入成功" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
                else
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "写入失败！";
                        MessageBox.Show("写入失败" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                form.BeginInvoke((EventHandler)delegate
                {
                    bar.Visible = false;
                    lab.Text = "";
                });
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// read the specific area with filesteam
        public void read_memory(int size, int unit, string offset, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            // Only size / unit whole blocks are read, so size 10000 with unit 4096 reads two
            // blocks, 8192 bytes.
            wait = 200;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                form.BeginInvoke((EventHandler)delegate
                {
                    bar.Visible = true;
                    bar.Value = 0;
                    lab.Text = "正在读取数据...(0/" + size.ToString() + ")";
                    bar.Maximum = size;
                });
                FileStream fs = null;
                try
                {
                    disableISP();
                    string filepath = dialog.FileName;
                    // FileMode.Create empties any existing file, and blocks are then appended in
                    // address order.
                    fs = new FileStream(filepath, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    bool result = false;
                    int fail_count = 0;
                    for (int i = 0; i < (size / unit); i++)
                    {
                        while (true)
                        {
                            lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                            // A failed block is retried from the same address after the port is
                            // reopened; unlike the uploads, no filler is sent first.
                            if (exportMemory(unit, bw, Convert.ToString(strToHex("0x" + offset) + i * unit, 16)))
                            {
                                break;
                            }
                            else
                            {
                                fail_count++;
                                if (fail_count > 9)
                                {
                                    MessageBox.Show("flash2mem失败");
                                    goto OUT;
                                }
                                uart.Close();
                                uart.Open();
                            }
                        }
                        form.BeginInvoke((EventHandler)delegate
                        {
                            // The bar grows by unit as each queued update runs, so it reaches
                            // (size / unit) × unit.
                            bar.Value += unit;
                            lab.Text = "正在读取数据...(" + bar.Value + "/" + size.ToString() + ")";
                        });
                        if (i == (size / unit) - 1)
                        {
                            result = true;
                        }
                    }
                OUT:
                    if (result)
                    {
                        form.BeginInvoke((EventHandler)delegate
                        {
                            lab.Text = "memory读取成功！";
                            MessageBox.Show("成功" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    else
                    {
                        form.BeginInvoke((EventHandler)delegate
                        {
                            lab.Text = "memory读取失败！";
                            MessageBox.Show("失败" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    bw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    // This second Close covers the exception path; closing a stream that is
                    // already closed has no effect.
                    if (fs != null) fs.Close();
                    form.BeginInvoke((EventHandler)delegate
                    {
                        bar.Visible = false;
                        lab.Text = "";
                    });
                    enableISP();
                    wait = uart.ReadTimeout;
                }
            }
        }

        /// write the specific area with bin file (register)
        public void write_reg_from_file(string offset, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            form.BeginInvoke((EventHandler)delegate
            {
                lab.Text = "正在载入文件...";
            });
            // Padding to 4 makes every group of four bytes complete.
            byte[] bin = getBinFile(4);
            if (bin == null)
                return;
            form.BeginInvoke((EventHandler)delegate
            {
                bar.Visible = true;
                bar.Value = 0;
                lab.Text = "正在升级...(0/" + bin.Length.ToString() + ")";
                bar.Maximum = bin.Length;
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < (bin.Length / 4); i++)
                {
                    // Word i goes to offset + 4i: offset 20000000 with i 3 gives 2000000c.
                    string memaddress = Convert.ToString(strToHex("0x" + offset) + 4 * i, 16).PadLeft(8, '0');
                    // The four file bytes are sent last first, so bytes 78 56 34 12 become the
                    // word 12345678.
                    string memdata = Convert.ToString(bin[4 * i + 3], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i + 2], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i + 1], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i], 16).PadLeft(2, '0');
                    if (op_port("10" + memaddress + memdata, 1) == "ee")
                    {
                        form.BeginInvoke((EventHandler)delegate
                        {
                            bar.Value = i*4;
                            lab.Text = "正在写入...(" + (i*4) + "/" + bin.Length.ToString() + ")";
                        });
                    }
                    else
                    {
                        // The first word the board does not acknowledge stops the write; no retry
                        // is made.
                        MessageBox.Show("import memory失败");
                        break;
                    }
                    if (i == (bin.Length / 4) - 1)
                    {
                        result = true;
                    }
                }
                if (result)
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "写入成功！";
                        MessageBox.Show("写入成功" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
                else
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "写入失败！";
                        MessageBox.Show("写入失败" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                enableISP();
                form.BeginInvoke((EventHandler)delegate
                {
                    bar.Visible = false;
                    lab.Text = "";
                });
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Uploads each block to the same staging address memAddr, then copies it to e2 offset i ×
        /// unit as four hex digits, so unit 16 and block 3 give 0030. No retries, ISP switching or
        /// wait changes happen here. The UI is updated with Invoke, which waits until the UI thread
        /// has run the update.
        /// </summary>
        public void write_e2(int unit, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            byte[] bin = getBinFile(unit);
            if (bin == null)
                return;
            form.Invoke((EventHandler)delegate
            {
                bar.Visible = true;
                bar.Value = 0;
                lab.Text = "正在升级...(0/" + bin.Length.ToString() + ")";
                bar.Maximum = bin.Length;
            });
            try
            {
                bool result = false;
                for (int i = 0; i < (bin.Length / unit); i++)
                {
                    // A failed upload ends the loop. result is set only when the last block's copy
                    // to e2 succeeds.
                    if (importMemory(unit, memAddr, bin, i * unit))
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            bar.Value = (i + 1) * unit;
                            lab.Text = "正在升级...(" + ((i + 1) * unit) + "/" + bin.Length.ToString() + ")";
                        });
                        if (MemoryToE2(unit, memAddr, Convert.ToString(i * unit, 16).PadLeft(4, '0')))
                        {
                            if (i == (bin.Length / unit) - 1)
                            {
                                result = true;
                            }
                        }
                    }
                    else
                        break;
                }
                if (result)
                {
                    form.Invoke((EventHandler)delegate
                    {
                        lab.Text = "升级成功！";
                        MessageBox.Show("升级成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
                else
                {
                    form.Invoke((EventHandler)delegate
                    {
                        lab.Text = "升级失败！";
                        MessageBox.Show("升级失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                form.Invoke((EventHandler)delegate
                {
                    bar.Visible = false;
                    lab.Text = "";
                });
            }
        }

        /// read the e2 with filestream
        public void read_e2(int size, int unit, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                form.Invoke((EventHandler)delegate
                {
                    bar.Visible = true;
                    bar.Value = 0;
                    lab.Text = "正在读取数据...(0/" + size.ToString() + ")";
                    bar.Maximum = size;
                });
                FileStream fs = null;
                try
                {
                    string filepath = dialog.FileName;
                    fs = new FileStream(filepath, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    bool result = false;
                    for (int i = 0; i < (size / unit); i++)
                    {
                        // Each block is copied from e2 offset i × unit into memAddr and read back
                        // as four register words at memAddr, +4, +8 and +12, so each block adds 16
                        // bytes to the file whatever unit is.
                        if (E2ToMemory(unit, Convert.ToString(i * unit, 16).PadLeft(4, '0'), memAddr))
                        {
                            for (int k = 0; k < 4; k++)
                            {

                                string address = Convert.ToString((strToHex("0x" + memAddr) + k * 4), 16);
                                string data = op_port("11" + address, 7);
                                // The eight data digits after the 98 04 header become four bytes,
                                // in the order they were received.
                                bw.Write(strToByte(data.Substring(4, 8)));

                            }

                            form.Invoke((EventHandler)delegate
                            {
                                bar.Value = i * unit + 4;
                                lab.Text = "正在读取数据...(" + (i * unit) + "/" + size.ToString() + ")";
                            });
                        }
                        else
                        {
                            break;
                        }
                        if (i == (size / unit) - 1)
                        {
                            result = true;
                        }
                    }
                    if (result)
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取成功！";
                            MessageBox.Show("成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    else
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取失败！";
                            MessageBox.Show("失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    bw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    if (fs != null) fs.Close();
                    form.Invoke((EventHandler)delegate
                    {
                        bar.Visible = false;
                        lab.Text = "";
                    });
                }
            }
        }

        /// <summary>
        /// Uploads each block to the staging address memAddr with importMemory, then copies it to
        /// flash at offset + i × unit with mem2Flash. A failed copy is retried on its own, without
        /// a new upload. fail_count is shared by both steps over the whole file, and its tenth
        /// increment aborts.
        /// </summary>
        public void write_flash(int unit, string offset, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            // The stopwatch starts before the file dialog, so the reported time includes choosing
            // the file. It is stopped inside the UI callback.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            wait = 200;
            form.BeginInvoke((EventHandler)delegate
            {
                lab.Text = "正在载入文件...";
            });
            byte[] bin = getBinFile(unit);
            if (bin == null)
                return;
            form.BeginInvoke((EventHandler)delegate
            {
                bar.Visible = true;
                bar.Value = 0;
                lab.Text = "正在升级...(0/" + bin.Length.ToString() + ")";
                bar.Maximum = bin.Length;
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (this.importMemory(unit, memAddr, bin, i * unit))
                        {
                            // Progress counts a block once it reaches memAddr, before its flash
                            // copy.
                            form.BeginInvoke((EventHandler)delegate
                            {
                                bar.Value = (i + 1) * unit;
                                lab.Text = "正在升级...(" + ((i + 1) * unit) + "/" + bin.Length.ToString() + ")";
                            });
                            while (true)
                            {
                                // The flash address is the block's offset padded to eight digits:
                                // offset 0 and unit 4096 put block 1 at 00001000.
                                if (this.mem2Flash(unit, memAddr, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0')))
                                {
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        MessageBox.Show("mem2flash失败");
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            break;
                        }
                        else
                        {
                            // Filler and a port reopen precede each new upload attempt, as in
                            // write_memory.
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            if (fail_count > 9)
                            {
                                MessageBox.Show("import memory失败");
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        sw.Stop();
                        lab.Text = "升级成功！";
                        MessageBox.Show("升级成功，重试次数: " + fail_count + " 用时: " + sw.Elapsed.ToString() + "秒", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
                else
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "升级失败！";
                        MessageBox.Show("升级失败" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                form.BeginInvoke((EventHandler)delegate
                {
                    bar.Visible = false;
                    lab.Text = "";
                });
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Each block is copied from flash offset + i × unit to memAddr with flash2Mem, then read
        /// out of memAddr into the file with exportMemory. A failed export is retried on its own,
        /// without copying from flash again, and the tenth failure of either step ends the read.
        /// </summary>
        public void read_flash(int size, int unit, string offset, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            wait = 200;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                form.Invoke((EventHandler)delegate
                {
                    bar.Visible = true;
                    bar.Value = 0;
                    lab.Text = "正在读取数据...(0/" + size.ToString() + ")";
                    bar.Maximum = size;
                });
                FileStream fs = null;
                try
                {
                    disableISP();
                    int fail_count = 0;
                    String filepath = dialog.FileName;
                    fs = new FileStream(filepath, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    bool result = false;
                    for (int i = 0; i < (size / unit); i++)
                    {
                        while (true)
                        {
                            lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                            if (flash2Mem(unit, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0'), memAddr))
                            {
                                while (true)
                                {
                                    lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                                    // The lists are cleared again, so the export reads only its
                                    // own reply and not a leftover byte from flash2Mem.
                                    if (exportMemory(unit, bw, memAddr))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        fail_count++;
                                        if (fail_count > 9)
                                        {
                                            MessageBox.Show("export memory失败");
                                            goto OUT;
                                        }
                                        uart.Close();
                                        uart.Open();
                                    }
                                }
                                // Invoke waits for the UI thread, so progress is drawn before the
                                // next block starts.
                                form.Invoke((EventHandler)delegate
                                {
                                    bar.Value = (i + 1) * unit;
                                    lab.Text = "正在读取数据...(" + ((i + 1) * unit) + "/" + size.ToString() + ")";
                                });
                                break;
                            }
                            else
                            {
                                fail_count++;
                                if (fail_count > 9)
                                {
                                    MessageBox.Show("flash2mem失败");
                                    goto OUT;
                                }
                                uart.Close();
                                uart.Open();
                            }
                        }
                        if (i == (size / unit) - 1)
                        {
                            result = true;
                        }
                    }
                OUT:
                    if (result)
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取成功！";
                            MessageBox.Show("成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    else
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取失败！";
                            MessageBox.Show("失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    bw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    if (fs != null) fs.Close();
                    form.Invoke((EventHandler)delegate
                    {
                        bar.Visible = false;
                        lab.Text = "";
                    });
                    enableISP();
                    wait = uart.ReadTimeout;
                }
            }
        }

        /// <summary>
        /// Text-box form of read_flash. The file path is an argument, progress is one dot per block
        /// after the Reading Flash heading, and the result text is appended at the end.
        /// </summary>
        public void read_flash(string filepath, int size, int unit, string offset, string memAddr, RichTextBox tb)
        {
            int count = 0;
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Reading Flash";
            });
            FileStream fs = null;
            try
            {
                disableISP();
                fs = new FileStream(filepath, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < (size / unit); i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (flash2Mem(unit, Convert.ToString(strToHex("0x" + offset) + i * unit, 16).PadLeft(8, '0'), memAddr))
                        {
                            while (true)
                            {
                                lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                                if (exportMemory(unit, bw, memAddr))
                                {
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        tb.BeginInvoke((EventHandler)delegate
                                        {
                                            // The pattern takes the heading and every dot after
                                            // it, so Reading Flash followed by its dots becomes
                                            // the error text, and Failed is appended after it.
                                            Regex rg = new Regex(@"Reading Flash[.]*");
                                            tb.Text = rg.Replace(tb.Text, "Error: ExportMemory Failed");
                                        });
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            tb.BeginInvoke((EventHandler)delegate
                            {
                                count += unit;
                                tb.AppendText(".");
                            });
                            break;
                        }
                        else
                        {
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Reading Flash[.]*");
                                    tb.Text = rg.Replace(tb.Text, "Error: Flash2Mem Failed");
                                });
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == (size / unit) - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
                bw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                if (fs != null) fs.Close();
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Text-box form of write_flash, reading filepath through the 4096-padded getBinFile, so a
        /// 5000-byte file is sent as 8192 bytes, the last 3192 of them zero.
        /// </summary>
        public void write_flash(string filepath, int unit, string offset, string memAddr, RichTextBox tb)
        {
            int count = 0;
            wait = 200;
            byte[] bin = getBinFile(filepath);
            // A null here covers any read failure, and each one is reported as a missing file.
            if (bin == null)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += filepath + " does not exist" + Environment.NewLine;
                });
                return;
            }
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Writing Flash";
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (importMemory(unit, memAddr, bin, i * unit))
                        {
                            while (true)
                            {
                                if (mem2Flash(unit, memAddr, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0')))
                                {
                                    tb.BeginInvoke((EventHandler)delegate
                                    {
                                        count += unit;
                                        tb.AppendText(".");
                                    });
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        tb.BeginInvoke((EventHandler)delegate
                                        {
                                            Regex rg = new Regex(@"Writing Flash[.]*");
                                            tb.Text = rg.Replace(tb.Text, "Error: Mem2Flash Failed");
                                        });
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            break;
                        }
                        else
                        {
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Writing Flash[.]*");
                                    tb.Text = rg.Replace(tb.Text, "Error: ImportMemory Failed");
                                });
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// read the specific area with filestream
        public void read_memory(string filepath, int size, int unit, string offset, RichTextBox tb)
        {
            // Text-box form of read_memory: blocks are read directly from offset + i × unit into
            // the file, with one dot per block.
            int count = 0;
            wait = 200;
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Reading Memory";
            });
            FileStream fs = null;
            try
            {
                disableISP();
                fs = new FileStream(filepath, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);
                bool result = false;
                int fail_count = 0;
                for (int i = 0; i < size / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (exportMemory(unit, bw, Convert.ToString(strToHex("0x" + offset) + i * unit, 16)))
                        {
                            break;
                        }
                        else
                        {
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Reading Memory[.]*");
                                    tb.Text = rg.Replace(tb.Text, "Error: ExportMemory Failed");
                                });
                                goto OUT;

                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        count += unit;
                        tb.AppendText(".");
                    });
                    if (i == (size / unit) - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
                bw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                if (fs != null) fs.Close();
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// write the specific area with bin file
        public void write_memory(string filepath, int unit, string offset, RichTextBox tb)
        {
            // Text-box form of write_memory. The file is padded to 4096 bytes, and a file that
            // cannot be read returns before any text or port traffic.
            int count = 0;
            wait = 200;
            byte[] bin = getBinFile(filepath);
            if (bin == null) return;
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Writing Memory";
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (this.importMemory(unit, Convert.ToString((strToHex("0x" + offset) + i * unit), 16), bin, i * unit))
                        {
                            tb.BeginInvoke((EventHandler)delegate
                            {
                                count += unit;
                                tb.AppendText(".");
                            });
                            break;
                        }
                        else
                        {
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Writing Memory...[0-9]+/[0-9]+");
                                    tb.Text = rg.Replace(tb.Text, "Error: ImportMemory Failed");
                                });
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// write the specific area with bin file (register)
        public void write_reg_from_file(string filepath, string offset, RichTextBox tb)
        {
            // Text-box form of write_reg_from_file. getBinFile pads to 4096 bytes, so a 10-byte
            // file is written as 1024 words, those after the first three all zero.
            byte[] bin = getBinFile(filepath);
            if (bin == null) return;
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Writing Memory";
            });
            try
            {
                disableISP();
                bool result = false;
                for (int i = 0; i < (bin.Length / 4); i++)
                {
                    string memaddress = Convert.ToString(strToHex("0x" + offset) + 4 * i, 16).PadLeft(8, '0');
                    string memdata = Convert.ToString(bin[4 * i + 3], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i + 2], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i + 1], 16).PadLeft(2, '0') + Convert.ToString(bin[4 * i], 16).PadLeft(2, '0');
                    if (op_port("10" + memaddress + memdata, 1) == "ee")
                    {
                        // A dot is added every 25 words, when 4i is a multiple of 100, which is
                        // every 100 bytes.
                        if (4 * i % 100 == 0)
                        {
                            tb.BeginInvoke((EventHandler)delegate
                            {
                                tb.AppendText(".");
                            });
                        }
                    }
                    else
                    {
                        tb.BeginInvoke((EventHandler)delegate
                        {
                            Regex rg = new Regex(@"Writing Memory...[0-9]+/[0-9]+");
                            tb.Text = rg.Replace(tb.Text, "Error: ImportMemory Failed");
                        });
                        break;
                    }

                    if (i == (bin.Length / 4 - 1))
                    {
                        result = true;
                    }
                }
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// read the specific area with filestream
        public void read_sdcard(int size, int unit, string offset, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            // Same flow as read_flash, with sdCard2Mem (request 48) in place of flash2Mem and the
            // same staging address memAddr.
            wait = 200;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "镜像文件(*.img)|*.img|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                form.Invoke((EventHandler)delegate
                {
                    bar.Visible = true;
                    bar.Value = 0;
                    lab.Text = "正在读取数据...(0/" + size.ToString() + ")";
                    bar.Maximum = size;
                });
                FileStream fs = null;
                try
                {
                    disableISP();
                    int fail_count = 0;
                    String filepath = dialog.FileName;
                    fs = new FileStream(filepath, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    bool result = false;
                    for (int i = 0; i < (size / unit); i++)
                    {
                        while (true)
                        {
                            lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                            if (sdCard2Mem(unit, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0'), memAddr))
                            {
                                while (true)
                                {
                                    lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                                    if (exportMemory(unit, bw, memAddr))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        fail_count++;
                                        if (fail_count > 9)
                                        {
                                            MessageBox.Show("export memory失败");
                                            goto OUT;
                                        }
                                        uart.Close();
                                        uart.Open();
                                    }
                                }
                                form.Invoke((EventHandler)delegate
                                {
                                    bar.Value = (i + 1) * unit;
                                    lab.Text = "正在读取数据...(" + ((i + 1) * unit) + "/" + size.ToString() + ")";
                                });
                                break;
                            }
                            else
                            {
                                fail_count++;
                                if (fail_count > 9)
                                {
                                    MessageBox.Show("SDCard2mem失败");
                                    goto OUT;
                                }
                                uart.Close();
                                uart.Open();
                            }
                        }
                        if (i == (size / unit) - 1)
                        {
                            result = true;
                        }
                    }
                OUT:
                    if (result)
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取成功！";
                            MessageBox.Show("成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    else
                    {
                        form.Invoke((EventHandler)delegate
                        {
                            lab.Text = "读取失败！";
                            MessageBox.Show("失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        });
                    }
                    bw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    if (fs != null) fs.Close();
                    form.Invoke((EventHandler)delegate
                    {
                        bar.Visible = false;
                        lab.Text = "";
                    });
                    enableISP();
                    wait = uart.ReadTimeout;
                }
            }
        }

        /// <summary>
        /// Text-box form of read_sdcard. The heading and the dots use Invoke, which waits for the
        /// UI thread, while the error and result texts use BeginInvoke.
        /// </summary>
        public void read_sdcard(string filepath, int size, int unit, string offset, string memAddr, RichTextBox tb)
        {
            int count = 0;
            wait = 200;
            tb.Invoke((EventHandler)delegate
            {
                tb.Text += "Reading SDCard";
            });
            FileStream fs = null;
            try
            {
                disableISP();
                int fail_count = 0;
                fs = new FileStream(filepath, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);
                bool result = false;
                for (int i = 0; i < (size / unit); i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (sdCard2Mem(unit, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0'), memAddr))
                        {
                            while (true)
                            {
                                lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                                if (exportMemory(unit, bw, memAddr))
                                {
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        tb.BeginInvoke((EventHandler)delegate
                                        {
                                            Regex rg = new Regex(@"Reading SDCard[.]*");
                                            tb.Text = rg.Replace(tb.Text, "Error: ExportMemory Failed");
                                        });
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            tb.Invoke((EventHandler)delegate
                            {
                                count += unit;
                                tb.AppendText(".");
                            });
                            break;
                        }
                        else
                        {
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Reading SDCard[.]*");
                                    tb.Text = rg.Replace(tb.Text, "Error: SDCard2Mem Failed");
                                });
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == (size / unit) - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
                bw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                if (fs != null) fs.Close();
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Same flow as write_flash, with mem2SDCard (request 42) copying each uploaded block from
        /// memAddr to offset + i × unit.
        /// </summary>
        public void write_sdcard(int unit, string offset, string memAddr, ToolStripStatusLabel lab, ToolStripProgressBar bar, Form form)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            wait = 200;
            form.BeginInvoke((EventHandler)delegate
            {
                lab.Text = "正在载入文件...";
            });
            byte[] bin = getBinFile(unit);
            if (bin == null)
                return;
            form.BeginInvoke((EventHandler)delegate
            {
                bar.Visible = true;
                bar.Value = 0;
                lab.Text = "正在升级...(0/" + bin.Length.ToString() + ")";
                bar.Maximum = bin.Length;
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (this.importMemory(unit, memAddr, bin, i * unit))
                        {
                            form.BeginInvoke((EventHandler)delegate
                            {
                                bar.Value = (i + 1) * unit;
                                lab.Text = "正在升级...(" + ((i + 1) * unit) + "/" + bin.Length.ToString() + ")";
                            });
                            while (true)
                            {
                                if (this.mem2SDCard(unit, memAddr, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0')))
                                {
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        MessageBox.Show("mem2SDCard失败");
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            break;
                        }
                        else
                        {
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            if (fail_count > 9)
                            {
                                MessageBox.Show("import memory失败");
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        sw.Stop();
                        lab.Text = "升级成功！";
                        MessageBox.Show("升级成功，重试次数: " + fail_count + " 用时: " + sw.Elapsed.ToString() + "秒", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
                else
                {
                    form.BeginInvoke((EventHandler)delegate
                    {
                        lab.Text = "升级失败！";
                        MessageBox.Show("升级失败" + fail_count, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                form.BeginInvoke((EventHandler)delegate
                {
                    bar.Visible = false;
                    lab.Text = "";
                });
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Text-box form of write_sdcard. Here the dot is added after the upload and before the
        /// copy to offset + i × unit.
        /// </summary>
        public void write_sdcard(string filepath, int unit, string offset, string memAddr, RichTextBox tb)
        {
            int count = 0;
            wait = 200;
            byte[] bin = getBinFile(filepath);
            if (bin == null)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += filepath + " does not exist" + Environment.NewLine;
                });
                return;
            }
            tb.BeginInvoke((EventHandler)delegate
            {
                tb.Text += "Writing SDCard";
            });
            try
            {
                disableISP();
                int fail_count = 0;
                bool result = false;
                for (int i = 0; i < bin.Length / unit; i++)
                {
                    while (true)
                    {
                        lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                        if (importMemory(unit, memAddr, bin, i * unit))
                        {
                            tb.BeginInvoke((EventHandler)delegate
                            {
                                count += unit;
                                tb.AppendText(".");
                            });
                            while (true)
                            {
                                if (mem2SDCard(unit, memAddr, Convert.ToString((strToHex("0x" + offset) + i * unit), 16).PadLeft(8, '0')))
                                {
                                    break;
                                }
                                else
                                {
                                    fail_count++;
                                    if (fail_count > 9)
                                    {
                                        tb.BeginInvoke((EventHandler)delegate
                                        {
                                            Regex rg = new Regex(@"Writing SDCard[.]*");
                                            tb.Text = rg.Replace(tb.Text, "Error: Mem2SDCard Failed");
                                        });
                                        goto OUT;
                                    }
                                    uart.Close();
                                    uart.Open();
                                }
                            }
                            break;
                        }
                        else
                        {
                            byte[] trash = getTrashBin(unit);
                            uart.Write(trash, 0, unit);
                            fail_count++;
                            if (fail_count > 9)
                            {
                                tb.BeginInvoke((EventHandler)delegate
                                {
                                    Regex rg = new Regex(@"Writing SDCard[.]*");
                                    tb.Text = rg.Replace(tb.Text, "Error: ImportMemory Failed");
                                });
                                goto OUT;
                            }
                            uart.Close();
                            uart.Open();
                        }
                    }
                    if (i == bin.Length / unit - 1)
                    {
                        result = true;
                    }
                }
            OUT:
                if (result)
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Success" + Environment.NewLine);
                    });
                }
                else
                {
                    tb.BeginInvoke((EventHandler)delegate
                    {
                        tb.AppendText("Failed" + Environment.NewLine);
                    });
                }
            }
            catch (Exception ex)
            {
                tb.BeginInvoke((EventHandler)delegate
                {
                    tb.Text += Environment.NewLine + ex.Message + Environment.NewLine;
                });
            }
            finally
            {
                enableISP();
                wait = uart.ReadTimeout;
            }
        }

        /// <summary>
        /// Sends the jump image, read through the 4096-padded getBinFile, in 68-byte pieces without
        /// waiting for replies, clearing both lists before each piece. Only whole pieces go out, so
        /// a 4000-byte file padded to 4096 sends 60 pieces, 4080 bytes. After the last piece it
        /// runs detect_isp and shows a success box. A file that cannot be read returns without a
        /// message.
        /// </summary>
        public void downloadFirmware()
        {
            int SIZE = 68;
            byte[] bin = getBinFile("FH61\\jump.hex");
            if (bin == null) return;
            try
            {
                bool result = false;
                for (int i = 0; i < bin.Length / SIZE; i++)
                {
                    lock (uartBuffer) { uartBuffer.Clear(); uartReceivedData.Clear(); }
                    uart.Write(bin, i * SIZE, SIZE);
                    if (i == bin.Length / SIZE - 1)
                    {
                        result = true;
                    }
                }
                if (result)
                {
                    detect_isp();
                    MessageBox.Show("从串口启动成功");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public void upgrade_firmware()
        {
        }

        /// <summary>
        /// Two strings that end in the form FILE&lt;path&gt;, with a path made of letters, digits,
        /// colon, backslash, dot and underscore, are compared by file contents. Any other pair,
        /// including one where only one side has that form, is compared as plain text. Files are
        /// read through getBinFile and padded to 4096 bytes, so files that differ only by trailing
        /// zero bytes inside the same 4096-byte span compare equal. A file that cannot be read
        /// gives false.
        /// </summary>
        public bool compare(string param0, string param1)
        {
            Regex rgxFILE = new Regex(@"(FILE<)([a-zA-Z0-9:\\\._]*)(>)$");
            Match matchFILE0 = rgxFILE.Match(param0);
            Match matchFILE1 = rgxFILE.Match(param1);
            if (matchFILE0.Success && matchFILE1.Success)
            {
                string path0 = matchFILE0.Groups[2].ToString();
                string path1 = matchFILE1.Groups[2].ToString();
                byte[] file0 = getBinFile(path0);
                byte[] file1 = getBinFile(path1);
                if (file0 == null || file1 == null)
                {
                    return false;
                }
                if (file0.Length != file1.Length)
                {
                    return false;
                }
                for (int i = 0; i < file0.Length; i++)
                {
                    if (file0[i] != file1[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return param0 == param1;
        }

        /// <summary>
        /// Writes desfile as a 64-byte header followed by the bytes of srcfile; a missing srcfile
        /// returns without writing. Header bytes 48 to 51 hold the file length and 56 to 59 the
        /// first backslash-separated field of imgAddress, both little-endian, and byte 60 holds the
        /// low eight bits of the byte sum; every other header byte is zero.
        /// </summary>
        public void bin2firmware(string srcfile, string desfile, string imgAddress)
        {
            byte[] bin = null;
            if (!File.Exists(srcfile)) return;
            FileStream fs = new FileStream(srcfile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            bin = br.ReadBytes((int)fs.Length);

            byte[] head = new byte[64];
            string[] variables = imgAddress.Split(new char[] { '\\' });
            // Length 0x1234 becomes 00001234, the bytes 00 00 12 34, reversed to 34 12 00 00.
            byte[] imgLen = strToByte(Convert.ToString(fs.Length, 16).PadLeft(8, '0'));
            Array.Reverse(imgLen);
            byte[] imgAddr = strToByte(variables[0].PadLeft(8, '0'));
            Array.Reverse(imgAddr);
            // The bytes 01 02 ff sum to 258, stored as 0x02.
            byte crc = (byte)bin.Sum(b => b);

            imgLen.CopyTo(head, 48);
            imgAddr.CopyTo(head, 56);
            head[60] = crc;

            br.Close();
            fs.Close();

            List<byte> tmp = new List<byte>();
            tmp.AddRange(head);
            tmp.AddRange(bin);

            // The destination is created anew, so no bytes of an older, longer file remain.
            fs = new FileStream(desfile, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(tmp.ToArray());
            bw.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes desfile as a 512-byte header followed by srcfile's bytes. The header holds four
        /// fixed four-byte fields at 0, 4, 8 and 12, the count of backslash-separated addresses at
        /// 16, and those addresses at 20. At 304 to 316 it holds the length, a fixed field, the
        /// first address and the byte-sum checksum. Numbers are stored little-endian.
        /// </summary>
        public void bin2flash(string srcfile, string desfile, string imgAddress)
        {
            byte[] bin = null;
            if (!File.Exists(srcfile)) return;
            FileStream fs = new FileStream(srcfile, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            bin = br.ReadBytes((int)fs.Length);

            byte[] head = new byte[512];
            // These four bytes are the same ones uart_DataReceived sends in answer to the boot
            // marker.
            byte[] postHead = new byte[] { 0xf8, 0xc9, 0xb7, 0xa4 }; //0xa4b7c9f8
            byte[] magic = new byte[] { 0x31, 0x36, 0x48, 0x46 }; // FH16
            byte[] version = new byte[] { 0x01, 0x00, 0x00, 0x00 };
            byte[] preHead = new byte[] { 0x00, 0x02, 0x00, 0x00 };
            string[] variables = imgAddress.Split(new char[] { '\\' });
            // imgAddress 10000000\20000000 gives a count of 2 (02 00 00 00) and a table of 00 00
            // 00 10 followed by 00 00 00 20.
            byte[] imgCount = strToByte(Convert.ToString(variables.Length, 16).PadLeft(8, '0'));
            Array.Reverse(imgCount);
            // The 128-byte table has room for 32 addresses of four bytes each.
            byte[] addr = new byte[128];
            for (int i = 0; i < variables.Length; i++)
            {
                byte[] byt = strToByte(variables[i].PadLeft(8, '0'));
                Array.Reverse(byt);
                byt.CopyTo(addr, i * 4);
            }
            byte[] imgLen = strToByte(Convert.ToString(fs.Length, 16).PadLeft(8, '0'));
            Array.Reverse(imgLen);
            byte[] version2 = new byte[] { 0x00, 0x02, 0x00, 0x00 };
            byte[] imgAddr = strToByte(variables[0].PadLeft(8, '0'));
            Array.Reverse(imgAddr);
            byte crc = (byte)bin.Sum(b => b);

            postHead.CopyTo(head, 0);
            magic.CopyTo(head, 4);
            version.CopyTo(head, 8);
            preHead.CopyTo(head, 12);
            imgCount.CopyTo(head, 16);
            addr.CopyTo(head, 20);
            imgLen.CopyTo(head, 304);
            version2.CopyTo(head, 308);
            imgAddr.CopyTo(head, 312);
            head[316] = crc;

            br.Close();
            fs.Close();

            List<byte> tmp = new List<byte>();
            tmp.AddRange(head);
            tmp.AddRange(bin);

            fs = new FileStream(desfile, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(tmp.ToArray());
            bw.Close();
            fs.Close();
        }
        #endregion
        #endregion 上述已经完成的升级功能
    }
}
