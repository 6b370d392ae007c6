/*
 * Starts a board per process by running stubs/board/start.sh with environment variables that name
 * its port, tty, pid, dump and log files, all under one /tmp prefix, then writes port.dat and
 * optionally opens and detects the port through a pub. Read signals the board process for a fresh
 * dump and rebuilds the requested bytes from its page lines. Dispose closes the pub's port first
 * and then runs the script with stop. MainWindow builds a board without connecting and shows a
 * Normal window, closing every other open form when disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using pubfunc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>
    /// Brings up the stand-in board (stubs/board) on a pty pair of its own and joins a pub to it
    /// as Normal's start does: port.dat, set_port, detect_isp. Needs LD_PRELOAD=stubs/board/ptyfix.so.
    /// </summary>
    public sealed class Board : IDisposable
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        public readonly string Port, Name;
        public readonly pub Pub = new pub();

        public Board(string chip = "52", string env = "", bool connect = true, string port = null)
        {
            // The process id keeps the files of separate runs apart; chip "52" in process 1234
            // gives /tmp/isp-test-52-1234.
            Name = "/tmp/isp-test-" + chip + "-" + Process.GetCurrentProcess().Id;
            Port = port ?? Name + "-port";
            Script("", "BOARD_CHIP=" + chip + " " + env);
            File.WriteAllText("port.dat", Port + ",115200,NONE,8,1,100,COM2\r\n");
            // MainWindow passes false and later closes n.mypub instead of Pub.
            if (!connect) return;
            Pub.set_port();
            Pub.detect_isp();
        }

        /// <summary>
        /// If no ancestor holds start.sh, dir becomes null and Path.Combine throws.
        /// </summary>
        static string FindRoot(string dir)
        {
            while (!File.Exists(Path.Combine(dir, "stubs/board/start.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        void Script(string arg, string env)
        {
            // env goes last, so caller settings such as BOARD_REFUSE_IMPORTS=10 join the fixed
            // ones.
            string vars = "BOARD_PORT=" + Port + " BOARD_TTY=" + Name + "-tty BOARD_PIDS=" + Name + ".pids BOARD_DUMP=" + Name + ".dump BOARD_LOG=" + Name + ".log " + env;
            Process p = Process.Start(new ProcessStartInfo("sh", "-c \"env " + vars + " sh " + Root + "/stubs/board/start.sh " + arg + "\"") { UseShellExecute = false });
            p.WaitForExit();
        }

        /// <summary>Bytes of one of the board's spaces (memory, flash, eeprom, sd, boot), from a fresh dump.</summary>
        public byte[] Read(string space, long address, int length)
        {
            string dump = Name + ".dump";
            // A changed first line marks a new dump; the value is empty when no dump exists yet.
            string seq = File.Exists(dump) ? File.ReadLines(dump).First() : "";
            // The pid is the second space-separated field of the line starting with "board".
            string pid = File.ReadLines(Name + ".pids").First(l => l.StartsWith("board")).Split(' ')[1];
            Process.Start("kill", "-USR1 " + pid).WaitForExit();
            // Polls at most 100 times at 20 ms, about two seconds, then reads whatever dump is
            // there.
            for (int i = 0; i < 100 && (!File.Exists(dump) || File.ReadLines(dump).First() == seq); i++) Thread.Sleep(20);
            // Bytes absent from the dump read as 0xff for flash and eeprom, 0 elsewhere.
            byte fill = (byte)(space == "flash" || space == "eeprom" ? 0xff : 0);
            byte[] result = Enumerable.Repeat(fill, length).ToArray();
            foreach (string[] f in File.ReadLines(dump).Skip(1).Select(l => l.Split(' ')).Where(f => f[0] == space))
            {
                long page = Convert.ToInt64(f[1], 16);
                // Each page line carries 256 bytes as hex; with page 0x1000, address 0x1060 and
                // length 16, page bytes 0x60 to 0x6f fill result 0 to 15.
                for (int i = 0; i < 256; i++)
                    if (page + i >= address && page + i < address + length)
                        result[page + i - address] = Convert.ToByte(f[2].Substring(i * 2, 2), 16);
            }
            return result;
        }

        /// <summary>Closes a pub's port as the main window's 关闭串口 does.</summary>
        public static void Close(pub p)
        {
            // DoEvents keeps messages flowing so the listener can clear listening before uart
            // closes.
            p.closing = true;
            while (p.listening) System.Windows.Forms.Application.DoEvents();
            p.uart.Close();
        }

        public void Dispose()
        {
            Close(Pub);
            Script("stop", "");
        }
    }

    /// <summary>A board and the main window started on it, as the program starts; closed again after each test.</summary>
    public abstract class MainWindow : IDisposable
    {
        protected readonly Board board = new Board(connect: false);
        protected readonly tools.Normal n = new tools.Normal();

        protected MainWindow()
        {
            n.Show();
        }

        public void Dispose()
        {
            // ToArray copies the list first, because closing a form changes OpenForms.
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => !(f is tools.Normal)).ToArray()) f.Close();
            Board.Close(n.mypub);
            n.Hide();
            board.Dispose();
        }
    }
}
