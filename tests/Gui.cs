using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace tests
{
    /// <summary>
    /// A user's hand on the program: menu handlers called as their clicks call them, and the
    /// program's own file dialogs and message boxes answered through xdotool on the test's display.
    /// </summary>
    public static class Gui
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, All).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, All).GetValue(o);
        }

        static Process Xdo(string script)
        {
            return Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
        }

        /// <summary>Types a path into the next file dialog (Mono titles them Open and Save As) and clicks its Open or Save button
        /// until it closes (a click may only close the file name's completion list).</summary>
        public static Process FileDialog(string path)
        {
            return Xdo("timeout 60 xdotool search --sync --onlyvisible --name \"^(Open|Save As)$\" sleep 0.5 windowfocus --sync %1 type --delay 1 " + path + " && for i in $(seq 20); do ws=$(xdotool search --onlyvisible --name \"^(Open|Save)$\"); [ -z \"$ws\" ] && break; for w in $ws; do xdotool mousemove --window $w 5 5 click 1; done; sleep 0.5; done");
        }

        /// <summary>Clicks OK on the next message box, again until it is gone (a box clicked before it is ready stays).</summary>
        public static Process OK()
        {
            return Xdo("for i in $(seq 300); do w=$(xdotool search --onlyvisible --name \"^OK$\" | head -1); if [ -n \"$w\" ]; then seen=1; sleep 0.3; xdotool mousemove --window $w 5 5 click 1; elif [ -n \"$seen\" ]; then break; fi; sleep 0.2; done");
        }

        /// <summary>Pumps the window messages until done holds, for at most a minute.</summary>
        public static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 6000 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }
    }
}
