using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace tests
{
    /// <summary>
    /// A user's hand on the program: menu handlers called as their clicks call them, and the
    /// program's own file dialogs answered on their thread and message boxes through xdotool on the test's display.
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

        /// <summary>Answers the next file dialog with path, as typed into its file name box and its Open or Save
        /// button pressed, on the dialog's own thread (typed keys are lost to the box's completion list).</summary>
        public static Thread FileDialog(string path)
        {
            Thread t = new Thread(() =>
            {
                for (int i = 0; i < 600; i++, Thread.Sleep(100))
                {
                    Form f;
                    try { f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == "DialogForm"); }
                    catch (InvalidOperationException) { continue; }
                    object owner = f == null ? null : f.GetType().GetField("owner", All).GetValue(f);
                    if (!(owner is FileDialog)) continue;
                    f.Invoke((Action)(() =>
                    {
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(owner)).Text = path;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(owner)).PerformClick();
                    }));
                    return;
                }
            });
            t.IsBackground = true;
            t.Start();
            return t;
        }

        /// <summary>Clicks OK (or button) on the next message box, again until it is gone (a box clicked before it is ready stays).</summary>
        public static Process OK(string button = "OK")
        {
            return Xdo("for i in $(seq 300); do w=$(xdotool search --onlyvisible --name \"^" + button + "$\" | head -1); if [ -n \"$w\" ]; then seen=1; sleep 0.3; xdotool mousemove --window $w 5 5 click 1; elif [ -n \"$seen\" ]; then break; fi; sleep 0.2; done");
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
