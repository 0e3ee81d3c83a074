using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Evrinex.pDocProServerSDK;
using iTextSharp.text.pdf;
using pDocProOriginatorDemo2;
using SigningDeviceStandIn;
using Xunit;
using static pDocPro.Tests.TestEnvironment;

namespace pDocPro.Tests
{
    /// <summary>
    /// The originator's jobs, driving the real form against device stand-ins.
    /// </summary>
    public class OriginatorTests : IDisposable
    {
        /// <summary>
        /// ARGB colours compared with history column 6. Tests expect White while a push is pending,
        /// Green after a signed result and Red after a cancelled one.
        /// </summary>
        private const string White = "FFFFFFFF";
        private const string Green = "FF71D445";
        private const string Red = "FFF34E4E";

        /// <summary>
        /// Stays null until Start or a test assigns it, which is why Dispose checks it.
        /// </summary>
        private FormDriver _driver;
        private SigningDevice _frontDesk;
        private SigningDevice _ward;

        public void Dispose()
        {
            if (_driver != null)
            {
                _driver.Dispose();
            }
            StopDevices();
        }

        /// <summary>
        /// The data folder with Front Desk (127.0.0.2, the default client) and Ward 2 (127.0.0.3),
        /// and the form started on it.
        /// </summary>
        private void Start(Action<XDocument> configure = null, Action<SigningDevice> frontDesk = null,
            Action<SigningDevice> ward = null, Action<FormDriver> prepare = null)
        {
            // The devices are started inside the configure callback because AddClient needs their
            // ports. The AddClient order fixes the list order that the tests index by: Front Desk
            // is 0 and Ward 2 is 1. The caller's configure runs after the baseline
            // DocumentPrintOption of "1", so it can override it, as the print test does with "2".
            Reset(config =>
            {
                _frontDesk = StartDevice("127.0.0.2", "Front Desk", frontDesk);
                _ward = StartDevice("127.0.0.3", "Ward 2", ward);
                config.AddClient("127.0.0.2", "Front Desk", _frontDesk.Port);
                config.AddClient("127.0.0.3", "Ward 2", _ward.Port);
                config.Set("DocumentPrintOption", "1");
                if (configure != null)
                {
                    configure(config);
                }
            });
            // The form is started only after Reset has written the configuration. The prepare hook
            // is passed in with the start so dialog and yes/no answers are set up before any
            // Enroll.
            _driver = FormDriver.Start(prepare);
        }

        [Fact]
        public void Start_ListsTheClientsWithTheirStatusAndTheEmployees()
        {
            // Lobby's port 5999 has no device behind it, so Lobby should read Not available. Ward
            // 2 is forced busy, and only Front Desk, the default client, carries the asterisk.
            Start(config => config.AddClient("127.0.0.4", "Lobby", 5999), ward: device => device.Busy = true);

            Assert.Equal(new[] { "Front Desk (127.0.0.2) (Available)*", "Ward 2 (127.0.0.3) (Busy)", "Lobby (127.0.0.4) (Not available)" },
                _driver.Invoke(() => _driver.Get<ListView>("lstClients").Items.Cast<ListViewItem>().Select(item => item.Text).ToArray()));
            // The colours follow the statuses in the same row order: black for Available, gray for
            // Busy and red for Not available.
            Assert.Equal(new[] { Color.Black, Color.Gray, Color.Red },
                _driver.Invoke(() => _driver.Get<ListView>("lstClients").Items.Cast<ListViewItem>().Select(item => item.ForeColor).ToArray()));
            Assert.True(_driver.Invoke(() => _driver.Get<Label>("lblAutoClientStatus").Visible));
            // The employees from SampleDatabase.xml are followed by the "New Employee" entry.
            Assert.Equal(new[] { "Ann Lee", "Raj Patel", "Mia Chen", "New Employee" },
                _driver.Invoke(() => _driver.Get<ComboBox>("cmbDBRecords").Items.Cast<string>().ToArray()));
            // laid out for the FileNaming options: the text to add to the name, no name fields
            Assert.True(_driver.Invoke(() => _driver.Get<TextBox>("txtAddDocName").Visible));
            Assert.False(_driver.Invoke(() => _driver.Get<GroupBox>("grpFieldRequired").Visible));
            // Nothing at startup may raise a message box.
            Assert.Empty(_driver.Messages);
        }

