using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SylaTra.Tests
{
    /// <summary>Runs forms as a WinForms program does, and reaches the members the designer keeps private.</summary>
    internal static class Ui
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        private static readonly List<System.Windows.Forms.Timer> Timers = new List<System.Windows.Forms.Timer>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action body in Work.GetConsumingEnumerable())
                    body();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs the body on the one window thread, as a program's Main runs (Mono's WinForms posts every
        /// event to the first thread that made a control), and rethrows what it threw.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            bool late = false;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                // A window that never gets what a test waits for is closed, so that no modal loop stays.
                DateTime end = DateTime.Now.AddSeconds(30);
                Every(form =>
                {
                    if (DateTime.Now < end) return;
                    late = true;
                    form.Close();
                });
                try { body(); }
                catch (Exception e) { error = e; }
                finally
                {
                    Timers.ForEach(timer => timer.Dispose());
                    Timers.Clear();
                    done.Set();
                }
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "the window thread did not end");
            Assert.False(late && error == null, "timed out: the windows were closed");
            if (error != null) ExceptionDispatchInfo.Capture(error is TargetInvocationException ? error.InnerException : error).Throw();
        }

        /// <summary>Handles the window messages until the condition holds.</summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Looks at every open form from a timer, which also ticks inside modal dialogs.</summary>
        public static void Every(Action<Form> look)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    look(form);
            };
            timer.Start();
            Timers.Add(timer);
        }

        /// <summary>Closes each message box as it comes up and keeps "caption: text".</summary>
        public static List<string> CloseMessageBoxes()
        {
            List<string> shown = new List<string>();
            Every(form =>
            {
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible) return;
                shown.Add(form.Text + ": " + Get(form, "msgbox_text"));
                form.Close();
            });
            return shown;
        }

        public static object Get(object target, string name)
        {
            return target.GetType().GetField(name, All).GetValue(target);
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Get(target, name);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetProperty(name, All).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(name, All).Invoke(target is Type ? null : target, args);
        }

        /// <summary>Types Enter in a text box, as the KeyPress handlers see it.</summary>
        public static void PressEnter(object form, string handler, TextBox box)
        {
            Call(form, handler, box, new KeyPressEventArgs('\r'));
        }
    }
}
