using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DTU.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DTU.Tests
{
    /// <summary>
    /// Drives the program's own forms in-process: private members by reflection, the message loop
    /// by DoEvents, modal dialogs from a timer, and the device stand-in as a child process.
    /// </summary>
    static class Harness
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static string Root { get; } = FindRoot();

        public static string Template => Path.Combine(Root, "src", "Project", "DTU_Template.xml");

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        public static void Click(Form form, string button)
        {
            Call(form, button, form, EventArgs.Empty);
        }

        public static void Pump(Func<bool> done, int timeout = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < timeout, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static string[] Log(FormMain main)
        {
            return Get<ListView>(main, "listViewLog").Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
        }

        public static void PumpUntilLogged(FormMain main, string message, int timeout = 20000)
        {
            Pump(() => Log(main).Contains(message), timeout);
        }

        /// <summary>
        /// Runs open, which shows a modal dialog of type T, and act on that dialog once it shows;
        /// the dialog is closed afterwards if act left it open.
        /// </summary>
        public static void Dialog<T>(Action open, Action<T> act) where T : Form
        {
            Exception error = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                try { act(form); }
                catch (Exception ex) { error = ex; }
                if (form.Visible)
                    form.Close();
            };
            timer.Start();
            open();
            timer.Dispose();
            if (error != null)
                throw new Exception("in dialog: " + error.Message, error);
        }

        /// <summary>
        /// Starts stubs/dtu_device.py on a new link and returns it once the link is there.
        /// </summary>
        public static Device StartDevice(string arguments = "")
        {
            string link = Path.Combine(Path.GetTempPath(), "ttyDTU-" + Guid.NewGuid().ToString("N"));
            Process process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Root, "stubs", "dtu_device.py")}\" {link} {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            });
            Pump(() => File.Exists(link), 10000);
            return new Device { Link = link, Process = process };
        }

        /// <summary>
        /// Opens the main window as the program does, with Options.cfg naming the port, and loads
        /// the shipped template.
        /// </summary>
        public static FormMain StartMain(string portName = "COM1")
        {
            Options.PortName = portName;
            Options.Save();
            FormMain main = new FormMain();
            main.Show();
            Call(main, "LoadScheme", Template);
            Application.DoEvents();
            return main;
        }
    }

    class Device : IDisposable
    {
        public string Link;
        public Process Process;

        public void Dispose()
        {
            if (!Process.HasExited)
                Process.Kill();
            Process.WaitForExit();
            File.Delete(Link);
        }
    }
}