        /// <summary>
        /// Runs two startup failures in one test, each expected to show exactly one message and
        /// close the form on its own.
        /// </summary>
        [Fact]
        public void Start_WithoutAuthenticationIDOrDatabase_SaysSoAndCloses()
        {
            Reset();
            SetAuthenticationID(null);
            _driver = FormDriver.Start();
            Assert.True(_driver.WaitClosed());
            Assert.Contains("Could not read the Authentication ID", _driver.Messages.Single());

            // A second Reset restores the Authentication ID, so the only fault left is the deleted
            // database.
            Reset();
            File.Delete(Path.Combine(DataFolder, "SampleDatabase.xml"));
            _driver = FormDriver.Start();
            Assert.True(_driver.WaitClosed());
            Assert.Contains("SampleDatabase.xml) used in this demo does not exist", _driver.Messages.Single());
        }

        /// <summary>
        /// Each step provokes exactly one refusal. The file that is moved aside is moved back right
        /// after, so only one cause is active at a time. With ShowTextOnFileName set, the text to
        /// add to the file name counts as a required field.
        /// </summary>
        [Fact]
        public void Enroll_RefusesWhatItCannotSend()
        {
            Start(config => config.Set("ShowTextOnFileName", "1"), ward: device => device.Busy = true);
            string formPath = Path.Combine(DataFolder, "Standard Forms", FormName + ".pdf");
            string parameterPath = Path.Combine(DataFolder, "DefaultParam.xml");

            _driver.Enroll(0, text: "");
            Assert.True(_driver.WaitForMessage("A required field is empty"));
            // Clearing the selection and clicking btnEnroll directly, instead of calling Enroll,
            // leaves no client selected.
            _driver.Invoke(() => _driver.Get<ListView>("lstClients").SelectedItems.Clear());
            _driver.Invoke(() => _driver.Get<TextBox>("txtAddDocName").Text = "JS");
            _driver.Click("btnEnroll");
            Assert.True(_driver.WaitForMessage("Select the client from the list"));
            // Annotating is refused only for "New Employee". The next step sets Signing back so
            // later refusals come from files, not usage.
            _driver.Invoke(() => _driver.Get<RadioButton>("rdoAnnotating").Checked = true);
            _driver.Enroll(0, "New Employee");
            Assert.True(_driver.WaitForMessage("Usage cannot be 'Annotating' for a new employee"));
            _driver.Invoke(() => _driver.Get<RadioButton>("rdoSigning").Checked = true);
            // The file is moved rather than deleted so the same file can come back for the
            // following steps.
            File.Move(parameterPath, parameterPath + ".away");
            _driver.Enroll(0);
            Assert.True(_driver.WaitForMessage("Unable to locate the default parameter file"));
            File.Move(parameterPath + ".away", parameterPath);
            File.Move(formPath, formPath + ".away");
            _driver.Enroll(0);
            Assert.True(_driver.WaitForMessage("Unable to locate the default PDF file"));
            File.Move(formPath + ".away", formPath);
            // Index 1 is Ward 2, which Start made busy.
            _driver.Enroll(1);
            Assert.True(_driver.WaitForMessage("could not be established since the client is busy"));

            // Six messages, one for each refusal, and no history row means nothing was pushed.
            Assert.Equal(6, _driver.Messages.Length);
            Assert.Empty(_driver.History());
        }

