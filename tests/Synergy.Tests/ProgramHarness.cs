using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EmsServer = EmsService.EmsServer;
using Synergy.Management;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Synergy.Tests
{
    /// <summary>
    /// Opens MainForm the way Program.Main does against the in-process service stand-in
    /// (EmsServiceFixture), answers the modal dialogs the program opens, and reaches its private
    /// members. Create one per test on the test's thread; Dispose closes the forms.
    /// </summary>
    public sealed class ProgramHarness : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
        private readonly Timer answerTimer = new Timer { Interval = 100 };

        public ProgramHarness(EmsServiceFixture service)
        {
            Server = service?.Server;
            answerTimer.Tick += (s, e) => AnswerOpenDialog();
            answerTimer.Start();
        }

        public EmsServer Server { get; }

        public MainForm Form { get; private set; }

        /// <summary>"Caption: text" of every modal dialog answered so far (message boxes give their text).</summary>
        public List<string> Dialogs { get; } = new List<string>();

        /// <summary>True when every queued answer has been used.</summary>
        public bool Answered => answers.Count == 0;

        /// <summary>
        /// Queues new MainForm(), shown, with the connection dialog answered (URL defaults to the
        /// stand-in's); MainForm_Load runs for real. Queue extra answers first (e.g. a bad URL's
        /// message box) with Answer.
        /// </summary>
        public MainForm Open(string user = "admin", string password = "admin", string url = null)
        {
            AnswerConnect(user, password, url ?? Server.BaseUrl);
            Form = new MainForm();
            Form.Show();
            PumpUntil(() => Answered);
            return Form;
        }

        /// <summary>Answers the next connection dialog with these entries and OK.</summary>
        public void AnswerConnect(string user, string password, string url) => Answer(f =>
        {
            var dialog = (ServiceConnectionForm)f;
            dialog.Username = user;
            dialog.Password = password;
            dialog.Url = url;
            f.DialogResult = DialogResult.OK;
            return true;
        });

        /// <summary>
        /// Answers the next dialog: a print dialog's OK prints, a file dialog gets path and OK,
        /// any other form (message boxes included) closes with result.
        /// </summary>
        public void Answer(DialogResult result, string path = null) => Answer(f =>
        {
            var common = Get<CommonDialog>(f, "owner");
            if (common is FileDialog && result == DialogResult.OK)
            {
                if (StopThumbnails((FileDialog)common))
                {
                    return false;
                }
                Get<ComboBox>(common, "fileNameComboBox").Text = path;
                Get<Button>(common, "openSaveButton").PerformClick();
            }
            else if (common is PrintDialog && result == DialogResult.OK)
            {
                Get<Button>(common, "accept_button").PerformClick();
            }
            else
            {
                f.DialogResult = result;
            }
            return true;
        });

        /// <summary>
        /// Mono's file dialog deadlocks when it closes while still making thumbnails of the images
        /// in the folder it lists (the last one any program used): true when they had to be stopped.
        /// </summary>
        public static bool StopThumbnails(FileDialog dialog)
        {
            var thumbnails = Get<object>(Get<object>(dialog, "mwfFileView"), "thumbCreator");
            var stopped = thumbnails?.GetType().GetField("stopped", BindingFlags.Instance | BindingFlags.NonPublic);
            if (stopped == null || (bool)stopped.GetValue(thumbnails))
            {
                return false;
            }
            stopped.SetValue(thumbnails, true);
            return true;
        }

        /// <summary>Queues an answer: called with the open dialog on each tick until it returns true.</summary>
        public void Answer(Func<Form, bool> answer) => answers.Enqueue(answer);

        private void AnswerOpenDialog()
        {
            var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !f.IsDisposed);
            if (dialog == null)
            {
                return;
            }
            string text = Get<string>(dialog, "msgbox_text");
            string entry = text == null ? dialog.Text : dialog.Text + ": " + text;
            if (Dialogs.LastOrDefault() != entry || answers.Count == 0)
            {
                Dialogs.Add(entry);
            }
            // A dialog nobody expected is cancelled so the test does not hang.
            if (answers.Count == 0)
            {
                dialog.DialogResult = DialogResult.Cancel;
            }
            else if (answers.Peek()(dialog))
            {
                answers.Dequeue();
            }
        }

        /// <summary>Pumps messages until condition holds; false on timeout.</summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Calls a (private) method of target by name and argument count, e.g. Call(form, "SelectSensors", 3, "Cold Chain").</summary>
        public static object Call(object target, string method, params object[] args)
        {
            var info = target.GetType().GetMethods(Members).First(m => m.Name == method && m.GetParameters().Length == args.Length);
            var types = info.GetParameters().Select(p => p.ParameterType).ToArray();
            args = args.Select((a, i) => a is int && types[i].IsEnum ? Enum.ToObject(types[i], a) : a).ToArray();
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Calls an event handler as its control would: handler(sender, EventArgs.Empty).</summary>
        public static object Click(object target, string handler) => Call(target, handler, target, EventArgs.Empty);

        /// <summary>A (private) field or property of target, e.g. Get&lt;DataGridView&gt;(form, "mainDataGrid").</summary>
        public static T Get<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Members);
                var property = type.GetProperty(name, Members);
                if (field != null || property != null)
                {
                    return (field != null ? field.GetValue(target) : property.GetValue(target)) is T value ? value : default(T);
                }
            }
            return default(T);
        }

        public void Dispose()
        {
            // Application.Exit (Exit, or a cancelled connection) leaves Mono a quit message that
            // would end the next test's first modal loop at once: a throwaway modal form takes it.
            answers.Clear();
            Answer(DialogResult.Cancel);
            using (var sink = new Form())
            {
                sink.ShowDialog();
            }
            answerTimer.Dispose();
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            Application.DoEvents();
        }
    }
}
