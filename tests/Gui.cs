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

        /// <summary>Types a path into the next file dialog (Mono titles them Open and Save As) and clicks its Open or Save button.</summary>
        public static Process FileDialog(string path)
        {
            return Xdo("timeout 60 xdotool search --sync --onlyvisible --name \"^(Open|Save As)$\" windowfocus --sync %1 type --delay 1 " + path + " && for w in $(xdotool search --onlyvisible --name \"^(Open|Save)$\"); do xdotool mousemove --window $w 5 5 click 1; done");
        }

        /// <summary>Clicks OK on the next message box.</summary>
        public static Process OK()
        {
            return Xdo("timeout 60 xdotool search --sync --onlyvisible --name ^OK$ mousemove --window %1 5 5 click 1");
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