        [Fact]
        public void Enroll_FillsTheEmployeeIntoTheFormAndPushesIt()
        {
            // A 60-second reply delay keeps the session open, so the row stays White and the
            // client Busy while the test looks.
            Start(frontDesk: device => device.DelaySeconds = 60);

            _driver.Enroll(0);

            Assert.True(WaitFor(() => _driver.History().Length == 1));
            string[] row = _driver.History()[0];
            // Column 2, the sending time, varies and is skipped. The other columns are name,
            // client, usage, employee, file name and colour.
            Assert.Equal(new[] { FormName, "Front Desk (127.0.0.2)", "Signing", "Ann Lee", FormName + "-JS", White },
                new[] { row[0], row[1], row[3], row[4], row[5], row[6] });
            Assert.Equal("Front Desk (127.0.0.2) (Busy)*", _driver.ClientText(0));
            Assert.Equal(Color.Gray, _driver.Invoke(() => _driver.Get<ListView>("lstClients").Items[0].ForeColor));

            // The pushed copy in the Input folder carries Ann Lee's record, including a two-item
            // list selection for Coverage.
            AcroFields fields = new PdfReader(Path.Combine(DataFolder, "Input", FormName + ".pdf")).AcroFields;
            Assert.Equal("Ann Lee", fields.GetField("SignerName"));
            Assert.Equal("1001", fields.GetField("EmployeeID"));
            Assert.Equal("Basic", fields.GetField("Plan"));
            Assert.Equal("Yes", fields.GetField("Dental"));
            Assert.Equal(new[] { "Self", "Spouse" }, fields.GetListSelection("Coverage"));
            Assert.Equal("North", fields.GetField("Region"));
            // Masking the Ff flags of the first merged widget keeps only the read-only bit, so
            // other flags on SignerName do not affect the check.
            Assert.Equal(PdfFormField.FF_READ_ONLY, ((PdfNumber)fields.GetFieldItem("SignerName").Merged[0].Get(PdfName.Ff)).IntValue & PdfFormField.FF_READ_ONLY);
        }

        [Fact]
        public void Result_SignSuccess_RenamesTheFilesAcceptsTheReceiptAndUpdatesTheEmployee()
        {
            // The device returns EmployeeID 2001, which should flow back into Ann Lee's record
            // once the receipt is handled.
            Start(frontDesk: device => device.Fields["EmployeeID"] = "2001");

            _driver.Enroll(0);

            // Waits until the row has left White, meaning a result came back.
            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.History()[0][6] != White));
            string[] row = _driver.History()[0];
            // With the date and time appended, the name becomes the pushed name plus "-D", 8 date
            // digits, "T" and 6 time digits.
            Assert.Matches("^" + FormName + @"-JS-D\d{8}T\d{6}$", row[0]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", row[2]);
            Assert.Equal(Green, row[6]);
            string documents = Path.Combine(DataFolder, "Documents", "Front Desk (127.0.0.2)");
            Assert.True(File.Exists(Path.Combine(documents, row[0] + ".pdf")));
            Assert.True(File.Exists(Path.Combine(documents, row[0] + ".xml")));
            // The document is renamed rather than copied, so no file is left under the form's own
            // name in the client's Documents folder.
            Assert.False(File.Exists(Path.Combine(documents, FormName + ".pdf")));
            Assert.True(File.Exists(Path.Combine(StorageFolder, row[0] + ".pdf")));

            Assert.True(WaitFor(() => _driver.ClientText(0) == "Front Desk (127.0.0.2) (Available)*"));
            // Database fields are stored as value~TextBox~True. Only the value part changes from
            // 1001 to 2001.
            Assert.True(WaitFor(() => Employee("Ann Lee").Element("EmployeeID").Value == "2001~TextBox~True"));
            Assert.Empty(_driver.Messages);
        }

