using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using pDocProOriginatorDemo2;
using Xunit;

namespace pDocPro.Tests
{
    /// <summary>
    /// Runs the real originator form on a UI thread of its own, as Program does, and answers its
    /// modal boxes from a WinForms timer tick (the modal loop keeps ticking).
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        private static readonly Type MessageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);

        private readonly ManualResetEvent _shown = new ManualResetEvent(false);
        private readonly ManualResetEvent _closed = new ManualResetEvent(false);
        private readonly List<string> _messages = new List<string>();

        public frmOriginator2 Form;

        /// <summary>
        /// Answer of a Yes/No message box, by its text; Yes where it gives none.
        /// </summary>
        public Func<string, DialogResult> YesNo = text => DialogResult.Yes;

        /// <summary>
        /// Answers one of the program's own dialogs; true once it is answered.
        /// </summary>
        public Func<Form, bool> Dialog = dialog => false;

        public static FormDriver Start(Action<FormDriver> prepare = null)
        {
            FormDriver driver = new FormDriver();
            if (prepare != null)
            {
                prepare(driver);
            }
            Thread ui = new Thread(() =>
            {
                driver.Form = new frmOriginator2();
                driver.Form.Shown += (sender, e) => driver._shown.Set();
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
                answer.Tick += (sender, e) => driver.AnswerDialogs();
                answer.Start();
                Application.Run(driver.Form);
                answer.Stop();
                driver._closed.Set();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(WaitHandle.WaitAny(new WaitHandle[] { driver._shown, driver._closed }, 60000) != WaitHandle.WaitTimeout, "the form did not start");
            return driver;
        }

        public bool Closed
        {
            get { return _closed.WaitOne(0); }
        }

        public bool WaitClosed(int seconds = 30)
        {
            return _closed.WaitOne(seconds * 1000);
        }

        /// <summary>
        /// Texts of the message boxes shown so far.
        /// </summary>
        public string[] Messages
        {
            get { lock (_messages) { return _messages.ToArray(); } }
        }

        public bool WaitForMessage(string text, int seconds = 30)
        {
            return TestEnvironment.WaitFor(() => Messages.Any(message => message.Contains(text)), seconds);
        }

        /// <summary>
        /// A control of the form, by its field name.
        /// </summary>
        public T Get<T>(string name)
        {
            return Control<T>(Form, name);
        }

        /// <summary>
        /// A control of one of the program's dialogs, by its field name.
        /// </summary>
        public static T Control<T>(Form dialog, string name)
        {
            return (T)dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        /// <summary>
        /// Picks the employee, types the text to add to the name, selects the client and clicks
        /// Enroll.
        /// </summary>
        public void Enroll(int client, string employee = "Ann Lee", string text = "JS")
        {
            Invoke(() =>
            {
                Get<ComboBox>("cmbDBRecords").SelectedItem = employee;
                Get<TextBox>("txtAddDocName").Text = text;
            });
            SelectClient(client);
            Click("btnEnroll");
        }

        public T Invoke<T>(Func<T> read)
        {
            return (T)Form.Invoke(read);
        }

        public void Invoke(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>
        /// Clicks a button without waiting for what it starts.
        /// </summary>
        public void Click(string button)
        {
            Form.BeginInvoke(new Action(() => Get<Button>(button).PerformClick()));
        }

        public void SelectClient(int index)
        {
            Invoke(() =>
            {
                ListView clients = Get<ListView>("lstClients");
                clients.SelectedItems.Clear();
                clients.Items[index].Selected = true;
            });
        }

        /// <summary>
        /// Texts of the document history rows, top first, each followed by its colour (ARGB in hex)
        /// and whether it is checked.
        /// </summary>
        public string[][] History()
        {
            return Invoke(() => Get<ListView>("lvwDocuments").Items.Cast<ListViewItem>()
                .Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text)
                    .Concat(new[] { item.BackColor.ToArgb().ToString("X8"), item.Checked.ToString() }).ToArray()).ToArray());
        }

        public string ClientText(int index)
        {
            return Invoke(() => Get<ListView>("lstClients").Items[index].Text);
        }

        private void AnswerDialogs()
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (dialog == Form || !dialog.Visible)
                {
                    continue;
                }
                if (dialog.GetType() == MessageBoxForm)
                {
                    string text = (string)MessageBoxForm.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    MessageBoxButtons buttons = (MessageBoxButtons)MessageBoxForm.GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    lock (_messages)
                    {
                        _messages.Add(text);
                    }
                    dialog.DialogResult = buttons == MessageBoxButtons.YesNo ? YesNo(text) : DialogResult.OK;
                }
                else
                {
                    Dialog(dialog);
                }
            }
        }

        public void Dispose()
        {
            if (!Closed)
            {
                YesNo = text => DialogResult.No;
                Invoke(() => Get<ListView>("lvwDocuments").Items.Clear());
                Form.BeginInvoke(new Action(Form.Close));
                WaitClosed();
            }
        }
    }
}
