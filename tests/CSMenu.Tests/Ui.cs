using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CSMenu.Tests
{
    /// <summary>
    /// Drives the forms as a user would. Each test runs on a thread of its own, which is the
    /// forms' UI thread, so their timers end with it.
    /// </summary>
    static class Ui
    {
        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); } catch (Exception e) { error = e; }
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    form.Close();
                // A menu left waiting on the pipe ends its wait when a client connects.
                while (Connect(200)) { }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(60000))
                throw new TimeoutException("The forms stopped answering, as under a message box.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!done())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>What the taskbar button does: connect to the pipe "CSMenu".</summary>
        public static bool Connect(int timeout)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "CSMenu", PipeDirection.In))
                    pipe.Connect(timeout);
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        public static void Summon(Form menu)
        {
            Task<bool> client = Task.Run(() => Connect(15000));
            PumpUntil(() => client.IsCompleted && menu.Visible && menu.Top >= 0);
            Assert.True(client.Result);
        }

        /// <summary>Starts a menu as the program does and summons it.</summary>
        public static T Summoned<T>() where T : Form, new()
        {
            T menu = new T();
            menu.Show();
            Summon(menu);
            return menu;
        }

        public static void Raise(Control control, string eventName)
        {
            typeof(Control).GetMethod("On" + eventName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>Runs the action, closing the message boxes it shows; says whether there were any.</summary>
        public static bool ClosingMessageBoxes(Action action)
        {
            bool saw = false;
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true })
            {
                closer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray()) { saw = true; box.Close(); } };
                action();
            }
            return saw;
        }

        public static object Field(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static T[] Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Where(form => !form.IsDisposed).ToArray();
        }

        /// <summary>The menu rows, in screen order: labels whose tag is a row index.</summary>
        public static Label[] Rows(Form menu)
        {
            return menu.Controls.OfType<Label>().Where(l => l.Tag != null && Convert.ToInt32(l.Tag) >= 0).OrderBy(l => Convert.ToInt32(l.Tag)).ToArray();
        }
    }
}
