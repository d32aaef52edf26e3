// Stand-in for the user in front of the IDE's dialogs: the modal windows that the package opens
// are answered on the main thread, message boxes with the answers the caller queued, other dialogs
// by the handlers queued for their type, file dialogs with the files the caller queued.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace V3sHost
{
    public class Dialogs
    {
        private readonly Queue<DialogResult> _answers = new Queue<DialogResult>();
        private readonly Queue<string> _files = new Queue<string>();
        private readonly List<KeyValuePair<Type, Action<Form>>> _handlers = new List<KeyValuePair<Type, Action<Form>>>();
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private Timer _timer;

        /// <summary>
        /// The answer to a message box when none is queued.
        /// </summary>
        public DialogResult DefaultAnswer { get; set; } = DialogResult.No;

        /// <summary>
        /// What was shown: "caption: text" for a message box, the type name for another dialog.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// Starts looking for modal windows; called on the main thread.
        /// </summary>
        public void Start()
        {
            _timer = new Timer { Interval = 50 };
            _timer.Tick += (s, e) => Check();
            _timer.Start();
        }

        public void Answer(params DialogResult[] answers)
        {
            lock (_answers)
                foreach (var a in answers)
                    _answers.Enqueue(a);
        }

        /// <summary>
        /// The files that the user picks in the next open or save file dialogs, in order; a file
        /// dialog with none queued is cancelled.
        /// </summary>
        public void ChooseFile(params string[] paths)
        {
            lock (_files)
                foreach (var p in paths)
                    _files.Enqueue(p);
        }

        /// <summary>
        /// The next dialog of type T is handed to the handler, which fills it and closes it.
        /// </summary>
        public void Handle<T>(Action<T> handler) where T : Form
        {
            lock (_handlers)
                _handlers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => handler((T)f)));
        }

        private void Check()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !_seen.Contains(f)).ToList())
            {
                _seen.Add(form);
                if (form.GetType().Name == "MessageBoxForm")
                {
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                    lock (Shown)
                        Shown.Add(form.Text + ": " + text);
                    lock (_answers)
                        form.DialogResult = _answers.Count > 0 ? _answers.Dequeue() : DefaultAnswer;
                    continue;
                }
                if (form.GetType().DeclaringType == typeof(CommonDialog) && form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) is FileDialog fileDialog)
                {
                    lock (Shown)
                        Shown.Add("file dialog: " + form.Text);
                    string path;
                    lock (_files)
                        path = _files.Count > 0 ? _files.Dequeue() : null;
                    // The user types the file's path into the name box and clicks Open or Save.
                    string button = path == null ? "cancelButton" : "openSaveButton";
                    if (path != null)
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fileDialog)).Text = path;
                    ((Button)typeof(FileDialog).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fileDialog)).PerformClick();
                    continue;
                }
                lock (Shown)
                    Shown.Add(form.GetType().Name);
                Action<Form> handler;
                lock (_handlers)
                {
                    var found = _handlers.FirstOrDefault(h => h.Key.IsInstanceOfType(form));
                    handler = found.Value;
                    if (handler != null)
                        _handlers.Remove(found);
                }
                // The handler runs after this timer tick, so that the dialogs it opens in turn are
                // answered too.
                if (handler != null)
                    form.BeginInvoke(handler, form);
                else
                    form.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