        [Fact]
        public void Result_WithoutDateAndTime_AsksBeforeOverwritingAnExistingName()
        {
            // Without a date and time appended, both pushes produce the same name. The yes/no hook
            // declines only the overwrite question, and the dialog hook then supplies "Ann Lee
            // form" as the new name.
            Start(config => config.Set("AppendDateAndTime", "0"), prepare: driver =>
            {
                driver.YesNo = text => text.Contains("overwrite") ? DialogResult.No : DialogResult.Yes;
                driver.Dialog = dialog =>
                {
                    FormDriver.Control<TextBox>(dialog, "txtFileName").Text = "Ann Lee form";
                    FormDriver.Control<Button>(dialog, "btnOK").PerformClick();
                    return true;
                };
            });

            _driver.Enroll(0);
            // Waiting for Available too keeps the second Enroll from being refused as busy.
            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.History()[0][6] == Green && _driver.ClientText(0).Contains("Available")));
            // A different returned EmployeeID tells the second receipt apart from the first.
            _frontDesk.Fields["EmployeeID"] = "2002";
            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 2 && _driver.History()[0][6] == Green));

            // History lists the newest row first, so the renamed second document comes before the
            // first.
            Assert.Equal(new[] { "Ann Lee form", FormName + "-JS" }, _driver.History().Select(row => row[0]).ToArray());
            // The rename dialog goes through the Dialog hook. The overwrite question is the only
            // message recorded.
            Assert.Contains("Do you want to overwrite it?", _driver.Messages.Single());
            Assert.True(File.Exists(Path.Combine(StorageFolder, FormName + "-JS.pdf")));
            Assert.True(File.Exists(Path.Combine(StorageFolder, "Ann Lee form.pdf")));
            Assert.True(File.Exists(Path.Combine(DataFolder, "Documents", "Front Desk (127.0.0.2)", "Ann Lee form.xml")));
            // the receipt is handled once the document has its new name
            Assert.True(WaitFor(() => Employee("Ann Lee").Element("EmployeeID").Value == "2002~TextBox~True"));
        }

        [Fact]
        public void Result_WithTheFormsOwnName_AsksOnlyWhenAnEarlierDocumentHasIt()
        {
            // With operator name and date both off, every document carries the plain form name.
            // The first return finds no earlier row with that name and time, so it asks nothing.
            Start(config => { config.Set("AppendDateAndTime", "0"); config.Set("AddOperatorNameOption", "0"); });

            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.History()[0][6] == Green && _driver.ClientText(0).Contains("Available")));
            Assert.Empty(_driver.Messages);
            _frontDesk.Fields["EmployeeID"] = "2002";
            // A 2-second delay leaves time to edit the listed rows before the second result
            // arrives.
            _frontDesk.DelaySeconds = 2;
            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 2));
            // the earlier document came back in the second this one was sent: it has the same name and time
            _driver.Invoke(() => { ListView.ListViewItemCollection rows = _driver.Get<ListView>("lvwDocuments").Items; rows[1].SubItems[2].Text = rows[0].SubItems[2].Text; });
            // The question is asked and answered with the default yes/no reply. Storage then holds
            // a single FormName.pdf, the second document written over the first.
            Assert.True(WaitFor(() => _driver.History()[0][6] != White));

            Assert.Equal(new[] { Green, Green }, _driver.History().Select(row => row[6]).ToArray());
            Assert.Equal(new[] { FormName, FormName }, _driver.History().Select(row => row[0]).ToArray());
            Assert.Contains("Do you want to overwrite it?", _driver.Messages.Single());
            Assert.Equal(new[] { FormName + ".pdf" }, Directory.GetFiles(StorageFolder).Select(Path.GetFileName).ToArray());
            Assert.True(WaitFor(() => Employee("Ann Lee").Element("EmployeeID").Value == "2002~TextBox~True"));
        }

        [Fact]
        public void Result_Cancelled_TurnsTheRowRedAndFreesTheClient()
        {
            // The device answers SIGNCANCELLED instead of returning a signed document.
            Start(frontDesk: device => device.Result = "SIGNCANCELLED");

            _driver.Enroll(0);

            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.History()[0][6] != White));
            // A cancelled row keeps the sent name with " (Cancelled)" appended.
            Assert.Equal(FormName + " (Cancelled)", _driver.History()[0][0]);
            Assert.Equal(Red, _driver.History()[0][6]);
            Assert.Equal("Front Desk (127.0.0.2) (Available)*", _driver.ClientText(0));
        }

        [Fact]
        public void Result_TimedOut_AsksTheClientForItsStatus()
        {
            // The 3-second delay leaves time to mark the device busy before the timed-out result
            // arrives.
            Start(frontDesk: device => { device.Result = "SIGNINGTIMEDOUT"; device.DelaySeconds = 3; });

            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1));
            // the device says busy when asked after the result
            _frontDesk.Busy = true;

            // After SIGNINGTIMEDOUT the form asks the client for its status, so the Busy set
            // meanwhile has to show in the list.
            Assert.True(WaitFor(() => _driver.History()[0][0] == FormName + " (Timed Out)"));
            Assert.True(WaitFor(() => _driver.ClientText(0) == "Front Desk (127.0.0.2) (Busy)*"));
        }

        [Fact]
        public void Result_ForARowNoLongerListed_RejectsTheDocument()
        {
            // The delay leaves time to clear the history before the result arrives. Files stored
            // earlier are planted in both target folders.
            Start(frontDesk: device => device.DelaySeconds = 3);
            string output = Path.Combine(DataFolder, "Documents", "Front Desk (127.0.0.2)");
            Directory.CreateDirectory(StorageFolder);
            Directory.CreateDirectory(output);
            File.WriteAllText(Path.Combine(StorageFolder, "Stored earlier.pdf"), "stored");
            File.WriteAllText(Path.Combine(output, "Stored earlier.xml"), "stored");

            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1));
            // With no rows left, the result that arrives matches none of them.
            _driver.Invoke(() => _driver.Get<ListView>("lvwDocuments").Items.Clear());

            Assert.True(WaitFor(() => _driver.ClientText(0) == "Front Desk (127.0.0.2) (Available)*"));
            // only the received files go; the documents stored before stay
            Assert.Equal(new[] { "Stored earlier.pdf" }, Directory.GetFiles(StorageFolder).Select(Path.GetFileName));
            Assert.Equal(new[] { "Stored earlier.xml" }, Directory.GetFiles(output).Select(Path.GetFileName));
            Assert.Empty(_driver.Messages);
        }

        [Fact]
        public void Receipt_ForANewEmployee_AddsTheEmployeeBySignerName()
        {
            // Front Desk returns Zoe Park and 3001 for the new employee. Ward 2 is held for 60
            // seconds, so another employee's session is still open while the new record is
            // written.
            Start(frontDesk: device => { device.Fields["SignerName"] = "Zoe Park"; device.Fields["EmployeeID"] = "3001"; },
                ward: device => device.DelaySeconds = 60);
            // an existing employee's push still in progress on the other client
            _driver.Enroll(1, "Raj Patel");
            Assert.True(WaitFor(() => _driver.History().Length == 1));

            _driver.Enroll(0, "New Employee");

            // The new record is keyed by the returned SignerName, Zoe Park.
            Assert.True(WaitFor(() => Employee("Zoe Park") != null));
            // The newest row is the new-employee push, which lists no employee name.
            Assert.Equal("", _driver.History()[0][4]);
            // Raj Patel's record stays as it was even though his push is still open.
            Assert.Equal("Raj Patel~TextBox~True", Employee("Raj Patel").Element("SignerName").Value);
            Assert.Equal("Zoe Park~TextBox~True", Employee("Zoe Park").Element("SignerName").Value);
            Assert.Equal("3001~TextBox~True", Employee("Zoe Park").Element("EmployeeID").Value);
            // The employee combo box picks up the new record once it is written.
            Assert.True(WaitFor(() => _driver.Invoke(() => _driver.Get<ComboBox>("cmbDBRecords").Items.Contains("Zoe Park"))));
        }

        [Fact]
        public void Receipt_OfAPasswordProtectedDocument_AsksForThePassword()
        {
            string protectedForm = Path.Combine(DataFolder, "Standard Forms", "Protected Form.pdf");
            int asked = 0;
            // The default document path points at an encrypted copy of the form. Every dialog is
            // taken as the password prompt, answered with "secret" and counted.
            Start(config => config.Set("Originator2DefaultDocPath", protectedForm), prepare: driver => driver.Dialog = dialog =>
            {
                asked++;
                FormDriver.Control<TextBox>(dialog, "txtPassword").Text = "secret";
                FormDriver.Control<Button>(dialog, "btnOK").PerformClick();
                return true;
            });
            // The copy is encrypted with 128-bit strength, "secret" as both user and owner
            // password, and only printing allowed.
            using (FileStream output = File.Create(protectedForm))
            {
                PdfEncryptor.Encrypt(new PdfReader(Path.Combine(DataFolder, "Standard Forms", FormName + ".pdf")), output,
                    true, "secret", "secret", PdfWriter.AllowPrinting);
            }

            _driver.Enroll(0, "Raj Patel");

            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.ClientText(0).Contains("Available")));
            // Reading the filled copy back needs the same password as bytes.
            Assert.Equal("Raj Patel", new PdfReader(Path.Combine(DataFolder, "Input", "Protected Form.pdf"), System.Text.Encoding.ASCII.GetBytes("secret")).AcroFields.GetField("SignerName"));
            // once to fill the form in, once to read the signed document back
            Assert.True(WaitFor(() => asked == 2));
            Assert.Empty(_driver.Messages);
        }

        [Fact]
        public void Print_AsksThenPrintsThePageRangeToThePrinter()
        {
            // The printed copies are collected in a PDF folder under the user's personal folder.
            // The existing file count is taken first so only a new file satisfies the wait.
            string printed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            int before = Directory.Exists(printed) ? Directory.GetFiles(printed).Length : 0;
            bool rangeAsked = false;
            // Print option "2" with DisplayPrintDialog set should first ask whether to print, then
            // show a PrintForm for the page range, which the hook confirms with OK.
            Start(config => { config.Set("DocumentPrintOption", "2"); config.Set("DisplayPrintDialog", "1"); },
                frontDesk: device => device.Fields["Region"] = "South", prepare: driver => driver.Dialog = dialog =>
            {
                rangeAsked = dialog is PrintForm;
                FormDriver.Control<Button>(dialog, "btnOK").PerformClick();
                return true;
            });

            _driver.Enroll(0);

            Assert.True(_driver.WaitForMessage("Print a copy of the completed document?"));
            // The second argument gives the print job a longer wait than the other checks.
            Assert.True(WaitFor(() => Directory.Exists(printed) && Directory.GetFiles(printed).Length > before, 60));
            Assert.True(rangeAsked);
            // the copy carries the completed fields: the employee's name and the device's combo value
            string text = null;
            Assert.True(WaitFor(() =>
            {
                try
                {
                    // The newest file by write time is the copy from this push.
                    string file = Directory.GetFiles(printed).OrderBy(File.GetLastWriteTimeUtc).Last();
                    using (UglyToad.PdfPig.PdfDocument copy = UglyToad.PdfPig.PdfDocument.Open(file))
                    {
                        // PdfPig extracts the words of page 1, joined with spaces, for the text
                        // checks below.
                        text = string.Join(" ", copy.GetPage(1).GetWords().Select(word => word.Text));
                    }
                    return true;
                }
                catch (Exception)
                {
                    // cups-pdf is still writing it
                    return false;
                }
            }));
            Assert.Contains("Ann Lee", text);
            Assert.Contains("South", text);
        }

        [Fact]
        public void TerminateEnrollment_AfterConfirmation_EndsTheSession()
        {
            // The hook declines only while the first terminate question is the only message
            // recorded, and confirms every later one.
            Start(frontDesk: device => device.DelaySeconds = 60, prepare: driver =>
                driver.YesNo = text => text.Contains("terminate") && driver.Messages.Length == 1 ? DialogResult.No : DialogResult.Yes);
            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1));

            // The first click is declined, so the row must keep its plain name.
            _driver.SelectClient(0);
            _driver.Click("btnTerminateEnrollment");
            Assert.True(_driver.WaitForMessage("terminate the current enrollment session"));
            Assert.Equal(FormName, _driver.History()[0][0]);
            _driver.SelectClient(0);
            _driver.Click("btnTerminateEnrollment");
            Assert.True(_driver.WaitForMessage("Enrollment session has been terminated successfully."));
            Assert.True(WaitFor(() => _driver.History()[0][0] == FormName + " (Terminated)"));
            Assert.True(WaitFor(() => _driver.ClientText(0) == "Front Desk (127.0.0.2) (Available)*"));

            // Once terminated, a further click finds no session to end.
            _driver.SelectClient(0);
            _driver.Click("btnTerminateEnrollment");
            Assert.True(_driver.WaitForMessage("there is no active enrollment session on the selected client"));
        }

        [Fact]
        public void DocumentsHistory_ConfirmRemovesOnlyFinishedRowsAndLogsThem()
        {
            // Front Desk finishes at once, while Ward 2 is held for 60 seconds. The newest row,
            // index 0, is the pending one.
            Start(ward: device => device.DelaySeconds = 60);
            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1 && _driver.ClientText(0).Contains("Available")));
            _driver.Enroll(1, text: "W2");
            Assert.True(WaitFor(() => _driver.History().Length == 2));
            string finished = _driver.History()[1][0];

            // Checking a row still in progress is refused, so column 7, its check state, stays
            // "False".
            _driver.Invoke(() => _driver.Get<ListView>("lvwDocuments").Items[0].Checked = true);
            Assert.Equal("False", _driver.History()[0][7]);
            _driver.Invoke(() =>
            {
                _driver.Get<CheckBox>("chkboxSelectAll").Checked = true;
                // Setting Checked does not raise Click, so the private handler is invoked through
                // reflection. Select-all then checks only the finished row.
                typeof(frmOriginator2).GetMethod("chkboxSelectAll_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_driver.Form, new object[] { null, EventArgs.Empty });
            });
            Assert.Equal(new[] { "False", "True" }, _driver.History().Select(row => row[7]).ToArray());
            _driver.Click("btnConfirm");

            Assert.True(WaitFor(() => _driver.History().Length == 1));
            Assert.Equal(FormName, _driver.History()[0][0]);
            // The activity log file name carries today's date as yyyy-MM-dd, and it holds the
            // single removed row's name.
            XDocument log = XDocument.Load(Path.Combine(DataFolder, "ActivityLog." + DateTime.Now.ToString("yyyy-MM-dd") + ".xml"));
            Assert.Equal(finished, log.Descendants().Single(element => element.Name.LocalName == "DocumentName").Value);
        }

        [Fact]
        public void Closing_WithASessionInProgress_AsksThenTerminatesIt()
        {
            // The first close question is declined and the second one confirmed.
            Start(frontDesk: device => device.DelaySeconds = 60, prepare: driver =>
                driver.YesNo = text => driver.Messages.Length == 1 ? DialogResult.No : DialogResult.Yes);
            _driver.Enroll(0);
            Assert.True(WaitFor(() => _driver.History().Length == 1));

            // BeginInvoke posts Close to the form's thread without waiting, so the test keeps
            // running while the question is open.
            _driver.Form.BeginInvoke(new Action(_driver.Form.Close));
            Assert.True(_driver.WaitForMessage("terminate enrollment sessions that are in progress"));
            // Declining keeps the form open past a 2-second wait.
            Assert.False(_driver.WaitClosed(2));
            _driver.Form.BeginInvoke(new Action(_driver.Form.Close));

            Assert.True(_driver.WaitClosed());
            Assert.Equal(2, _driver.Messages.Length);
            // A fresh SigningClient asks the device directly, showing the session really ended and
            // did not just leave the form.
            SigningClient client = new SigningClient();
            client.SelectClient(new ClientInfo { ClientIdentifier = "127.0.0.2", PortNumber = _frontDesk.Port });
            Assert.Equal(ClientStatus.Available, client.GetClientStatus(AuthID));
        }

        [Fact]
        public void PingTimer_RefreshesTheClientsStatus()
        {
            // Ward 2 starts busy. Its status is only expected to change on a later timer tick.
            Start(ward: device => device.Busy = true);
            Assert.Equal("Ward 2 (127.0.0.3) (Busy)", _driver.ClientText(1));

            _ward.Busy = false;
            // a client the administrator added meanwhile, without a friendly name
            SigningDevice lobby = StartDevice("127.0.0.4", "Lobby");
            string configPath = Path.Combine(DataFolder, "ConfigurationData.xml");
            XDocument config = XDocument.Load(configPath);
            // A client added to the saved configuration with a null friendly name should appear
            // under its address alone.
            config.AddClient("127.0.0.4", null, lobby.Port);
            config.Save(configPath);
            // Shortening the PingTime interval to 500 ms makes the tick come quickly.
            _driver.Invoke(() => _driver.Get<System.Windows.Forms.Timer>("PingTime").Interval = 500);

            // the tick that adds it also refreshes every status; stop there
            Assert.True(WaitFor(() => _driver.Invoke(() =>
            {
                // The timer is disabled at the first check that sees three clients, so no later
                // tick changes the statuses being asserted.
                bool added = _driver.Get<ListView>("lstClients").Items.Count == 3;
                _driver.Get<System.Windows.Forms.Timer>("PingTime").Enabled = !added;
                return added;
            })));
            Assert.Equal("Ward 2 (127.0.0.3) (Available)", _driver.ClientText(1));
            Assert.Equal("127.0.0.4 (Available)", _driver.ClientText(2));
        }

        /// <summary>
        /// Reloads SampleDatabase.xml on every call, so it sees the form's latest writes. It
        /// returns the record whose RecordID equals the given name, or null if there is none.
        /// </summary>
        private static XElement Employee(string recordID)
        {
            return XDocument.Load(Path.Combine(DataFolder, "SampleDatabase.xml")).Root.Elements()
                .SingleOrDefault(employee => employee.Element("RecordID").Value == recordID);
        }
    }
}
