/*
 * Runs a desktop originator that fills a PDF form from a sample employee XML database, pushes it
 * to a chosen signing client and tracks each push in the Documents History list. Load reads
 * ConfigurationData.xml into _configValues, fetches the authentication ID, lists clients with
 * their status, lays out the naming fields and loads the records. Enroll copies the default form
 * and parameter file into the Input folder, merges the selected record, calls PushPDF and inserts
 * a history row. Client results come back through DocumentReceived on the UI thread, recolour that
 * row, rename the returned file, update the database and may print. Row back colours are the
 * status that Terminate, Close, Select all and Confirm test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using Evrinex.pDocProServerSDK;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Linq;

using Evrinex.MultiPlatformSDK.Embed.PDFDocuments;
using Evrinex.MultiPlatformSDK.Embed.FormFields;
using System.Threading;

using System.Text;
using iTextSharp.text.pdf;
using log4net;
using pDocProAutomaticOriginator;

namespace pDocProOriginatorDemo2
{
    public partial class frmOriginator2 : Form
    {        
        /// <summary>
        /// One log4net logger for the whole form, named after the declaring type. Every debug
        /// message in this class is wrapped in an IsDebugEnabled check, so the string concatenation
        /// for the message is skipped entirely when debug output is off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Longest allowed operator text for the add-to-name box, read from TextFldMaxLength under
        /// AddOperatorNameOption 1; an empty or missing key gives 10. It stays 0 when
        /// AddOperatorNameOption is absent from the configuration, and 0 makes Enroll skip both the
        /// length check and adding the text to the file name.
        /// </summary>
        private int _maxLength;
        
        /// <summary>
        /// True when AppendDateAndTime is 1. UpdateReceivedPDFFile then appends a timestamp to the
        /// returned file's name instead of checking the storage folder for an existing file and
        /// asking whether to overwrite it.
        /// </summary>
        private bool _appendDateTime;

        /// <summary>
        /// RecordID of the employee merged into the pushed form. UpdateRecordInfo sets it, Enroll
        /// clears it before each push, and several result messages clear it again. Enroll copies it
        /// into column 4 of the new history row, which is how the returned document later finds its
        /// record in UpdateXML; an empty value marks a New Employee push.
        /// </summary>
        private string _selRow;

        /// <summary>
        /// Full path of SampleDatabase.xml, set by GetRecordslist each time the records are loaded
        /// and used by UpdateXML when writing the DataSet back.
        /// </summary>
        private string _sampleDBPath;
        /// <summary>
        /// ConfigurationData.xml under the common application data folder. LoadConfigurationData,
        /// GetDefaultClient, ParseConfigurationData, CreateConfigurationFile and
        /// GetTargetClientInformation all read or rewrite this one file.
        /// </summary>
        private string _configurationFilePath;
        /// <summary>
        /// User-facing message texts. Those tied to SDK error codes are chosen by the switch in
        /// DisplayErrorMessage; the rest are passed straight to ShowMessage or MessageBox.Show.
        /// </summary>
        private const string MSG_CLIENT_BUSY = "Connection with the selected client could not be established since the client is busy.";
        private const string MSG_CLIENT_NOT_AVAILABLE = "Connection with the selected client could not be established since the client is not available.";
        private const string MSG_DATA_CONSTRUCT_ERROR = "An error occurred while preparing the data to be sent to the client. Please try again.";
        private const string MSG_ERR_MSG_NULL = "Unable to receive a response from the selected client. Please try again.";
        private const string MSG_ERR_AUTH_FAIL = "The authentication identifier supplied does not match with the client authentication identifier.";
        private const string MSG_ANOTHER_TRANS_RUNNING = "Another transaction is running on the selected client. Cannot proceed.";
        private const string MSG_PUSH_PDF_FAIL = "An error occurred while trying to push the selected document to the selected client. Please try again.";
        private const string MSG_TER_ENROLLMENT_SESSION_NOT_RUNNING = "Could not terminate the enrollment session as there is no active enrollment session on the selected client.";
        private const string MSG_TER_ENROLLMENT_SESSION_FAIL = "An error occurred while trying to terminate the enrollment session on the selected client. Please try again.";
        private const string MSG_TER_ENROLLMENT_SESSION_SUCCESS = "Enrollment session has been terminated successfully.";
        private const string MSG_DOCUMENT_NAME_SPECIAL_CHAR = "The PDF name contains the special character ~ and hence is not supported. Please remove the character ~ and try again.";
        private const string MSG_CLIENT_SELECT_NULL = "Select the client from the list and try again.";
        private const string MSG_NOT_EXIST_DOCUMENT_PATH = "Unable to locate the default PDF file.";
        private const string MSG_NOT_EXIST_PARAMETER_FILE = "Unable to locate the default parameter file. Please make sure that the file named DefaultParam.xml file exists in ProgramData\\pDoc Pro SDK Server folder.";
        private const string MSG_SELECT_ENTRY_ERROR = "Please select an entry in the Documents History to confirm.";
        private const string MSG_TER_ENROLL_SESSION = "This operation will terminate the current enrollment session on the client. Continue?";
        private const string MSG_DOCUMENT_FILE_SIZE_EXCEED = "The size of the selected document exceeds the maximum allowed size of 12MB.";
        private const string MSG_TEXT_LENGTH_SIZE_EXCEED = "The length of the text field exceeds its maximum limit.";
        private const string MSG_CLOSE_DOCLIST = "Closing the Originator will delete all entries in the Documents History and terminate enrollment sessions that are in progress. Do you wish to continue?";
        
        /// <summary>
        /// Status suffixes appended to client rows in lstClients. A row's text is the identifier,
        /// or 'FriendlyName (Identifier)', followed by exactly one suffix, for example 'Desk (PC01)
        /// (Busy)'; GetClientName strips the suffix again to recover the identifier for lookups.
        /// </summary>
        private const string CLIENT_STATUS_AVAILABLE = " (Available)";
        private const string CLIENT_STATUS_BUSY = " (Busy)";
        private const string CLIENT_STATUS_NOTAVAILABLE = " (Not available)";
        /// <summary>
        /// Starred variants mark the client whose identifier equals _defaultClient. Every status
        /// update tests the existing row text for '*' and keeps the star, so a starred row stays
        /// starred through all later status changes.
        /// </summary>
        private const string CLIENT_AUTO_STATUS_AVAILABLE = " (Available)*";
        private const string CLIENT_AUTO_STATUS_BUSY = " (Busy)*";
        private const string CLIENT_AUTO_STATUS_NOTAVAILABLE = " (Not available)*";

        private const string MSG_DOCUMENT_READONLY = "The selected PDF file is read-only. Cannot proceed. Remove the read-only attributes and try again.";
        private const string MSG_DOCUMENT_HIDDEN = "The selected PDF file is hidden. Cannot Proceed. Remove the hidden attributes and try again.";

        private const string MSG_DATABASE_DOESNOTEXISTS = "The database (i.e. SampleDatabase.xml) used in this demo does not exist. Cannot proceed further.";
        private const string MSG_DATABASE_ERROR = "Could not load the database (i.e. SampleDatabase.xml) used in this demo due to an error. Cannot proceed further.";
        private const string FOLDER_NAME = "pDoc Pro SDK Server";

        private const string MSG_FIELDREQ_MISSING = "A required field is empty. Please enter text to proceed.";
        private const string MSG_DELETE_DOCUMENTS = "Do you want to remove the document(s) from list?";
        private const string MSG_ASK_BEFORE_PRINT = "Print a copy of the completed document?";
        private const string MSG_PRINTER_NOT_AVAILABLE = "Document cannot be printed as the selected printer is not available.";
        private const string MSG_NEWEMP_ERROR = "Usage cannot be 'Annotating' for a new employee. Please select usage as 'Signing' to proceed.";
        /// <summary>
        /// Caption used for every message box and for the dialogs this form opens, such as the
        /// password prompt, the file name prompt and the print dialog.
        /// </summary>
        private const string CAPTION = "pDoc Pro SDK Manual Originator Demo #2";
        private const string MSG_AUTHID_FAILED = "Could not read the Authentication ID from the pDoc Pro SDK Server registry. Cannot proceed.";
        private const string ERROR_MSG_AT_OPENPASSWORD = "The password provided is incorrect. Please provide correct password and try again.";
        private const string MSG_UPDATEREC_FAILED = "Unable to fill-in the PDF document with the selected employee information. Cannot proceed.";
        private const string MSG_UPDATEXML_FAILED = "Unable to update the employee information to the employee XML file SampleDatabase.xml.";
        private const string MSG_CLIENT_NOT_SUPPORTED = "The selected client does not support 'Annotating' the PDF document.";
        private const string MSG_FILEOVERWRITE = "File with the specified name already exists in the storage folder specified in the pDoc Pro SDK Administrator Demo. Do you want to overwrite it?";
        
        /// <summary>
        /// File naming mode. '1' builds the name from the form name plus optional operator text,
        /// '2' from the first name, last name and room number fields. Any other value, including
        /// empty when the SelectionOption key is absent, sends the default document's own name and
        /// leaves the layout untouched.
        /// </summary>
        string _selectionOption = string.Empty;

        private string _storagePath;
        private string _inputFolderPath;
        private string _selectionFolderPath;
        private string _defaultDocPathforOriginator1;
        private string _defaultDocPathforOriginator2;
        private string _authID;

        /// <summary>
        /// Naming sub-options copied as strings from FileNaming. _standardDocNameOption '2' uses
        /// StandardDocName as the base name, _addOperatorNameOption '1' shows the extra text box,
        /// _showTextOnFileName '1' makes that text required and '2' optional, and _fileNamePosition
        /// '0' appends the text while '1' puts it in front.
        /// </summary>
        private string _standardDocNameOption;
        private string _addOperatorNameOption;
        private string _showTextOnFileName;
        private string _fileNamePosition;
        /// <summary>
        /// Captions for the three required fields of mode 2. An empty or missing label hides that
        /// field in SetSelectionOptions and skips its required check in Enroll.
        /// </summary>
        private string _firstNameLabel;
        private string _lastNameLabel;
        private string _roomNumberLabel;

        /// <summary>
        /// Values taken from the required fields in Enroll, trimmed. Each is set only when its
        /// label is non-empty; otherwise it stays null and drops out of the joined file name.
        /// </summary>
        private string _firstName;
        private string _lastName;
        private string _roomNumber;
        /// <summary>
        /// _stdDocumentName is the StandardDocName setting. _updatedReceivedFileName is the renamed
        /// returned PDF from the last SIGNSUCCESS; the receipt message that follows reads it back
        /// so the database update and printing use the renamed file.
        /// </summary>
        private string _stdDocumentName;
        private string _updatedReceivedFileName;

        /// <summary>
        /// Single SigningClient shared by every operation. Calls point it at one client with
        /// SelectClient before GetClientStatus, PushPDF, TerminateSigningSession or
        /// SetDocReceiptStatus, since those act on whichever client is currently selected.
        /// </summary>
        SigningClient _signingClient;
		// Default client
        private string _defaultClient = string.Empty; 
        /// <summary>
        /// Client list from GetListOfClients, filled in LoadClientsList and replaced on every ping
        /// in CheckClientStatus. Entries may be null and are skipped everywhere; lookups compare
        /// ClientIdentifier with the text GetClientName extracts from a list row.
        /// </summary>
        private ClientInfo[] _clientInfo;

        /// <summary>
        /// Employee records loaded from SampleDatabase.xml. Table 0 holds one row per employee:
        /// column 0 is RecordID and every later column is named after a PDF field and holds
        /// 'value~type~flag', for example 'abc~TextBox~True'.
        /// </summary>
        DataSet _DS;

        /// <summary>
        /// Flat map from element name to inner text for the children of each top-level
        /// configuration section, built by ParseConfigurationData. It is null when parsing failed,
        /// and every reader checks for null before use.
        /// </summary>
        Dictionary<string, object> _configValues;

        /// <summary>
        /// Turns the open password into bytes for iTextSharp's PdfReader when printing. It is
        /// created in Load, and only after the authentication ID was read successfully.
        /// </summary>
        ASCIIEncoding _encoding;

        /// <summary>
        /// 12 × 1024 × 1024 = 12582912 bytes, the 12MB named in the size message. Enroll rejects a
        /// form of this size or larger, so a file of exactly 12MB is refused.
        /// </summary>
        private long _maxDocumentSize = 12582912;
        
        /// <summary>
        /// Builds the fixed folder and file paths before any configuration is read, because
        /// CreateConfigurationFile writes several of them as the defaults of a new
        /// ConfigurationData.xml. The storage path lies in the user's Personal folder, all others
        /// in the machine-wide common application data folder.
        /// </summary>
        public frmOriginator2()
        {
            InitializeComponent();
            _storagePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\pDoc Pro SDK Server\";
            _selectionFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\Standard Forms\";
            _inputFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\Monitor\";
            _defaultDocPathforOriginator1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\Standard Forms\Sample Health History Form.pdf";
            _defaultDocPathforOriginator2 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\Standard Forms\Sample Insurance Selection Form.pdf";
            _configurationFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\ConfigurationData.xml";
        }

        /// <summary>
        /// Order matters: configuration first, because the default client star, the layout, the
        /// usage buttons and the ping timer all read its values; then the authentication ID, which
        /// LoadClientsList sends with every client request; records last.
        /// </summary>
        private void frmOriginator2_Load(object sender, EventArgs e)
        {            
            //get the Configuration data
            LoadConfigurationData();
            
            // get the authentication ID from the registry
            _authID = GetAuthenticationID();
            // An empty ID, or null returned after an exception in GetAuthenticationID, shows a
            // message and closes the form before any client is contacted.
            if (string.IsNullOrEmpty(_authID))
            {
                ShowMessage(MSG_AUTHID_FAILED, true);
                Close();
                return;
            }
            else
            {
                // The form's Cursor property keeps the wait cursor for the whole load and is set
                // back to Default once the layout is done.
                Cursor = Cursors.WaitCursor;

                //set wait cursor while loading
                frmWait form = new frmWait();
                // LoadClientsList runs on the UI thread, so without this explicit Refresh the wait
                // form would not paint until the client list had been built.
                form.Show();
                form.Refresh();

                //get client information for the clients displayed
                LoadClientsList();

                // close the wait cursor form
                form.Close();
                
                // Runs after LoadConfigurationData has set _selectionOption, the sub-options and
                // the labels. It moves controls and shrinks the form relative to their current
                // places, so it is called once.
                SetSelectionOptions();
                             
                Cursor = Cursors.Default;
            
                // The history is always empty at load, so Select all and Confirm start disabled
                // and are enabled again by Enroll and the result handler.
                if (lvwDocuments.Items.Count == 0)
                {
                    chkboxSelectAll.Enabled = false;
                    btnConfirm.Enabled = false;
                }
                else
                {
                    chkboxSelectAll.Enabled = true;
                }

                // Instantiate ASCII encoder.
                    _encoding = new ASCIIEncoding(); 
            }
           
            // disbale all buttons if there are no clients displayed
            if (lstClients.Items.Count == 0)
            {
                // This overrides LoadClientsList, which enables both buttons at its end even when
                // no client was listed; CheckClientStatus enables them again once a ping adds the
                // first client.
                btnEnroll.Enabled = false;
                btnTerminateEnrollment.Enabled = false;
            }
            else
            {
                btnEnroll.Enabled = true;
                btnTerminateEnrollment.Enabled = true;
            }

            // check whether pinging of client device is wanted.
            if (_configValues != null && _configValues.ContainsKey("CheckPingTime"))
            {
                // CheckPingTime '1' turns on the periodic status refresh. PingTime is in minutes
                // and converted to milliseconds, so '10' gives 10 × 60000 = 600000 ms; a PingTime
                // of 0 or empty falls back to the same ten minutes, and a missing PingTime key
                // leaves the timer disabled with its designer interval.
                if (_configValues["CheckPingTime"].ToString() == "1")
                {
                    if (_configValues.ContainsKey("PingTime"))
                    { 
                        string strPingTime = _configValues["PingTime"].ToString();
                        if (!string.IsNullOrEmpty(strPingTime))
                        {
                            int pingTime = Convert.ToInt32(strPingTime);
                            if (pingTime != 0)
                            {
                                PingTime.Interval = pingTime * 60000;
                                PingTime.Enabled = true;
                            }
                            else
                            {
                                // Default Timespan is 10 MIN
                                PingTime.Interval = 10 * 60000;
                                PingTime.Enabled = true;
                            }
                        }
                        else
                        {
                            // Default Timespan is 10 MIN
                            PingTime.Interval = 10 * 60000;
                            PingTime.Enabled = true;
                        }
                    }
                }
                else
                {
                    // Any CheckPingTime other than '1' stops the timer; without a CheckPingTime
                    // key, or with a null configuration, none of this runs and the timer stays as
                    // the designer left it.
                    PingTime.Enabled = false;
                }                
            }
             
            // Records load last. If SampleDatabase.xml is missing or cannot be parsed,
            // GetRecordslist shows a message and closes the form after the clients were already
            // contacted.
            GetRecordslist();
            // Widens the employee combo box by 50 pixels when the system's horizontal scroll bar
            // height is more than 50 pixels.
            if (SystemInformation.HorizontalScrollBarHeight > 50)
            {
                cmbDBRecords.Width = cmbDBRecords.Width + 50;
            }
           
        }

        /// <summary>
        /// Event Handler which gets called whenever a document is received from a client.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void signingClient_DocumentReceived(Object sender, DocReceivedArgs args)
        {
            // BeginInvoke queues UpdateDocSignedList on the thread that owns the form's controls
            // and returns at once, so no list or file work runs on whatever thread raises the
            // event. The object array is matched by position to UpdateDocSignedList's ten
            // parameters, so its order must follow that signature.
            BeginInvoke(new UpdateDocumentList(UpdateDocSignedList),
             new Object[] { args.clientIdentifier, args.friendlyName, args.portNumber, 
                args.sentPDFFileName, args.sentTime, args.receivedPDFFilePath, 
             args.receivedParameterFilePath, args.receivedTime, args.docSignedStatus, 
                   args.receivedMessage });
        }

        /// <summary>
        /// Enroll button event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEnroll_Click(object sender, EventArgs e)
        {
            // Runs the whole push on the UI thread: validate the inputs and the default form,
            // check the client, build the later file name, copy files to the Input folder, merge
            // the employee record, push, then record the history row and show the client as busy.
            // Any exception is shown as a message box.
            try
            {
                string strFriendlyName = string.Empty;
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: in Enroll");
                }

                // A New Employee has no record to merge, so annotating is refused for it; the item
                // count check keeps SelectedItem from being read on an empty combo box.
                if (rdoAnnotating.Checked && cmbDBRecords.Items.Count > 0 && cmbDBRecords.SelectedItem.ToString() == "New Employee")
                {
                    ShowMessage(MSG_NEWEMP_ERROR, false);
                    return;
                }
                string txtaddDocName = string.Empty;
                // Mode 1 checks only the operator text: required when ShowTextOnFileName is '1',
                // and never longer than a positive _maxLength when ShowTextOnFileName is '1' or
                // '2'. With ShowTextOnFileName missing neither check runs.
                if (_selectionOption == "1")
                {
                    if (_addOperatorNameOption == "1")
                    {
                        txtaddDocName = txtAddDocName.Text.Trim();
                        //display extra field for entering employee name 
                        if (_showTextOnFileName == "1" && string.IsNullOrEmpty(txtAddDocName.Text.Trim()))
                        {
                            ShowMessage(MSG_FIELDREQ_MISSING, true);
                            return;
                        }

                        if ((_showTextOnFileName == "1" || _showTextOnFileName == "2") && (_maxLength > 0 && txtaddDocName.Length > _maxLength))
                        {
                            ShowMessage(MSG_TEXT_LENGTH_SIZE_EXCEED, true);
                            return;
                        }
                    }
                }
                else if (_selectionOption == "2")
                {
                    // Mode 2 requires every field whose label is configured and stores its trimmed
                    // value for the file name built further on; a field without a label is neither
                    // checked nor read.
                    if (!String.IsNullOrEmpty(_firstNameLabel))
                    {
                        if (string.IsNullOrEmpty(txtFirstName.Text.Trim()))
                        {
                            ShowMessage(MSG_FIELDREQ_MISSING, true);
                            return;
                        }
                        _firstName = txtFirstName.Text.Trim();
                    }

                    if (!String.IsNullOrEmpty(_lastNameLabel))
                    {
                        if (string.IsNullOrEmpty(txtLastName.Text.Trim()))
                        {
                            ShowMessage(MSG_FIELDREQ_MISSING, true);
                            return;
                        }
                        _lastName = txtLastName.Text.Trim();
                    }

                    if (!String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        if (string.IsNullOrEmpty(txtRoomNumber.Text.Trim()))
                        {
                            ShowMessage(MSG_FIELDREQ_MISSING, true);
                            return;
                        }
                        _roomNumber = txtRoomNumber.Text.Trim();
                    }
                }

                // check whether client is selected from the list.
                if (lstClients.SelectedItems.Count == 0)
                {
                    ShowMessage(MSG_CLIENT_SELECT_NULL, false);
                    return;
                }

                // The form sent is always the configured Originator2DefaultDocPath; an empty or
                // missing setting returns an empty string, which fails the File.Exists check.
                string defaultDocPath = GetDefaultDocumentPath();

                if (!File.Exists(defaultDocPath))
                {
                    ShowMessage(MSG_NOT_EXIST_DOCUMENT_PATH, false);
                    lstClients.SelectedItems.Clear();
                    return;
                }                
                              
                // check whether file is selected as read only.
                FileInfo fileInfo = new FileInfo(defaultDocPath);
                if (fileInfo.IsReadOnly == true)
                {
                    ShowMessage(MSG_DOCUMENT_READONLY, true);
                    return;
                }

                // check whether file is selected as hidden.
                bool isHidden = (File.GetAttributes(defaultDocPath) & FileAttributes.Hidden) == FileAttributes.Hidden;
                if (isHidden)
                {
                    ShowMessage(MSG_DOCUMENT_HIDDEN, false);
                    return;
                }


                // check whether special characters ~ is used in the filename
                string strPDFFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);
                // The base name without extension also names the Input copies, as
                // strPDFFileName.pdf and strPDFFileName_param.xml, and a name containing '~' is
                // refused before anything is copied.
                if (strPDFFileName.Contains("~"))
                {
                    ShowMessage(MSG_DOCUMENT_NAME_SPECIAL_CHAR, false);
                    return;
                }                

                // Check for file size
                if (fileInfo.Length >= _maxDocumentSize)
                {
                    // fileInfo.Length is the byte size read when FileInfo was created, compared
                    // with the 12582912-byte limit.
                    ShowMessage(MSG_DOCUMENT_FILE_SIZE_EXCEED, true);
                    return;
                }
                
                //get the defaultparamter file data                
                string parameterFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                // DefaultParam.xml is the parameter file pushed alongside every form; Enroll
                // copies it but never edits it.
                parameterFilePath += @"\pDoc Pro SDK Server\DefaultParam.xml";

                // check whether parameter file exists
                if (!File.Exists(parameterFilePath))
                {
                    ShowMessage(MSG_NOT_EXIST_PARAMETER_FILE, false);
                    lstClients.SelectedItems.Clear();
                    return;
                }

                // check client is busy.
                bool clientBusy = CheckClientBusyStatus();
                // CheckClientBusyStatus looks only at local state, a grey row with an unfinished
                // history entry for it, so this refusal happens without contacting the client. The
                // selection is cleared and the list repainted before the busy message.
                if (clientBusy)
                {
                    // deselect the client selected from the list
                    lstClients.HideSelection = true;
                    this.lstClients.SelectedItems[0].Selected = false;
                    this.lstClients.Invalidate();
                    this.lstClients.Update();
                    this.lstClients.Refresh();
                    
                    // display error message
                    DisplayErrorMessage("CLIENTBUSY");
                    return;
                }
                // set signing client object
                if (_signingClient == null)
                {
                    // A SigningClient created here has no docReceived handler attached; only the
                    // one created in LoadClientsList is wired to signingClient_DocumentReceived.
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Enroll:: SigningClient object is empty. Hence created new SigningClient object and proceed.");
                    }
                    _signingClient = new SigningClient();
                }
                // Re-selects and repaints the chosen row with HideSelection off, so it stays
                // highlighted while the synchronous status request and push run.
                lstClients.Focus();
                lstClients.HideSelection = false;
                this.lstClients.SelectedItems[0].Selected = true;
                this.lstClients.Invalidate();
                this.lstClients.Update();
                this.lstClients.Refresh();

                // Cursor.Current only lasts until the next message is processed; it is set back to
                // Default once the push result has been shown.
                Cursor.Current = Cursors.WaitCursor;            
                
                // GetClientName strips the friendly name and status suffix from the row text; an
                // empty result ends the click with only a debug log entry.
                string selClient = GetClientName(lstClients.SelectedItems[0].Text);
                if (string.IsNullOrEmpty(selClient))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Enroll :: Unable to retrieve client name from the list.");
                    }
                    return;
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: Enroll :: Set file name according to the options selected.");
                }

                // updatedFileName becomes column 5 of the history row and, once the result
                // returns, the new name of the received PDF. Example in mode 1 with the form
                // 'Sample Insurance Selection Form', operator text 'abc' and position '0': 'Sample
                // Insurance Selection Form-abc'; position '1' gives 'abc-Sample Insurance
                // Selection Form'.
                string updatedFileName = string.Empty;

                // Set file name as per the demo config options selections
                if (_selectionOption == "1")
                {                                        
                    // StandardDocNameOption '2' replaces the form's own name with StandardDocName
                    // when that is non-empty; '1' keeps the file's base name.
                    if (_standardDocNameOption == "2") // get original file name
                    {
                        if (!string.IsNullOrEmpty(_stdDocumentName))
                        {                            
                            updatedFileName = _stdDocumentName;
                        }
                        else
                        {                            
                            updatedFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);
                        }
                    }
                    else // get file name as per the file path
                    {                        
                        updatedFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);
                    }

                    // Operator text is added only when _maxLength is positive and the trimmed text
                    // is non-empty. With _maxLength 0 the base name is reset to the file's own
                    // name, even if StandardDocName was chosen. The box is cleared once its text
                    // has been used.
                    if (_addOperatorNameOption == "1")
                    {
                        if (_maxLength > 0)
                        {
                            if (!string.IsNullOrEmpty(txtaddDocName))
                            {
                                // _fileNamePosition is null when PositionInFileName is absent;
                                // then neither branch runs and the text is dropped, though the box
                                // is still cleared.
                                if (_fileNamePosition == "0")
                                {                                    
                                    updatedFileName = updatedFileName + "-" + txtaddDocName;
                                }
                                else if (_fileNamePosition == "1")
                                {                                    
                                    updatedFileName = txtaddDocName + "-" + updatedFileName;

                                }
                                txtAddDocName.Text = string.Empty;
                            }
                        }
                        //Original file name for LN included so no need to auto generate file name.
                        else
                        {                            
                            updatedFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);
                        }
                    }
                }
                else if (_selectionOption == "2")
                {
                    // Mode 2 joins the non-empty fields with '-', so 'abc', 'xyz' and '12' give
                    // 'abc-xyz-12'. Only five combinations are handled; last name alone or room
                    // number alone leave tempName empty, and the default form's name is used
                    // instead.
                    string tempName = string.Empty;
                    if (!string.IsNullOrEmpty(_firstName) && !string.IsNullOrEmpty(_lastName) && !string.IsNullOrEmpty(_roomNumber))
                    {
                        tempName = _firstName + "-" + _lastName + "-" + _roomNumber;
                    }
                    else if (!string.IsNullOrEmpty(_firstName) && !string.IsNullOrEmpty(_lastName) && string.IsNullOrEmpty(_roomNumber))
                    {
                        tempName = _firstName + "-" + _lastName;
                    }
                    else if (!string.IsNullOrEmpty(_firstName) && string.IsNullOrEmpty(_lastName) && string.IsNullOrEmpty(_roomNumber))
                    {
                        tempName = _firstName;
                    }
                    else if (string.IsNullOrEmpty(_firstName) && !string.IsNullOrEmpty(_lastName) && !string.IsNullOrEmpty(_roomNumber))
                    {
                        tempName = _lastName + "-" + _roomNumber;
                    }
                    else if (!string.IsNullOrEmpty(_firstName) && string.IsNullOrEmpty(_lastName) && !string.IsNullOrEmpty(_roomNumber))
                    {
                        tempName = _firstName + "-" + _roomNumber;
                    }
                    if (!string.IsNullOrEmpty(tempName))
                    {
                        updatedFileName = tempName;
                    }
                    else
                    {
                        updatedFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);

                    }
                    // The fields are cleared before the client status check, so they are empty
                    // afterwards whether or not the push succeeds.
                    txtFirstName.Text = string.Empty;
                    txtLastName.Text = string.Empty;
                    txtRoomNumber.Text = string.Empty;
                }
                else
                {
                    // Without a recognised SelectionOption the returned file keeps the default
                    // form's base name.
                    updatedFileName = System.IO.Path.GetFileNameWithoutExtension(@defaultDocPath);
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: Enroll :: Before getting client information");
                }

                // compare the client name and get its identifier.
                foreach (ClientInfo rdr in _clientInfo)
                {
                    // Points _signingClient at the ClientInfo whose identifier equals the row's.
                    // If no entry matches, strFriendlyName stays empty and every rebuilt row text
                    // uses the bare identifier.
                    if (rdr != null)
                    {
                        if (rdr.ClientIdentifier == selClient)
                        {
                            strFriendlyName = rdr.FriendlyName;
                                _signingClient.SelectClient(rdr);
                            break;
                        }
                    }
                }

                // Get the client information.
                Evrinex.pDocProServerSDK.ClientStatus clntStatus = _signingClient.GetClientStatus(_authID);

                // Check whether the selected client is busy or not.
                if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.BUSY)
                {
                    // A live status request decides whether to push. BUSY repaints the row grey,
                    // NOT_AVAILABLE red, and each message ends the click before any file is
                    // copied.
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Enroll :: GetClientStatus ErrorCode is  = " + clntStatus);
                    }
                    // Rebuilds the row text from friendly name and identifier plus the new status,
                    // keeping the default client's '*'; for example 'Desk (PC01) (Available)*'
                    // becomes 'Desk (PC01) (Busy)*'.
                    DisplayErrorMessage("CLIENTBUSY");
                    if ((lstClients.SelectedItems[0].Text).Contains('*'))
                    {
                        if (!string.IsNullOrEmpty(strFriendlyName))
                        {
                            lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)" + "*";
                        }
                        else
                        {
                            lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_BUSY;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strFriendlyName))
                        {
                            lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)";
                        }
                        else
                        {
                            lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_BUSY;
                        }
                    }
                    // Grey is the colour CheckClientBusyStatus requires before it looks for an
                    // unfinished history row for this client.
                    lstClients.SelectedItems[0].ForeColor = Color.Gray;
                    return;
                }
                else if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.NOT_AVAILABLE)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR :: Enroll :: GetClientStatus ErrorCode is  = " + clntStatus);
                    }
                    DisplayErrorMessage("CLIENTNOTAVAILABLE");
                    if ((lstClients.SelectedItems[0].Text).Contains('*'))
                    {
                        if (!string.IsNullOrEmpty(strFriendlyName))
                        {
                            lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Not available)" + "*";
                        }
                        else
                        {
                            lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strFriendlyName))
                        {
                            lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Not available)";
                        }
                        else
                        {
                            lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_NOTAVAILABLE;
                        }
                    }
                    // Red marks a client that could not be reached; a later ping, result message
                    // or push repaints it.
                    lstClients.SelectedItems[0].ForeColor = Color.Red;
                    return;
                }
                else
                {
                    // get the path where application is installed
                    string strApplicationPath = GetApplicationPath();
                    // The Input folder copies are overwritten on every push, so two pushes of the
                    // same form share one local PDF; the merged record is written into this copy,
                    // never into the configured default form.
                    if (!Directory.Exists(strApplicationPath))
                    {
                        Directory.CreateDirectory(strApplicationPath);
                    }
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Enroll :: Copy PDF and XML files to local path.");
                    }
                    // construct the locally stored pdf and parameter file paths
                    string strPDFFilePath = strApplicationPath + @"\" + strPDFFileName + ".pdf";
                    // Example: the default form 'Sample Insurance Selection Form.pdf' gives
                    // 'Input\Sample Insurance Selection Form.pdf' and 'Input\Sample Insurance
                    // Selection Form_param.xml'.
                    string strParameterFilePath = strApplicationPath + @"\" + strPDFFileName + "_param.xml";

                    // copy the selected pdf and default parameter files to application path folder
                    File.Copy(@defaultDocPath, strPDFFilePath, true);
                    // File.Copy with overwrite set to true replaces copies left behind by an
                    // earlier push instead of throwing.
                    File.Copy(parameterFilePath, strParameterFilePath, true);

                    //set values for ParameterFilePath and PDFFilePath
                    _signingClient.ParameterFilePath = strParameterFilePath;
                    _signingClient.PDFFilePath = strPDFFilePath;

                    string strUsage = string.Empty;
                    // The usage text becomes column 3 of the history row. Annotating is used
                    // whenever Signing is not checked, including when the usage group is hidden
                    // and ClientUsage preselected Annotating.
                    if (rdoSigning.Checked)
                    {
                        _signingClient.ClientAction = ClientActionType.SIGN;
                        strUsage = "Signing";
                    }
                    else
                    {
                        _signingClient.ClientAction = ClientActionType.ANNOTATE;
                        strUsage = "Annotating";
                    }

                    bool updateStatus;
                    // Only an existing employee is merged into the PDF. For "New Employee" the
                    // blank form is sent with no record key, and the record is created from the
                    // returned document.
                    _selRow = string.Empty;
                    // UpdateRecordInfo sets _selRow to the selected RecordID and writes the merged
                    // fields into the Input copy; a failure, including a cancelled password
                    // prompt, stops before anything is pushed.
                    if (cmbDBRecords.Items.Count > 0 && cmbDBRecords.SelectedItem.ToString() != "New Employee")
                    {
                        //update record info to the selected document
                        updateStatus = UpdateRecordInfo(strPDFFilePath);
                        if (!updateStatus)
                        {
                            ShowMessage(MSG_UPDATEREC_FAILED, true);
                            return;
                        }
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Enroll :: Before calling PushPDF");
                    }
                    // call push PDF
                    if (_signingClient.PushPDF(_authID))
                    {
                        // update appropirate values
                        if (log.IsDebugEnabled)
                        {
                            // UpdateSignedDocumentsList reads the selected client row, so it has
                            // to run before the selection is cleared at the end of this click.
                            log.Debug("ORIGINATOR2 :: Enroll :: Successfully pushed the PDF to the Client.");
                        }
                        // _selRow was set by UpdateRecordInfo just above, or left empty for a new
                        // employee. It is stored in column 4
                        // so the returned document can be matched to the same record later.
                        UpdateSignedDocumentsList(defaultDocPath, strFriendlyName, _signingClient.SendingTime, _selRow,
                            updatedFileName, strUsage);
                        // A successful push marks the client busy locally; it goes back to
                        // available only when a receipt or failure message arrives through
                        // UpdateDocSignedList, or on a later ping.
                        if ((lstClients.SelectedItems[0].Text).Contains('*'))
                        {
                            if (!string.IsNullOrEmpty(strFriendlyName))
                            {
                                lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)" + "*";
                            }
                            else
                            {
                                lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_BUSY;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(strFriendlyName))
                            {
                                lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)";
                            }
                            else
                            {
                                lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_BUSY;
                            }
                        }
                        lstClients.SelectedItems[0].ForeColor = Color.Gray;
                    }
                    else
                    {
                        // PushPDF failures are told apart by ErrorCode: CLIENTBUSY greys the row,
                        // PUSHPDFFAIL and CLIENTNOTSUPPORTED leave the client shown as available,
                        // and every other code paints it as not available. DisplayErrorMessage
                        // maps each code to its text.
                        if (_signingClient.ErrorCode == "CLIENTBUSY")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: Enroll :: PushPDF failed and the ErrorCode is  = " + _signingClient.ErrorCode);
                            }
                            DisplayErrorMessage(_signingClient.ErrorCode);
                           
                            if ((lstClients.SelectedItems[0].Text).Contains('*'))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)" + "*";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_BUSY;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Busy)";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_BUSY;
                                }
                            }
                            lstClients.SelectedItems[0].ForeColor = Color.Gray;
                        }
                        else if (_signingClient.ErrorCode == "PUSHPDFFAIL")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: PushDoc :: PushPDF failed and the ErrorCode is  = " + _signingClient.ErrorCode);
                            }
                            DisplayErrorMessage(_signingClient.ErrorCode);
                            if ((lstClients.SelectedItems[0].Text).Contains('*'))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Available)" + "*";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_AVAILABLE;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Available)";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_AVAILABLE;
                                }
                            }
                            lstClients.SelectedItems[0].ForeColor = Color.Black;
                        }
                        else if (_signingClient.ErrorCode == "CLIENTNOTSUPPORTED")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR :: PushDoc :: PushPDF failed and the ErrorCode is  = " + _signingClient.ErrorCode);
                            }
                            DisplayErrorMessage(_signingClient.ErrorCode);
                            if ((lstClients.SelectedItems[0].Text).Contains('*'))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Available)" + "*";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_AVAILABLE;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Available)";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_AVAILABLE;
                                }
                            }
                            lstClients.SelectedItems[0].ForeColor = Color.Black;
                        }
                        else
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR :: Enroll :: PushPDF failed and the ErrorCode is  = " + _signingClient.ErrorCode);
                            }
                            DisplayErrorMessage(_signingClient.ErrorCode);
                            if ((lstClients.SelectedItems[0].Text).Contains('*'))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Not available)" + "*";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + selClient + ")" + " (Not available)";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = selClient + CLIENT_STATUS_NOTAVAILABLE;
                                }
                            }
                            lstClients.SelectedItems[0].ForeColor = Color.Red;                            
                        }
                    }

                    // Clears the operator text on every outcome past the status check, then
                    // deselects and clears the client row, so the next click needs a new selection
                    // to pass the selection check.
                    txtAddDocName.Text = string.Empty;

                    lstClients.HideSelection = true;
                    this.lstClients.SelectedItems[0].Selected = false;
                    this.lstClients.Invalidate();
                    this.lstClients.Update();
                    this.lstClients.Refresh();

                    Cursor.Current = Cursors.Default;

                    lstClients.SelectedItems.Clear();
                    // Select all becomes usable once the history has rows; Confirm stays disabled
                    // until a finished row is checked.
                    if (lvwDocuments.Items.Count > 0)
                    {
                        chkboxSelectAll.Enabled = true;
                    }
                }
            }
            catch (Exception enrollException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: Enroll :: EXCEPTION = " + enrollException.Message);
                }
                // The exception text itself is shown, for example from File.Copy,
                // Directory.CreateDirectory or the SDK calls.
                ShowMessage(enrollException.Message, true);
            }
            if (log.IsDebugEnabled)
            {
                log.Debug("ORIGINATOR2 :: Out Enroll");
            }
        }

        /// <summary>
        /// TerminateEnrollment button event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void btnTerminateEnrollment_Click(object sender, System.EventArgs e)
        {
            // Ends the enrollment session on the selected client after a Yes/No confirmation. The
            // newest unfinished history row for that client supplies PDFFilePath and SendingTime
            // before TerminateSigningSession; the client row is then recoloured from the result:
            // available on success or when no session was running, grey when busy, red otherwise.
            try
            {
                string strFriendlyName = string.Empty;
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: in TerminateEnrollment");
                }
                // check whether client is selected from the list.
                if (lstClients.SelectedItems.Count == 0)
                {
                    ShowMessage(MSG_CLIENT_SELECT_NULL, false);
                    return;
                }

                // Ask confirmation from the user

                if (MessageBox.Show(MSG_TER_ENROLL_SESSION, CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {                    
                    return;
                }

                //check whether the SigningClient class object is null or not.
                if (_signingClient != null)
                {
                    //check whether the ClientInfo class object is null or not.
                    if (_clientInfo != null)
                    {
                        // Same highlight-and-repaint sequence as in Enroll, keeping the chosen row
                        // visible while the synchronous terminate call runs.
                        lstClients.Focus();
                        lstClients.HideSelection = false;
                        this.lstClients.SelectedItems[0].Selected = true;
                        this.lstClients.Invalidate();
                        this.lstClients.Update();
                        this.lstClients.Refresh();

                        Cursor.Current = Cursors.WaitCursor;
                        
                        string clientName = GetClientName(lstClients.SelectedItems[0].Text);
                        if (string.IsNullOrEmpty(clientName))
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: TerminateEnrollment :: Unable to retrieve client name from the list.");
                            }
                            return;
                        }

                        Cursor.Current = Cursors.WaitCursor;

                        //find the client from the selected client name
                        foreach (ClientInfo rdr in _clientInfo)
                        {
                            if (rdr != null)
                            {
                                // Identifiers are compared trimmed here, while Enroll compares
                                // them as they stand.
                                if (rdr.ClientIdentifier.Trim() == clientName.Trim())
                                {
                                    strFriendlyName = rdr.FriendlyName;
                                    _signingClient.SelectClient(rdr);
                                    break;
                                }
                            }
                        }
                        // Rows are inserted at index 0, so the first match is the newest push to
                        // this client. The three tested colours are the finished states: yellow
                        // (255,255,102) and green (113,212,69) after signing and red (243,78,78)
                        // after any failure; every other row counts as in progress.
                        foreach (ListViewItem item in lvwDocuments.Items)
                        {
                            // Terminate Enrollment for those document entries present in the documents history 
                            // whose sign status is NOT Cancel, Error, Access Expired, Location Information Not Measured, SigningTimeOut, Communications Error or Signing Terminated
                            if (!(item.BackColor == Color.FromArgb(255, 255, 102))
                                && !(item.BackColor == Color.FromArgb(113, 212, 69))
                                && !(item.BackColor == Color.FromArgb(243, 78, 78)))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    // Column 1 holds 'FriendlyName (Identifier)' when the client
                                    // has a friendly name and the bare identifier otherwise, so
                                    // the comparison text is built the way
                                    // UpdateSignedDocumentsList wrote it. With no matching row,
                                    // PDFFilePath and SendingTime keep their previous values.
                                    if (item.SubItems[1].Text.Trim() == strFriendlyName + " (" + clientName + ")".Trim())
                                    {
                                        // Column 0 holds the document name without folder or
                                        // extension, and that text is what is passed as
                                        // PDFFilePath.
                                        _signingClient.PDFFilePath = item.SubItems[0].Text;
                                        _signingClient.SendingTime = item.SubItems[2].Text;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (item.SubItems[1].Text.Trim() == clientName.Trim())
                                    {
                                        _signingClient.PDFFilePath = item.SubItems[0].Text;
                                        _signingClient.SendingTime = item.SubItems[2].Text;
                                        break;
                                    }
                                }

                            }
                        }
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("ORIGINATOR2 :: TerminateEnrollment :: Before calling TerminateSigningSession");
                        }

                        // call terminate signing
                        bool terminateStatus = _signingClient.TerminateSigningSession(_authID);
                        //update appropirate values
                        if (terminateStatus)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: TerminateEnrollment :: TerminateEnrollment successful");
                            }
                            // Success shows the client as available again. The history row itself
                            // is left unchanged; only a result message from the client recolours
                            // it.
                            if ((lstClients.SelectedItems[0].Text).Contains('*'))
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Available)" + "*";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = clientName + CLIENT_AUTO_STATUS_AVAILABLE;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strFriendlyName))
                                {
                                    lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Available)";
                                }
                                else
                                {
                                    lstClients.SelectedItems[0].Text = clientName + CLIENT_STATUS_AVAILABLE;
                                }
                            }
                            lstClients.SelectedItems[0].ForeColor = Color.Black;
                            ShowMessage(MSG_TER_ENROLLMENT_SESSION_SUCCESS, false);
                        }
                        else // client busy or unspecified error occurred
                        {
                            // SIGNSESSIONNOTRUNNING means the client had no session to end, so it
                            // is shown as available before the message explains why nothing was
                            // terminated.
                            if (_signingClient.ErrorCode == "SIGNSESSIONNOTRUNNING")
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: TerminateEnrollment :: TerminateEnrollment failed and the error code = " + _signingClient.ErrorCode);
                                }
                                if ((lstClients.SelectedItems[0].Text).Contains('*'))
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Available)" + "*";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_AUTO_STATUS_AVAILABLE;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Available)";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_STATUS_AVAILABLE;
                                    }
                                }

                                lstClients.SelectedItems[0].ForeColor = Color.Black;
                                DisplayErrorMessage(_signingClient.ErrorCode);
                            }
                            else if (_signingClient.ErrorCode == "CLIENTBUSY")
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: TerminateSigningSession :: TerminateSigningSession failed and the error code = " + _signingClient.ErrorCode);
                                }
                                if ((lstClients.SelectedItems[0].Text).Contains('*'))
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Busy)" + "*";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_AUTO_STATUS_BUSY;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Busy)";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_STATUS_BUSY;
                                    }
                                }
                                lstClients.SelectedItems[0].ForeColor = Color.Gray;
                                DisplayErrorMessage(_signingClient.ErrorCode);
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: TerminateEnrollment :: TerminateEnrollment failed and the error code = " + _signingClient.ErrorCode);
                                }
                                if ((lstClients.SelectedItems[0].Text).Contains('*'))
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Not available)" + "*";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strFriendlyName))
                                    {
                                        lstClients.SelectedItems[0].Text = strFriendlyName + " (" + clientName + ")" + " (Not available)";
                                    }
                                    else
                                    {
                                        lstClients.SelectedItems[0].Text = clientName + CLIENT_STATUS_NOTAVAILABLE;
                                    }
                                }
                                lstClients.SelectedItems[0].ForeColor = Color.Red;
                                DisplayErrorMessage(_signingClient.ErrorCode);
                            }
                        }
                        // The row is deselected and repainted on every result, matching the end of
                        // Enroll.
                        lstClients.HideSelection = true;
                        this.lstClients.SelectedItems[0].Selected = false;
                        this.lstClients.Invalidate();
                        this.lstClients.Update();
                        this.lstClients.Refresh();
                        
                        lstClients.SelectedItems.Clear();
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        // Without a SigningClient or a client list the click ends with a debug
                        // entry only; no message is shown.
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("ORIGINATOR2 :: TerminateEnrollment :: Unable to get the ClientInfo object.");
                        }
                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: TerminateEnrollment :: Unable to get the SigningClient object.");
                    }
                }
            }
            catch (Exception terminateException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: TerminateEnrollment :: EXCEPTION = " + terminateException.Message);
                }
                ShowMessage(terminateException.Message, true);
            }
        }

        /// <summary>
        /// Counts unfinished history rows and, if any exist, asks before closing. Yes ends the
        /// session on each of their clients and lets the close proceed; No cancels the close. A
        /// failed termination shows the error code and returns, which still lets the form close
        /// because e.Cancel stays false.
        /// </summary>
        private void frmOriginator2_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // get the count of selected documents in enrollment progress
                int cnt = 0;
                if (lvwDocuments.Items.Count > 0)
                {
                    foreach (ListViewItem item in lvwDocuments.Items)
                    {
                        // Count the document entries present in the documents history 
                        // whose sign status is NOT Cancel, Error, Access Expired, Location Information Not Measured, SigningTimeOut, Communications 
                        //Error or Signing Terminated.
                        if (!(item.BackColor == Color.FromArgb(255, 255, 102))
                                && !(item.BackColor == Color.FromArgb(113, 212, 69))
                                && !(item.BackColor == Color.FromArgb(243, 78, 78)))
                        {
                            cnt = cnt + 1;
                        }
                    }

                    // With no unfinished rows the form closes without asking, and finished rows
                    // are discarded with it.
                    if (cnt > 0)
                    {
                        DialogResult dlgResult;
                        //ask confirmation to the user

                        dlgResult = MessageBox.Show(MSG_CLOSE_DOCLIST, CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        if (dlgResult == DialogResult.Yes)
                        {
                            foreach (ListViewItem item in lvwDocuments.Items)
                            {
                                // Terminate Enrollment for those document entries present in the documents history 
                                // whose sign status is NOT Cancel, Error, Access Expired, Location Information Not Measured, SigningTimeOut, Communications 
                                //Error or Signing Terminated .
                                if (!(item.BackColor == Color.FromArgb(255, 255, 102))
                                && !(item.BackColor == Color.FromArgb(113, 212, 69))
                                && !(item.BackColor == Color.FromArgb(243, 78, 78)))
                                {
                                    ListViewItem.ListViewSubItemCollection lsvSubItems = item.SubItems;
                                    if (lsvSubItems.Count > 0)
                                    {
                                        // Each unfinished row terminates its own client's session,
                                        // so two unfinished rows for one client call
                                        // TerminateSigningSession twice. 'Desk (PC01)' in column 1
                                        // gives 'PC01'; an empty identifier returns at once and
                                        // the close goes on.
                                        string selClient = GetClientName(lsvSubItems[1].Text);
                                        if (string.IsNullOrEmpty(selClient))
                                        {
                                            if (log.IsDebugEnabled)
                                            {
                                                log.Debug("ORIGINATOR :: formClosing :: Unable to retrieve the client name from the list");
                                            }
                                            return;
                                        }

                                        foreach (ClientInfo cInfo in _clientInfo)
                                        {
                                            if (cInfo != null)
                                            {
                                                if (cInfo.ClientIdentifier == selClient)
                                                {
                                                    _signingClient.SelectClient(cInfo);
                                                    if (!_signingClient.TerminateSigningSession(_authID))
                                                    {
                                                        ShowMessage(_signingClient.ErrorCode, true);
                                                        return;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Setting e.Cancel keeps the form open with its history and sessions
                            // untouched.
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            catch (Exception terminateException)
            {
                ShowMessage(terminateException.Message, true);
            }

        }

        /// <summary>
        /// Select all checks only finished rows, yellow, green or red, and unchecks the rest;
        /// clearing it unchecks every row. Each Checked change also raises
        /// lvwDocuments_ItemChecked, which applies the same rule, and Confirm ends up enabled only
        /// when at least one row is checked.
        /// </summary>
        private void chkboxSelectAll_Click(object sender, EventArgs e)
        {            
            if (chkboxSelectAll.Checked == false)
            {
                foreach (ListViewItem item in lvwDocuments.Items)
                {
                    item.Checked = false;
                }
                btnConfirm.Enabled = false;
            }
            else
            {
                foreach (ListViewItem item in lvwDocuments.Items)
                {
                    // Get all the items in the document history except those whose sign status is 
                    // NOT Cancel, Access Expired, Error, Location Information Not Measured, SigningTimeOut, Communications Error or Signing Terminated
                    if (!(item.BackColor == Color.FromArgb(255, 255, 102))
                                && !(item.BackColor == Color.FromArgb(113, 212, 69))
                                && !(item.BackColor == Color.FromArgb(243, 78, 78)))
                    {
                        item.Checked = false;
                    }
                    else
                    {
                        item.Checked = true;
                    }
                }

                // Count of all the selected items.
                ListView.CheckedListViewItemCollection checkedItems = lvwDocuments.CheckedItems;
                if (checkedItems.Count > 0)
                {
                    btnConfirm.Enabled = true;
                }
                else
                {
                    btnConfirm.Enabled = false;
                }
                
            }
            
        }

        /// <summary>
        /// Removes the checked rows after a Yes/No prompt, logging a 'Confirm' activity entry for
        /// each before removing it. Afterwards Select all is cleared and stays enabled only when
        /// some finished row remains.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvwDocuments.Items.Count > 0)
                {
                    // Get all the checked items in the document history.
                    ListView.CheckedListViewItemCollection checkedItems = lvwDocuments.CheckedItems;
                    
                    if (checkedItems.Count > 0)
                    {
                        DialogResult dlgResult;

                        // confirm whether user wants to remove the selected documents from the document history.
                        dlgResult = MessageBox.Show(MSG_DELETE_DOCUMENTS, CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dlgResult == DialogResult.Yes)
                        {
                            int chkCount = checkedItems.Count;

                            // remove the selected items.
                            foreach (System.Windows.Forms.ListViewItem item in checkedItems)
                            {
                                // WriteActivityLogFile reads columns 0 to 2, so it must run before
                                // item.Remove. It catches only XmlException; a file access error
                                // reaches this method's catch and stops the loop with the
                                // remaining rows still listed.
                                WriteActivityLogFile(item, "Confirm", null);
                                item.Remove();
                            }

                            btnConfirm.Enabled = false;
                            int docCount = 0;
                            foreach (ListViewItem item in lvwDocuments.Items)
                            {
                                // Only whether any finished row remains matters, so docCount is
                                // simply set to 1.
                                if ((item.BackColor == Color.FromArgb(255, 255, 102))
                                   || (item.BackColor == Color.FromArgb(113, 212, 69))
                                    || (item.BackColor == Color.FromArgb(243, 78, 78)))
                                {
                                    docCount = 1;
                                }
                            }
                            if (docCount > 0)
                            {
                                chkboxSelectAll.Checked = false;
                                chkboxSelectAll.Enabled = true;
                            }
                            else
                            {
                                chkboxSelectAll.Checked = false;
                                chkboxSelectAll.Enabled = false;
                            }
                            
                        }
                    }
                    else
                    {
                        //display warning if no item is selected.
                        ShowMessage(MSG_SELECT_ENTRY_ERROR, false);
                        return;
                    }
                }
                else
                {
                    // With an empty history there is nothing to confirm and the button is just
                    // disabled.
                    btnConfirm.Enabled = false;
                }

            }
            catch (Exception confirmException)
            {
                ShowMessage(confirmException.Message, true);
            }
        }

		/// <summary>
        /// An event which is raised when an item is checked in the documents history.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvwDocuments_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            
            // Only finished rows may be checked. Unchecking an unfinished row here changes its
            // state again and so raises ItemChecked once more with Checked false, which only
            // reruns the count. Confirm is enabled exactly when some row is checked.
            try
            {
                if (e.Item.Checked)
                {
                    // Allow checking only those items whose signing has completed
                                                  
                    if (!(e.Item.BackColor == Color.FromArgb(255, 255, 102))
                                && !(e.Item.BackColor == Color.FromArgb(113, 212, 69))
                                && !(e.Item.BackColor == Color.FromArgb(243, 78, 78)))
                    {
                        e.Item.Checked = false;
                    }
                    else
                    {
                        e.Item.Checked = true;
                    }
                }
                //get the count of number of selected items.
                ListView.CheckedListViewItemCollection checkedItems = lvwDocuments.CheckedItems;
                if (checkedItems.Count > 0)
                {
                    btnConfirm.Enabled = true;
                }
                else
                {
                    btnConfirm.Enabled = false;
                }
            }
            catch (Exception ignoreException)
            {
                // Exceptions here are logged only and never shown to the user.
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: lvwDocument_ItemChecked :: EXCEPTION = " + ignoreException.Message);
                }
            }            
        }

        /// <summary>
        /// key press event handler for the text field which needs to be appended to
        /// the PDF document name.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTextToAddToFileName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // validate the characters entered in the textbox to be character or new space
            // or single quote or underscore or decimal point
            if ((!Char.IsLetter(e.KeyChar)) && (!Char.IsControl(e.KeyChar))
                && (!Char.IsDigit(e.KeyChar)) && (!Char.IsWhiteSpace(e.KeyChar))
                && (e.KeyChar != '`') && (e.KeyChar != '!') && (e.KeyChar != '@')
                 && (e.KeyChar != '#') && (e.KeyChar != '$') && (e.KeyChar != '%')
                  && (e.KeyChar != '^') && (e.KeyChar != '&') && (e.KeyChar != '(')
                   && (e.KeyChar != ')') && (e.KeyChar != '-') && (e.KeyChar != '_')
                    && (e.KeyChar != '+') && (e.KeyChar != '=') && (e.KeyChar != '[')
                     && (e.KeyChar != ']') && (e.KeyChar != '{') && (e.KeyChar != '}')
                      && (e.KeyChar != '\'') && (e.KeyChar != ',') && (e.KeyChar != '.'))
            {                
                // Handled set to true drops the key. Letters, digits, white space, control keys
                // such as Backspace and the listed punctuation pass; anything else, for example
                // '~', '/', ':', '*', '?', ';' or '"', is discarded.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler which gets called when the PingTime timer elapases
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PingTime_Tick(object sender, EventArgs e)
        {
            // Each tick re-reads the client list and refreshes status. A Windows Forms timer ticks
            // on the UI thread, so the per-client status calls hold up the form while they run.
            CheckClientStatus();
        }

        #region Private Methods

        /// <summary>
        /// get the authentication id from the registry
        /// </summary>
        /// <returns></returns>
        private string GetAuthenticationID()
        {
            // UpdateRegistry reads the ID. An exception is shown and turned into null, which Load
            // treats like an empty ID and closes the form.
            string retVal = string.Empty;
            try
            {
                UpdateRegistry regValue = new UpdateRegistry();
                retVal = regValue.GetAuthenticationID();
                return retVal;
            }
            catch (Exception regException)
            {
                ShowMessage(regException.Message, true);
                return null;
            }
        }

        /// <summary>
        /// This function will get the list of clients available to the
        /// selected originator
        /// </summary>
        private void LoadClientsList()
        {
            // Creates the SigningClient the form keeps and attaches the docReceived handler, then
            // adds one row per detected client and asks each for its status in turn. cnt indexes
            // _clientInfo while count indexes lstClients, because null and undetected entries are
            // skipped and get no row.
            try
            {
                // Both buttons are disabled while the list is built and enabled at the end even
                // with no clients; Load disables them again when the list is empty.
                btnEnroll.Enabled = false;
                btnTerminateEnrollment.Enabled = false;
                lblAutoClientStatus.Visible = false;
                // create object and start listener
                _signingClient = new SigningClient();

                    // add the event handler
                    _signingClient.docReceived += new DocumentReceived(signingClient_DocumentReceived);						

                // get client infos
                _clientInfo = _signingClient.GetListOfClients(_authID, false);
                
                // check whether the count is greater than 
                if (_clientInfo != null && _clientInfo.Length > 0)
                {
                    // Becomes true when any listed client is the default client, which shows
                    // lblAutoClientStatus, the footnote explaining the '*' suffix.
                    bool autoClientAvailable = false;
                    for (int cnt = 0, count = 0; cnt < _clientInfo.Length; cnt++)
                    {
                        // add the list of clients in the list box displayed.
                        if (_clientInfo[cnt] != null)
                        {
                            // Ignore adding undetected client to the list.
                            if (_clientInfo[cnt].UndetectedClient == false)
                            {
                                if (!string.IsNullOrEmpty(_clientInfo[cnt].FriendlyName))
                                {
                                    // Row text is 'FriendlyName (Identifier)', or the identifier
                                    // alone; the status suffix is appended once the status is
                                    // known.
                                    lstClients.Items.Add(_clientInfo[cnt].FriendlyName + " (" + _clientInfo[cnt].ClientIdentifier + ")");
                                }
                                else
                                {
                                    lstClients.Items.Add(_clientInfo[cnt].ClientIdentifier);
                                }
                                // A new row starts red and keeps that colour until its status is
                                // known.
                                lstClients.Items[count].ForeColor = Color.Red;

                                //specify which client to contact to
                                _signingClient.SelectClient(_clientInfo[cnt]);

                                // Repaints between clients, since each status request runs on the
                                // UI thread and would otherwise hide progress until the loop ends.
                                this.Refresh();

                                // get the client information
                                Evrinex.pDocProServerSDK.ClientStatus clntStatus = _signingClient.GetClientStatus(_authID);

                                // Set colour of the clients to notify the status as
                                // Black - client is available for enrolling documents
                                // Grey - client is busy with an enrollment transaction
                                // Red = client is not available
                                if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.AVAILABLE)
                                {
                                    // Example: identifier PC01 equal to _defaultClient with
                                    // friendly name Desk becomes 'Desk (PC01) (Available)*' in
                                    // black.
                                    if (_clientInfo[cnt].ClientIdentifier == _defaultClient)
                                    {
                                        autoClientAvailable = true;
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_AUTO_STATUS_AVAILABLE;
                                    }
                                    else
                                    {
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_STATUS_AVAILABLE;
                                    }
                                    lstClients.Items[count].ForeColor = Color.Black;
                                }
                                else if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.BUSY)
                                {
                                    if (_clientInfo[cnt].ClientIdentifier == _defaultClient)
                                    {
                                        autoClientAvailable = true;
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_AUTO_STATUS_BUSY;
                                    }
                                    else
                                    {
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_STATUS_BUSY;
                                    }
                                    lstClients.Items[count].ForeColor = Color.Gray;
                                }
                                else if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.NOT_AVAILABLE)
                                {
                                    if (_clientInfo[cnt].ClientIdentifier == _defaultClient)
                                    {
                                        autoClientAvailable = true;
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                    }
                                    else
                                    {
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_STATUS_NOTAVAILABLE;
                                    }
                                    lstClients.Items[count].ForeColor = Color.Red;
                                }
                                else
                                {
                                    // Any status other than AVAILABLE, BUSY or NOT_AVAILABLE is
                                    // shown the same way as NOT_AVAILABLE.
                                    if (_clientInfo[cnt].ClientIdentifier == _defaultClient)
                                    {
                                        autoClientAvailable = true;
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                    }
                                    else
                                    {
                                        lstClients.Items[count].Text = lstClients.Items[count].Text + CLIENT_STATUS_NOTAVAILABLE;
                                    }
                                    lstClients.Items[count].ForeColor = Color.Red;
                                }
                                this.Refresh();
                                count++;
                            }                            
                        }
                    }
                    if (autoClientAvailable)
                    {
                        lblAutoClientStatus.Visible = true;
                    }
                    else
                    {
                        lblAutoClientStatus.Visible = false;
                    }

                }   

                btnEnroll.Enabled = true;
                btnTerminateEnrollment.Enabled = true;
            }
            catch (Exception clntListException)
            {
                // An exception stops the loop; clients not yet reached stay unlisted and the
                // buttons stay disabled here, and Load re-enables them if any row was added.
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: LoadClientList :: EXCEPTION:" + clntListException.Message);
                }

            }
        }

        /// <summary>
        /// This function gets called when there is a need to display a error or
        /// information message.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="isError"></param>
        private void ShowMessage(string message, bool isError)
        {
            // isError chooses the Error or Information icon; both use CAPTION and an OK button,
            // and any exception from MessageBox.Show is swallowed.
            try
            {
                if (isError)
                {
                    MessageBox.Show(message, CAPTION, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(message, CAPTION, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handler to update documents list containing signature status as received from the client.
        /// also updates the status of the client to gray or red or black accordingly based on the received status.
        /// </summary>
        /// <param name="selClient"></param>
        private void UpdateDocSignedList(string clientIdentifier, string friendlyName, string portNumber,
            string sentPDFFileName, string sentTime, string receivedPDFPath, string receivedParameterFilePath,
            string receivedTime, string docSignedStatus, string receivedMessage)
        {
            // Runs on the UI thread for every client message. Receipt messages release the client
            // and, after a SIGNSUCCESS, update the database and print the renamed file; every
            // other message is matched to its history row by sent name, client and sent time and
            // recolours it. _updatedReceivedFileName links the two: SIGNSUCCESS sets it and the
            // following receipt reads it.
            try
            {
                // Dots in the received time become colons before it is compared with, or written
                // into, column 2.
                receivedTime = receivedTime.Replace('.', ':');

                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Client identifier = " + clientIdentifier);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Port number = " + portNumber);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Sent PDF file name = " + sentPDFFileName);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: PDF send time = " + sentTime);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: PDF file path = " + receivedPDFPath);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: parameter file path = " + receivedParameterFilePath);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: PDF received time = " + receivedTime);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: PDF document signed status = " + docSignedStatus);
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Message type = " + receivedMessage);
                }                

                //if the client is available
                if ((receivedMessage == "RECEIPTRECEIVEDSUCCESS") ||
                             (receivedMessage == "RECEIPTRECEIVEDFAILED"))
                {
                    // A receipt message, success or failure, frees the client, so its row goes
                    // back to black with ' (Available)', keeping any '*'.
                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);

                    // _updatedReceivedFileName is empty when no SIGNSUCCESS renamed a file, and
                    // then the receipt only releases the client.
                    if (!string.IsNullOrEmpty(_updatedReceivedFileName))
                    {
                        foreach (ListViewItem item in lvwDocuments.Items)
                        {
                            // A row matches either by its renamed name, its 'FriendlyName
                            // (Identifier)' text and the time set at SIGNSUCCESS, which needs the
                            // receipt to carry that same received time, or by the sent name, bare
                            // identifier and sent time. Every matching row is processed, since
                            // this loop has no break.
                            if ((item.SubItems[0].Text.ToLower() == (Path.GetFileNameWithoutExtension(_updatedReceivedFileName)).ToLower()
                                && item.SubItems[1].Text.ToLower() == (friendlyName + " (" + clientIdentifier + ")").Trim().ToLower()
                                && item.SubItems[2].Text == receivedTime)
                                || (item.SubItems[0].Text.ToLower() == sentPDFFileName.ToLower()
                                && item.SubItems[1].Text.Trim() == clientIdentifier.Trim()
                                && item.SubItems[2].Text == sentTime))
                            {
                                string openPwd = String.Empty;
                                // The record store is updated only when the employee list was
                                // loaded. openPwd comes back filled with any open password the
                                // user typed, and that password is passed to printing.
                                if (cmbDBRecords.Items.Count > 0)
                                {
                                    if (log.IsDebugEnabled)
                                    {
                                        log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before updating the xml file.");
                                    }

                                    // Column 4 is the RecordID stored at push time; empty means
                                    // New Employee, so UpdateXML reads the signer from the
                                    // document instead. A failure is reported, but printing still
                                    // follows.
                                    bool updateStatus = UpdateXML(clientIdentifier, _updatedReceivedFileName,   //updatedFilepath
                                            item.SubItems[4].Text, //selSigner  
                                            ref openPwd);
                                    if (!updateStatus)
                                    {
                                        ShowMessage(MSG_UPDATEXML_FAILED, true);                                        
                                    }
                                    _selRow = string.Empty;
                                }
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before proceeding for printing.");
                                }
                                // Print the document if printing
                                // is allowed and the print option selected is ALWAYS or ASK
                                string strTempPath = System.IO.Path.GetTempPath() + "\\" +
                                     Path.GetFileNameWithoutExtension(@_updatedReceivedFileName)
                                    + Environment.TickCount.ToString() + ".tmp";
                                // Printing uses a copy in the temp folder named from the renamed
                                // file plus Environment.TickCount: 'Form-abc' at tick count 123456
                                // gives '<temp>\Form-abc123456.tmp'. The copy is not deleted here.
                                File.Copy(@_updatedReceivedFileName, strTempPath, true);
                                System.Threading.Thread.Sleep(200); 
                                // openPwd is whatever password UpdateXML collected, empty if none;
                                // PrintPDFDocument prompts again if the copy needs one.
                                PrintPDFDocument(strTempPath, openPwd);
                            }
                        }
                    }
                }
                else
                {
                    // Records whether any row matched, so a result for a row no longer listed can
                    // still release the client or be rejected after the loop.
                    bool itemOccurance = false;
                    foreach (ListViewItem item in lvwDocuments.Items)
                    {
                        // Rows match on sent file name and sent time, with the client given either
                        // as 'FriendlyName (Identifier)' or as the bare identifier; names compare
                        // case-insensitively, times exactly.
                        if ((item.SubItems[0].Text.ToLower() == sentPDFFileName.ToLower()
                                && item.SubItems[1].Text.Trim().ToLower() == (friendlyName + " (" + clientIdentifier + ")").Trim().ToLower()
                                && item.SubItems[2].Text == sentTime)
                                || (item.SubItems[0].Text.ToLower() == sentPDFFileName.ToLower()
                                && item.SubItems[1].Text.Trim() == clientIdentifier.Trim()
                                && item.SubItems[2].Text == sentTime))
                        {
                            itemOccurance = true;
                            switch (receivedMessage)
                            {
                                case "SIGNSUCCESS":
                                    // SIGNSUCCESS renames the returned files using column 5 as the
                                    // new name, accepts the document on the client, and colours
                                    // the row by docSignedStatus: '0' yellow, '1' green. Any other
                                    // status leaves the back colour unchanged, so the row still
                                    // counts as in progress.
                                    _updatedReceivedFileName = string.Empty;

                                    // update the received pdf for additional text, location information etc.
                                    _updatedReceivedFileName = UpdateReceivedPDFFile(sentPDFFileName, receivedPDFPath,
                                        clientIdentifier, item.SubItems[5].Text, friendlyName);

                                    if (_signingClient != null)
                                    {
                                        // instantiate client info.
                                        ClientInfo cInfo = new ClientInfo();
                                        // A ClientInfo is rebuilt from the event fields so the
                                        // receipt goes to the client that sent the document,
                                        // whichever client was selected last; Convert.ToInt32
                                        // needs portNumber to be numeric text.
                                        cInfo.ClientIdentifier = clientIdentifier;
                                        cInfo.FriendlyName = friendlyName;
                                        cInfo.PortNumber = Convert.ToInt32(portNumber);                                        
                                            
                                        _signingClient.SelectClient(cInfo);                                                                                

                                        if (log.IsDebugEnabled)
                                        {
                                            log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before sending accepted status to the Client " + 
                                                clientIdentifier + " for SIGNSUCCESS");
                                        }
                                        //send accept document reciept.
                                        if (!_signingClient.SetDocReceiptStatus(_authID, DocReceiptStatus.ACCEPT))
                                        {
                                            ShowMessage(_signingClient.ErrorCode, true);
                                        }
                                    }
                                    // A failed rename marks the row red with ' (Error)' and
                                    // returns early, skipping the Select all update; the document
                                    // has already been accepted on the client at that point.
                                    if (string.IsNullOrEmpty(_updatedReceivedFileName))
                                    {
                                        item.SubItems[0].Text = item.SubItems[0].Text + " (Error)";
                                        item.SubItems[2].Text = receivedTime;
                                        item.BackColor = Color.FromArgb(243, 78, 78);
                                        if (log.IsDebugEnabled)
                                        {
                                            log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Unable to update the received PDF file.");
                                        }
                                        return;
                                    }
                                    // Column 0 now shows the renamed name and column 2 the
                                    // received time, which is how the receipt message finds this
                                    // row again.
                                    item.SubItems[0].Text = Path.GetFileNameWithoutExtension(_updatedReceivedFileName);
                                    item.SubItems[2].Text = receivedTime;

                                    if (docSignedStatus == "0")
                                    {
                                        item.BackColor = Color.FromArgb(255, 255, 102);
                                    }
                                    else if (docSignedStatus == "1")
                                    {
                                        item.BackColor = Color.FromArgb(113, 212, 69);
                                    }
                                    break;

                                // Failures append a suffix to column 0, stamp the received time
                                // and turn the row red, which counts as finished. DUPLICATEKEY,
                                // SIGNCANCELLED, SIGNERROR, PDOCEXPIRED and SIGNABORT also mark
                                // the client available at once; the three cases tested after the
                                // switch ask the client instead.
                                case "SIGNINGTERMINATED":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Terminated)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    break;

                                case "SIGNINGTIMEDOUT":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Timed Out)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    break;

                                case "COMMUNICATIONERROR":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Error)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    break;

                                case "DUPLICATEKEY":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Duplicate Key)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                                    break;

                                case "SIGNCANCELLED":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Cancelled)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                                    // reset the selRow variable to blank
                                    _selRow = string.Empty;
                                    break;

                                case "SIGNERROR":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Error)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                                    break;

                                case "PDOCEXPIRED":
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (License Expired)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    // reset the selRow variable to blank
                                    _selRow = string.Empty;
                                    // update client status
                                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                                    break;   

                                case "SIGNABORT":
                                    // Set the document history entry to display the signing abort condition.
                                    item.SubItems[0].Text = item.SubItems[0].Text + " (Location Information not available)";
                                    item.SubItems[2].Text = receivedTime;
                                    item.BackColor = Color.FromArgb(243, 78, 78);
                                    UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                                    break;

                                // An unknown message changes nothing in the row, though Select all
                                // is still enabled after the switch.
                                default:
                                    break;
                            }
                            // Check whether this block is executed from all signing termnation conditions.
                            // This block is to check whether the status of the client is available.
                            // When the signing session through terminated through any of the abnormalities, the client can become available
                            // So get the satus whenever these exceptions occur.
                            if ((receivedMessage == "SIGNINGTIMEDOUT") ||
                                    (receivedMessage == "COMMUNICATIONERROR") ||
                                    (receivedMessage == "SIGNINGTERMINATED"))
                            {
                                // reset the selRow variable to blank
                                _selRow = string.Empty;
                                // delay for 3 seconds to get the accurate client status
                                System.Threading.Thread.Sleep(3000);
                                // select the client and get its status
                                if (_signingClient != null)
                                {
                                    // instantiate client info.
                                    ClientInfo cInfo = new ClientInfo();
                                    // After a timeout, communication error or termination the
                                    // client's real state is asked after a three-second pause, and
                                    // each client row whose identifier equals the sender's,
                                    // ignoring case, is recoloured from the answer.
                                    cInfo.ClientIdentifier = clientIdentifier;
                                    cInfo.FriendlyName = friendlyName;
                                    cInfo.PortNumber = Convert.ToInt32(portNumber);
                                    // specify which client to use for transaction
                                    _signingClient.SelectClient(cInfo);
                                    if (log.IsDebugEnabled)
                                    {
                                        log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before getting client status for Client "
                                             + clientIdentifier + " when " + receivedMessage);
                                    }
                                    // get the client status and set the colour of the clients as
                                    // Black - client is available for enrolling documents
                                    // Grey - client is busy with an enrollment transaction
                                    // Red = client is not available
                                    Evrinex.pDocProServerSDK.ClientStatus clntStatus = _signingClient.GetClientStatus(_authID);

                                    //check status of the client and update lstbox accordingly
                                    foreach (ListViewItem clientItem in lstClients.Items)
                                    {
                                        // GetClientName turns 'Desk (PC01) (Busy)' into 'PC01' for
                                        // the case-insensitive comparison.
                                        string selClient = GetClientName(clientItem.Text);
                                        if (selClient.ToUpper() == clientIdentifier.ToUpper())
                                        {
                                            if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.AVAILABLE)
                                            {
                                                if (log.IsDebugEnabled)
                                                {
                                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: CLIENT AVAILABLE status received for Client "
                                                        + clientIdentifier + " when " + receivedMessage);
                                                }
                                                if ((clientItem.Text).Contains('*'))
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Available)" + "*";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_AUTO_STATUS_AVAILABLE;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Available)";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_STATUS_AVAILABLE;
                                                    }
                                                }
                                                clientItem.ForeColor = Color.Black;
                                            }
                                            else if (clntStatus == Evrinex.pDocProServerSDK.ClientStatus.BUSY)
                                            {
                                                if (log.IsDebugEnabled)
                                                {
                                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: CLIENT BUSY status received for Client "
                                                         + clientIdentifier + " when " + receivedMessage); 
                                                         
                                                }
                                                if ((clientItem.Text).Contains('*'))
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Busy)" + "*";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_AUTO_STATUS_BUSY;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Busy)";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_STATUS_BUSY;
                                                    }
                                                }
                                                clientItem.ForeColor = Color.Gray;
                                            }
                                            else
                                            {
                                                if (log.IsDebugEnabled)
                                                {
                                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: CLIENT NOTAVAILABLE status received for Client "
                                                         + clientIdentifier + " when " + receivedMessage );                                                
                                                }
                                                if ((clientItem.Text).Contains('*'))
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Not available)" + "*";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(friendlyName))
                                                    {
                                                        clientItem.Text = friendlyName + " (" + selClient + ")" + " (Not available)";
                                                    }
                                                    else
                                                    {
                                                        clientItem.Text = selClient + CLIENT_STATUS_NOTAVAILABLE;
                                                    }
                                                }
                                                clientItem.ForeColor = Color.Red;
                                            }
                                        }
                                    }
                                }
                            }

                            // Any handled message makes Select all usable, since the row may now
                            // be finished.
                            chkboxSelectAll.Enabled = true;
                            // The newest matching row is the push. An older, finished row of the
                            // same name can match too when its received time equals this sent time.
                            break;
                        }
                    }
                    if (!itemOccurance)
                    {
                        // A result arrived for a document that is no longer listed, for example
                        // after Confirm removed it. The client is still released, or the signed
                        // copy is rejected and the files received with it are deleted.
                        if (receivedMessage == "SIGNCANCELLED")
                        {
                            // reset the selRow variable to blank
                            _selRow = string.Empty;
                            // update client status
                            UpdateClientStatus(clientIdentifier, friendlyName, Color.Black, CLIENT_STATUS_AVAILABLE);
                        }
                        else if (receivedMessage == "SIGNSUCCESS")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Signing success received from Client " + 
                                    clientIdentifier + ". " + "But unable update the PDF file entry as the document is not listed.");
                            }
                            
                            if (_signingClient != null)
                            {
                                // instantiate client info.
                                ClientInfo cInfo = new ClientInfo();
                                cInfo.ClientIdentifier = clientIdentifier;
                                cInfo.FriendlyName = friendlyName;
                                cInfo.PortNumber = Convert.ToInt32(portNumber);

                                _signingClient.SelectClient(cInfo);                                

                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before sending reject status to the Client " +
                                        cInfo + " for SIGNSUCCESS");
                                }
                                //send reject document reciept.
                                if (!_signingClient.SetDocReceiptStatus(_authID, DocReceiptStatus.REJECT))
                                {
                                    ShowMessage(_signingClient.ErrorCode, true);
                                }
                            }

                            // delete the received files; their folders hold the documents stored before
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: storagePath = " + receivedPDFPath);
                            }

                            // File.Delete does nothing for a missing file but throws when its
                            // folder is missing, so the folder is checked first.
                            if (Directory.Exists(System.IO.Path.GetDirectoryName(receivedPDFPath)))
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before deleting the received PDF file");
                                }
                                File.Delete(receivedPDFPath);
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Unable to find the storagePath directory.");
                                }
                            }

                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: temp path = " +
                                receivedParameterFilePath);
                            }
                            // Deletes the parameter file and the PDF with the same base name
                            // beside it: 'x.xml' also removes 'x.pdf' from that folder.
                            if (Directory.Exists(System.IO.Path.GetDirectoryName(receivedParameterFilePath)))
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Before deleting the received output files");
                                }
                                File.Delete(receivedParameterFilePath);
                                File.Delete(Path.ChangeExtension(receivedParameterFilePath, ".pdf"));
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: UpdateDocSignedList :: Unable to find the temp path directory.");
                                }
                            }
                        }
                    }
                }
            }
            
            catch (Exception updateDocException)
            {
                // Any exception, for example from a file move or a non-numeric port, is shown as a
                // message box, and remaining rows are not processed.
                ShowMessage(updateDocException.Message, true);
            }
        }

        /// <summary>
        /// Renames the received PDF file and its output files according to the file naming options.
        /// </summary>
        /// <returns>path of the renamed PDF file or null on failure</returns>
        private string UpdateReceivedPDFFile(string sentPDFFileName, string receivedPDFPath, string clientIdentifier,
            string updatedFileName, string friendlyName)
        {
            // Renames the returned files to updatedFileName in two places: the client's folder
            // under Documents, both .pdf and .xml, and the storage folder holding receivedPDFPath.
            // Without AppendDateAndTime the user either overwrites a clashing name or picks a new
            // one; with it a timestamp is appended. Returns the new PDF path, or null on failure.
            string renamedFilePath;
            try
            {
                // The overwrite question looks only at the storage folder; answering No opens
                // frmFileName to collect a replacement name.
                if (!_appendDateTime)
                {
                    // ask the user for another name if the file already exists and is not to be overwritten
                    if (CheckForFileExists(updatedFileName, Path.GetDirectoryName(receivedPDFPath))
                        && MessageBox.Show(MSG_FILEOVERWRITE, CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        // The name from frmFileName replaces updatedFileName for both folders.
                        frmFileName form = new frmFileName();
                        form._caption = CAPTION;
                        form.storagePath = Path.GetDirectoryName(receivedPDFPath);
                        form.ShowDialog(this);
                        updatedFileName = form.fileName;
                    }
                }
                else
                {
                    // The format writes a literal D, four-digit year, month and day, a literal T,
                    // then hours, minutes and seconds in 24-hour form, in the invariant culture;
                    // 'Form-abc' becomes 'Form-abc-D' plus date, 'T' and time.
                    string dateTime = DateTime.Now.ToString("DyyyyMMddTHHmmss", CultureInfo.InvariantCulture);
                    updatedFileName = updatedFileName + "-" + dateTime;
                }

                // rename the files in the output folder
                string outputPath = GetOutputFolderPath(receivedPDFPath, clientIdentifier, friendlyName);
                // GetOutputFolderPath gives the returned file's base path without extension in the
                // client's Documents folder; its .pdf and .xml are moved to the new base name in
                // that same folder.
                string folderPath = Path.GetDirectoryName(outputPath);
                string newPath = folderPath + "\\" + updatedFileName;
                // File.Move throws when the target exists, so an older file with the new name is
                // deleted first; the .xml is handled the same way.
                if (File.Exists(newPath + ".pdf"))
                {
                    File.Delete(newPath + ".pdf");
                }
                File.Move(outputPath + ".pdf", newPath + ".pdf");
                if (File.Exists(newPath + ".xml"))
                {
                    File.Delete(newPath + ".xml");
                }
                File.Move(outputPath + ".xml", newPath + ".xml");

                // rename the file in the storage folder
                folderPath = Path.GetDirectoryName(receivedPDFPath);
                newPath = folderPath + "\\" + updatedFileName;
                // In the storage folder, a target that cannot be deleted, for example one that is
                // open, discards the received file and returns null, which the caller shows as '
                // (Error)'.
                if (File.Exists(newPath + ".pdf"))
                {
                    try
                    {
                        File.Delete(newPath + ".pdf");
                    }
                    catch (Exception deleteException)
                    {
                        File.Delete(receivedPDFPath);
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("UpdateReceivedPDFFile :: EXCEPTION = " + deleteException.Message);
                        }
                        return null;
                    }
                }
                // The received PDF moves within its own folder; the returned path becomes
                // _updatedReceivedFileName in UpdateDocSignedList.
                File.Move(receivedPDFPath, newPath + ".pdf");
                renamedFilePath = newPath + ".pdf";
            }
            catch (Exception renameException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("UpdateReceivedPDFFile :: EXCEPTION = " + renameException.Message);
                }
                // Any other failure, such as a missing output file, also returns null; files
                // already moved stay where they were moved.
                renamedFilePath = null;
            }
            return renamedFilePath;
        }

        /// <summary>
        /// Checks whether a PDF file with the given name exists in the storage folder.
        /// </summary>
        private bool CheckForFileExists(string fileName, string storageFolderPath)
        {
            // Builds '<folder>\<name>.pdf', so fileName must come without an extension.
            string filePath = storageFolderPath + "\\" + fileName + ".pdf";
            if (File.Exists(filePath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the output path (without extension) of the received document for the given client.
        /// </summary>
        private string GetOutputFolderPath(string receivedPDFPath, string clientIdentifier, string friendlyName)
        {
            // Example: friendly name Desk, identifier PC01 and received file 'Form.pdf' give
            // '<common data>\<server folder>\Documents\Desk (PC01)\Form' with no extension;
            // without a friendly name the folder is just 'PC01'.
            string outputPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!string.IsNullOrEmpty(friendlyName))
            {
                outputPath = outputPath + @"\pDoc Pro SDK Server\Documents\" + friendlyName + " (" + clientIdentifier + ")\\" +
                    Path.GetFileNameWithoutExtension(receivedPDFPath);
            }
            else
            {
                outputPath = outputPath + @"\pDoc Pro SDK Server\Documents\" + clientIdentifier + "\\" +
                    Path.GetFileNameWithoutExtension(receivedPDFPath);
            }
            return outputPath;
        }

        /// <summary>
        /// Updates the text and colour of the given client in the clients list.
        /// </summary>
        private bool UpdateClientStatus(string selClient, string friendlyName, Color clr, string status)
        {
            // Rewrites every row whose identifier equals selClient, ignoring case, keeping the
            // default client's '*': status ' (Available)' turns a starred row into 'Desk (PC01)
            // (Available)*'. Returns true even when no row matched, false only on an exception.
            try
            {
                foreach (ListViewItem item in lstClients.Items)
                {
                    string clientName = GetClientName(item.Text);
                    if (clientName.ToUpper() == selClient.ToUpper())
                    {
                        if ((item.Text).Contains('*'))
                        {
                            if (!string.IsNullOrEmpty(friendlyName))
                            {
                                item.Text = friendlyName + " (" + clientName + ")" + status + "*";
                            }
                            else
                            {
                                item.Text = clientName + status + "*";
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(friendlyName))
                            {
                                item.Text = friendlyName + " (" + clientName + ")" + status;
                            }
                            else
                            {
                                item.Text = clientName + status;
                            }
                        }
                        item.ForeColor = clr;
                    }
                }
                return true;
            }
            catch (Exception statusException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: UpdateClientStatus :: EXCEPTION = " + statusException.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the employee database with the field values of the signed document.
        /// </summary>
        private bool UpdateXML(string clientIdentifier, string pdfPath, string selSigner, ref string openPwd)
        {
            // Copies the signed form's field values back into the employee's database row, or adds
            // a new row when no record matches, and saves SampleDatabase.xml. With an empty
            // selSigner the record is found through the document's SignerName field, and a blank
            // signer leaves the database alone. openPwd returns any open password the user typed,
            // for printing.
            try
            {
                // Cleared first, so the caller gets an empty password unless one was typed during
                // this call.
                openPwd = string.Empty;
                DataRow[] selRows = null;
                // An empty clientIdentifier skips all work and still returns true.
                if (!string.IsNullOrEmpty(clientIdentifier))
                {
                    byte[] pdfBytes = File.ReadAllBytes(pdfPath);
                    if (string.IsNullOrEmpty(selSigner))
                    {
                        // check whether the document needs an open password
                        try
                        {
                            // This throwaway parse only probes whether an open password is needed;
                            // only the message 'Bad user password' opens the prompt, and any other
                            // error is ignored here.
                            new PDFDocument(pdfBytes);
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Bad user password")
                            {
                                // Loops until a password opens the file, the user cancels, which
                                // returns false, or a different error ends the loop with openPwd
                                // holding the last entry.
                                while (true)
                                {
                                    SecureForm form = new SecureForm();
                                    form.MessageCaption = CAPTION;
                                    DialogResult dlgResult = form.ShowDialog();
                                    Thread.Sleep(1000);
                                    if (dlgResult == DialogResult.OK)
                                    {
                                        openPwd = form.SecurePwd;
                                        try
                                        {
                                            new PDFDocument(pdfBytes, openPwd);
                                            break;
                                        }
                                        catch (Exception ex1)
                                        {
                                            if (ex1.Message == "Bad user password")
                                            {
                                                ShowMessage(ERROR_MSG_AT_OPENPASSWORD, true);
                                            }
                                            else
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if (log.IsDebugEnabled)
                                        {
                                            log.Debug("ORIGINATOR2 :: UpdateXML :: User has cancelled the open password dialog. Hence printing is cancelled.");
                                        }
                                        // Cancelling returns false, so UpdateDocSignedList shows
                                        // MSG_UPDATEXML_FAILED and then still goes on to print.
                                        return false;
                                    }
                                }
                            }
                        }

                        // GetSignerInformation opens the document with openPwd, which is empty
                        // when no password was needed.
                        string signer = GetSignerInformation(pdfPath, openPwd);
                        if (string.IsNullOrEmpty(signer))
                        {
                            // A document without a signer counts as success and leaves the
                            // database unchanged.
                            return true;
                        }
                        // EscapeFilterValue makes '*', '%' and brackets literal and doubles
                        // quotes, so the LIKE filter compares the whole RecordID as plain text;
                        // a'b becomes a''b inside the quotes.
                        selRows = _DS.Tables[0].Select("RecordID Like '" + EscapeFilterValue(signer) + "'");
                    }
                    else
                    {
                        // With the RecordID stored in the history row, the document is not opened
                        // until a matching row is found.
                        selRows = _DS.Tables[0].Select("RecordID Like '" + EscapeFilterValue(selSigner) + "'");
                    }

                    // Only the first matching row is updated; with no match the else branch
                    // creates a record from the document.
                    if (selRows != null && selRows.Count() > 0)
                    {
                        DataRow row = selRows[0];
                        if (row != null)
                        {
                            PDFDocument document = null;
                            // A password already collected is reused; otherwise the probe and
                            // prompt run here, because a given selSigner skipped the first probe.
                            if (string.IsNullOrEmpty(openPwd))
                            {
                                try
                                {
                                    document = new PDFDocument(pdfBytes);
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message == "Bad user password")
                                    {
                                        while (true)
                                        {
                                            SecureForm form = new SecureForm();
                                            form.MessageCaption = CAPTION;
                                            DialogResult dlgResult = form.ShowDialog();
                                            Thread.Sleep(1000);
                                            if (dlgResult == DialogResult.OK)
                                            {
                                                openPwd = form.SecurePwd;
                                                try
                                                {
                                                    document = new PDFDocument(pdfBytes, openPwd);
                                                    break;
                                                }
                                                catch (Exception ex1)
                                                {
                                                    if (ex1.Message == "Bad user password")
                                                    {
                                                        ShowMessage(ERROR_MSG_AT_OPENPASSWORD, true);
                                                    }
                                                    else
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                if (log.IsDebugEnabled)
                                                {
                                                    log.Debug("ORIGINATOR2 :: UpdateXML :: User has cancelled the open password dialog. Hence printing is cancelled.");
                                                }
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                document = new PDFDocument(pdfBytes, openPwd);
                            }

                            // read the field values from the document into the record
                            for (int column = 1; column < row.ItemArray.Length; column++)
                            {
                                // Column captions are PDF field names; column 0, RecordID, is
                                // skipped. Empty cells are skipped too, so a field with no stored
                                // value is never read back.
                                string fieldName = row.Table.Columns[column].Caption;
                                string fieldValue = string.Empty;
                                string fieldType = string.Empty;
                                string fieldFlag = string.Empty;
                                string rowValue = row.ItemArray[column].ToString();
                                if (string.IsNullOrEmpty(rowValue))
                                {
                                    continue;
                                }
                                // Cells hold 'value~type~flag'; the type picks the field class and
                                // the flag is written back unchanged. The cell needs both '~'
                                // separators for parts[1] and parts[2] to exist.
                                string[] parts = rowValue.Split('~');
                                if (parts.Length > 0)
                                {
                                    fieldValue = parts[0];
                                    fieldType = parts[1];
                                    fieldFlag = parts[2];
                                }

                                switch (fieldType)
                                {
                                    // Each case reads the named field's current value and stores
                                    // it with the old type and flag: a text box now holding 'xyz'
                                    // gives 'xyz~TextBox~True'.
                                    case "TextBox":
                                        PDFTextBoxField textBox = new PDFTextBoxField(document);
                                        textBox.Metadata.FieldName = fieldName;
                                        fieldValue = textBox.GetValue();
                                        row[column] = fieldValue + "~" + fieldType + "~" + fieldFlag;
                                        break;

                                    case "RadioButton":
                                        PDFRadioButtonField radioButton = new PDFRadioButtonField(document);
                                        radioButton.Metadata.FieldName = fieldName;
                                        fieldValue = radioButton.GetValue();
                                        row[column] = fieldValue + "~" + fieldType + "~" + fieldFlag;
                                        break;

                                    case "CheckBox":
                                        PDFCheckBoxField checkBox = new PDFCheckBoxField(document);
                                        checkBox.Metadata.FieldName = fieldName;
                                        fieldValue = checkBox.GetValue();
                                        row[column] = fieldValue + "~" + fieldType + "~" + fieldFlag;
                                        break;

                                    case "ListBox":
                                        PDFListBoxField listBox = new PDFListBoxField(document);
                                        listBox.Metadata.FieldName = fieldName;
                                        fieldValue = string.Empty;
                                        // List boxes store positions of selected items, not their
                                        // text: with items A, B, C and A and C selected the value
                                        // is '0;2'. With nothing selected the old cell is kept.
                                        string[] selectedItems = listBox.GetSelectedItems();
                                        if (selectedItems.Length > 0)
                                        {
                                            // store the indexes of the selected items separated by ;
                                            int index = 0;
                                            foreach (KeyValuePair<string, string> listItem in listBox.GetItems())
                                            {
                                                if (selectedItems.Contains(listItem.Value))
                                                {
                                                    if (string.IsNullOrEmpty(fieldValue))
                                                    {
                                                        fieldValue = index.ToString();
                                                    }
                                                    else
                                                    {
                                                        fieldValue = fieldValue + ";" + index.ToString();
                                                    }
                                                }
                                                index++;
                                            }
                                            row[column] = fieldValue + "~" + fieldType + "~" + fieldFlag;
                                        }
                                        break;

                                    case "ComboBox":
                                        PDFComboBoxField comboBox = new PDFComboBoxField(document);
                                        comboBox.Metadata.FieldName = fieldName;
                                        // Combo boxes store the selected item's text, which
                                        // UpdateRecordInfo later passes back to SelectItem.
                                        fieldValue = comboBox.GetSelectedItem();
                                        row[column] = fieldValue + "~" + fieldType + "~" + fieldFlag;
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                        // The whole DataSet is written back to the same file GetRecordslist read.
                        _DS.WriteXml(_sampleDBPath);
                    }
                    else
                    {
                        // add the new employee to the database
                        DataRow newRow = InsertNewRow(pdfPath, openPwd);
                        if (newRow != null)
                        {
                            _DS.Tables[0].Rows.Add(newRow);
                        }
                        _DS.WriteXml(_sampleDBPath);
                        // Reloading rebuilds the combo box so the new RecordID appears;
                        // GetRecordslist resets the selection to the first record.
                        GetRecordslist();
                    }
                }
                return true;
            }
            catch (Exception updateException)
            {
                // Errors from reading the file, the field classes or WriteXml return false after
                // this message, and UpdateDocSignedList then adds MSG_UPDATEXML_FAILED.
                ShowMessage("Unable to update the database. Error is " + updateException.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Loads the employee database and fills the employee list.
        /// </summary>
        private void GetRecordslist()
        {
            // Each call replaces _DS with a fresh DataSet read from SampleDatabase.xml and
            // rebuilds the combo: one item per RecordID, the first one selected, and 'New
            // Employee' appended last.
            _DS = new DataSet();
            _sampleDBPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
                @"\pDoc Pro SDK Server\SampleDatabase.xml";
            if (File.Exists(_sampleDBPath))
            {
                try
                {
                    try
                    {
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // DTDs are ignored and no resolver is set, so the reader fetches no
                        // external entities while loading.
                        readerSettings.DtdProcessing = DtdProcessing.Ignore;
                        readerSettings.XmlResolver = null;
                        using (XmlReader reader = XmlReader.Create(_sampleDBPath, readerSettings))
                        {
                            _DS.ReadXml(reader, XmlReadMode.Auto);
                        }
                    }
                    catch (Exception)
                    {
                        ShowMessage(MSG_DATABASE_ERROR, true);
                        // A parse error shows a message and closes the form, but this method
                        // continues and fills the combo from whatever was read.
                        Close();
                    }
                    cmbDBRecords.Items.Clear();
                    foreach (DataRow row in _DS.Tables[0].Rows)
                    {
                        string recordID = row["RecordID"].ToString();
                        cmbDBRecords.Items.Add(recordID);
                    }
                    // Selecting index 0 before adding 'New Employee' makes the first employee the
                    // default, and 'New Employee' is always the last item.
                    cmbDBRecords.SelectedIndex = 0;
                    cmbDBRecords.Items.Add("New Employee");
                }
                catch (Exception dbException)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR :: DATABASE EXCEPTION = " + dbException.Message);
                    }
                }
            }
            else
            {
                // A missing database file closes the form; Load calls this method last, after the
                // clients were listed.
                ShowMessage(MSG_DATABASE_DOESNOTEXISTS, true);
                Close();
            }
        }

        /// <summary>
        /// Creates a new database row from the field values of the given document.
        /// </summary>
        private DataRow InsertNewRow(string pdfPath, string openPwd)
        {
            // Builds, without adding, a table row from the fields of a returned New Employee form.
            // Only PDF fields whose names are table columns are copied, each as 'value~type~flag'.
            // The flag, True for text, combo and list boxes and False for radio buttons and check
            // boxes, becomes the read-only setting when UpdateRecordInfo later fills a form from
            // this row.
            byte[] pdfBytes = File.ReadAllBytes(pdfPath);
            PDFDocument document;
            if (!string.IsNullOrEmpty(openPwd))
            {
                document = new PDFDocument(pdfBytes, openPwd);
            }
            else
            {
                // An empty password string is passed when none was collected.
                document = new PDFDocument(pdfBytes, "");
            }

            List<string> textBoxFields = document.GetFieldList(FieldTypes.TextBox);
            List<string> radioButtonFields = document.GetFieldList(FieldTypes.RadioButton);
            List<string> checkBoxFields = document.GetFieldList(FieldTypes.CheckBox);
            List<string> comboBoxFields = document.GetFieldList(FieldTypes.ComboBox);
            List<string> listBoxFields = document.GetFieldList(FieldTypes.ListBox);

            DataTable table = _DS.Tables[0];
            // NewRow gives a row shaped by the table's columns but does not add it; UpdateXML adds
            // it to the table.
            DataRow newRow = table.NewRow();
            string fieldValue = string.Empty;

            foreach (string fieldName in textBoxFields)
            {
                // PDF fields without a same-named column are ignored, so the table's columns
                // decide what a new employee record holds.
                if (table.Columns.Contains(fieldName))
                {
                    PDFTextBoxField textBox = new PDFTextBoxField(document);
                    textBox.Metadata.FieldName = fieldName;
                    fieldValue = textBox.GetValue();
                    // the first field also gives the record identifier
                    if (fieldName == table.Columns[1].ToString())
                    {
                        // Example: column 1 named after a text box holding 'abc' sets RecordID to
                        // 'abc' and that column to 'abc~TextBox~True'.
                        newRow[table.Columns[0].ToString()] = fieldValue.ToString();
                    }
                    newRow[fieldName] = fieldValue + "~TextBox~True";
                }
            }

            foreach (string fieldName in radioButtonFields)
            {
                if (table.Columns.Contains(fieldName))
                {
                    PDFRadioButtonField radioButton = new PDFRadioButtonField(document);
                    radioButton.Metadata.FieldName = fieldName;
                    fieldValue = radioButton.GetValue();
                    newRow[fieldName] = fieldValue + "~RadioButton~False";
                }
            }

            foreach (string fieldName in checkBoxFields)
            {
                if (table.Columns.Contains(fieldName))
                {
                    PDFCheckBoxField checkBox = new PDFCheckBoxField(document);
                    checkBox.Metadata.FieldName = fieldName;
                    fieldValue = checkBox.GetValue();
                    newRow[fieldName] = fieldValue + "~CheckBox~False";
                }
            }

            foreach (string fieldName in comboBoxFields)
            {
                if (table.Columns.Contains(fieldName))
                {
                    PDFComboBoxField comboBox = new PDFComboBoxField(document);
                    comboBox.Metadata.FieldName = fieldName;
                    fieldValue = comboBox.GetSelectedItem();
                    newRow[fieldName] = fieldValue + "~ComboBox~True";
                }
            }

            foreach (string fieldName in listBoxFields)
            {
                if (table.Columns.Contains(fieldName))
                {
                    PDFListBoxField listBox = new PDFListBoxField(document);
                    listBox.Metadata.FieldName = fieldName;
                    fieldValue = string.Empty;
                    string[] selectedItems = listBox.GetSelectedItems();
                    if (selectedItems.Length > 0)
                    {
                        // store the indexes of the selected items separated by ;
                        int index = 0;
                        foreach (KeyValuePair<string, string> listItem in listBox.GetItems())
                        {
                            if (selectedItems.Contains(listItem.Value))
                            {
                                if (string.IsNullOrEmpty(fieldValue))
                                {
                                    fieldValue = index.ToString();
                                }
                                else
                                {
                                    fieldValue = fieldValue + ";" + index.ToString();
                                }
                            }
                            index++;
                        }
                        // Same index encoding as UpdateXML; a list box with no selection leaves
                        // its cell empty.
                        newRow[fieldName] = fieldValue + "~ListBox~True";
                    }
                }
            }
            return newRow;
        }

        /// <summary>
        /// Reads the signer name field of the given document.
        /// </summary>
        private string GetSignerInformation(string pdfPath, string openPwd)
        {
            // Reads the text box named exactly 'SignerName'; a form without it yields an empty
            // string, which UpdateXML treats as nothing to update. The value is matched against
            // RecordID, so it must equal an employee's record key.
            byte[] pdfBytes = File.ReadAllBytes(pdfPath);
            PDFDocument document = new PDFDocument(pdfBytes, openPwd);
            List<string> textBoxFields = document.GetFieldList(FieldTypes.TextBox);
            List<string> signerFields = textBoxFields.Where(fieldName => fieldName == "SignerName").ToList();
            if (signerFields.Count > 0)
            {
                PDFTextBoxField textBox = new PDFTextBoxField(document);
                textBox.Metadata.FieldName = signerFields[0].ToString();
                return textBox.GetValue().ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Extracts the client identifier from the text displayed in the clients list.
        /// </summary>
        private string GetClientName(string clientName)
        {
            // Recovers the identifier from row text. Three or more '(' parts take the
            // second-to-last: 'Desk (PC01) (Busy)*' gives 'PC01'. Two parts read as 'identifier
            // (status)' when the first part contains a dot, so 'pc.lan (Available)' gives
            // 'pc.lan', else as 'friendly (identifier)', so 'Desk (PC01)' gives 'PC01'. Text from
            // ')' on is cut; the result is trimmed.
            string clientIdentifier = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(clientName))
                {
                    if (clientName.Contains("("))
                    {
                        string[] parts = clientName.Split('(');
                        if (parts.Count() >= 3)
                        {
                            clientName = parts[parts.Length - 2];
                        }
                        else if (parts.Count() == 2)
                        {
                            if (parts[0].Contains('.'))
                            {
                                clientName = parts[parts.Length - 2];
                            }
                            else
                            {
                                clientName = parts[parts.Length - 1];
                            }
                        }

                        if (clientName.Contains(")"))
                        {
                            clientIdentifier = clientName.Substring(0, clientName.IndexOf(")")).Trim();
                        }
                        else
                        {
                            clientIdentifier = clientName;
                        }
                    }
                    else
                    {
                        clientIdentifier = clientName;
                    }
                }
            }
            catch (Exception nameException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: GetClientName :: EXCEPTION = " + nameException.Message);
                }
            }
            return clientIdentifier.Trim();
        }

        /// <summary>
        /// Checks whether the selected client has a document in enrollment progress.
        /// </summary>
        private bool CheckClientBusyStatus()
        {
            // Local check only: the selected row must be grey and some history row for the same
            // identifier, compared case-insensitively, must have a back colour with alpha, green
            // and blue all 255, which none of the three finished colours has.
            bool clientBusy = false;
            if (lstClients.SelectedItems[0].ForeColor == Color.Gray)
            {
                foreach (ListViewItem item in lvwDocuments.Items)
                {
                    if (item.BackColor.A == 255 && item.BackColor.B == 255 && item.BackColor.G == 255
                        && GetClientName(item.SubItems[1].Text).ToLower() == GetClientName(lstClients.SelectedItems[0].Text).ToLower())
                    {
                        clientBusy = true;
                        break;
                    }
                }
            }
            return clientBusy;
        }

        /// <summary>
        /// Displays the message belonging to the given error code.
        /// </summary>
        private void DisplayErrorMessage(string ErrorCode)
        {
            // Maps SDK error codes to message texts, all shown with the error icon.
            // ERRSTARTCONNECTION and CLIENTNOTAVAILABLE share one text, and an unknown code is
            // shown as the raw code.
            switch (ErrorCode)
            {
                case "ERRDATACONSTRUCTION":
                    ShowMessage(MSG_DATA_CONSTRUCT_ERROR, true);
                    break;
                case "ERRSTARTCONNECTION":
                    ShowMessage(MSG_CLIENT_NOT_AVAILABLE, true);
                    break;
                case "ERRMSGNULL":
                    ShowMessage(MSG_ERR_MSG_NULL, true);
                    break;
                case "ERRAUTHFAILED":
                    ShowMessage(MSG_ERR_AUTH_FAIL, true);
                    break;
                case "ANOTHERTRANSRUNNING":
                    ShowMessage(MSG_ANOTHER_TRANS_RUNNING, true);
                    break;
                case "PUSHPDFFAIL":
                    ShowMessage(MSG_PUSH_PDF_FAIL, true);
                    break;
                case "SIGNSESSIONNOTRUNNING":
                    ShowMessage(MSG_TER_ENROLLMENT_SESSION_NOT_RUNNING, true);
                    break;
                case "TERMINATESIGNINGSESSIONFAIL":
                    ShowMessage(MSG_TER_ENROLLMENT_SESSION_FAIL, true);
                    break;
                case "CLIENTBUSY":
                    ShowMessage(MSG_CLIENT_BUSY, true);
                    break;
                case "CLIENTNOTAVAILABLE":
                    ShowMessage(MSG_CLIENT_NOT_AVAILABLE, true);
                    break;
                case "CLIENTNOTSUPPORTED":
                    ShowMessage(MSG_CLIENT_NOT_SUPPORTED, true);
                    break;
                default:
                    ShowMessage(ErrorCode, true);
                    break;
            }
        }

        /// <summary>
        /// Gets the folder where the documents to be sent are stored locally.
        /// </summary>
        private string GetApplicationPath()
        {
            // Enroll writes the per-push copies of the form and parameter file here and creates
            // the folder if missing; this Input folder is separate from the Monitor path held in
            // _inputFolderPath.
            string applicationPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            applicationPath += @"\pDoc Pro SDK Server\Input";
            return applicationPath;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted LIKE filter expression.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // Escapes for a DataTable filter: '*', '%', '[' and ']' are wrapped in brackets and a
            // single quote is doubled, so 'a*b' becomes 'a[*]b' and a'b becomes a''b. Null or
            // empty is returned as is.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    escaped.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    escaped.Append("''");
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Fills in the PDF document with the information of the selected employee.
        /// </summary>
        private bool UpdateRecordInfo(string pdfFilePath)
        {
            // Fills the Input copy of the form with the selected employee's stored values and
            // rewrites that file. Returns false on any exception, after showing it, or when the
            // password prompt is cancelled.
            try
            {
                // _selRow is set before the lookup, so even a failure further on leaves it holding
                // the selected RecordID.
                _selRow = cmbDBRecords.SelectedItem.ToString();
                if (!string.IsNullOrEmpty(_selRow))
                {
                    DataRow[] selRows = _DS.Tables[0].Select("RecordID Like '" + EscapeFilterValue(_selRow) + "'");
                    if (selRows != null)
                    {
                        DataRow row = selRows[0];
                        if (row != null)
                        {
                            byte[] pdfBytes = File.ReadAllBytes(pdfFilePath);
                            PDFDocument document = null;
                            try
                            {
                                // Same probe-and-prompt loop as in UpdateXML; the password typed
                                // here is local and not kept after the fields are filled.
                                document = new PDFDocument(pdfBytes);
                            }
                            catch (Exception ex)
                            {
                                if (ex.Message == "Bad user password")
                                {
                                    while (true)
                                    {
                                        SecureForm form = new SecureForm();
                                        form.MessageCaption = CAPTION;
                                        DialogResult dlgResult = form.ShowDialog();
                                        Thread.Sleep(1000);
                                        if (dlgResult == DialogResult.OK)
                                        {
                                            string openPwd = form.SecurePwd;
                                            try
                                            {
                                                document = new PDFDocument(pdfBytes, openPwd);
                                                break;
                                            }
                                            catch (Exception ex1)
                                            {
                                                if (ex1.Message == "Bad user password")
                                                {
                                                    ShowMessage(ERROR_MSG_AT_OPENPASSWORD, true);
                                                }
                                                else
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            if (log.IsDebugEnabled)
                                            {
                                                log.Debug("ORIGINATOR2 :: UpdateRecordInfo :: User has cancelled the open password dialog. Hence printing is cancelled.");
                                            }
                                            return false;
                                        }
                                    }
                                }
                            }

                            // fill in each field stored for the employee
                            for (int column = 1; column < row.ItemArray.Length; column++)
                            {
                                // Walks the columns after RecordID; empty cells are skipped, so
                                // their fields stay as the form has them.
                                string fieldName = row.Table.Columns[column].Caption;
                                string fieldValue = string.Empty;
                                string fieldType = string.Empty;
                                bool readOnly = false;
                                string rowValue = row.ItemArray[column].ToString();
                                if (string.IsNullOrEmpty(rowValue))
                                {
                                    continue;
                                }
                                string[] parts = rowValue.Split('~');
                                if (parts.Length > 0)
                                {
                                    fieldValue = parts[0];
                                    fieldType = parts[1];
                                    // Only a flag of exactly 'True' makes the filled field
                                    // read-only in the sent form; any other flag leaves it
                                    // editable.
                                    readOnly = !string.IsNullOrEmpty(parts[2]) && parts[2] == "True";
                                }

                                if (fieldType == "TextBox")
                                {
                                    PDFTextBoxField textBox = new PDFTextBoxField(document);
                                    textBox.Metadata.FieldName = fieldName;
                                    textBox.Metadata.ReadOnly = readOnly;
                                    textBox.Fill(fieldValue);
                                }
                                else if (fieldType == "RadioButton")
                                {
                                    PDFRadioButtonField radioButton = new PDFRadioButtonField(document);
                                    radioButton.Metadata.FieldName = fieldName;
                                    radioButton.Metadata.ReadOnly = readOnly;
                                    radioButton.SetState(fieldValue);
                                }
                                else if (fieldType == "CheckBox")
                                {
                                    PDFCheckBoxField checkBox = new PDFCheckBoxField(document);
                                    checkBox.Metadata.FieldName = fieldName;
                                    checkBox.Metadata.ReadOnly = readOnly;
                                    checkBox.SetState(fieldValue);
                                }
                                else if (fieldType == "ListBox")
                                {
                                    PDFListBoxField listBox = new PDFListBoxField(document);
                                    listBox.Metadata.FieldName = fieldName;
                                    listBox.Metadata.ReadOnly = readOnly;
                                    // the stored value holds the indexes of the selected items separated by ;
                                    string[] indexes = fieldValue.Split(';');
                                    // The stored '0;2' is turned back into the items at positions
                                    // 0 and 2 of GetItems, keyed by item key; an index without a
                                    // matching position selects nothing.
                                    Dictionary<string, string> selectedItems = new Dictionary<string, string>();
                                    Dictionary<string, string> items = listBox.GetItems();
                                    for (int i = 0; i < indexes.Length; i++)
                                    {
                                        int index = 0;
                                        foreach (KeyValuePair<string, string> listItem in items)
                                        {
                                            if (indexes[i] == index.ToString())
                                            {
                                                selectedItems.Add(listItem.Key, listItem.Value);
                                            }
                                            index++;
                                        }
                                    }
                                    listBox.SelectItems(selectedItems);
                                }
                                else if (fieldType == "ComboBox")
                                {
                                    PDFComboBoxField comboBox = new PDFComboBoxField(document);
                                    comboBox.Metadata.FieldName = fieldName;
                                    comboBox.Metadata.ReadOnly = readOnly;
                                    // A combo box is selected by its stored text, passed as both
                                    // arguments.
                                    comboBox.SelectItem(fieldValue, fieldValue);
                                }
                            }
                            // GetBytes returns the filled form, which replaces the Input copy that
                            // PushPDF then sends.
                            pdfBytes = document.GetBytes();
                            File.WriteAllBytes(pdfFilePath, pdfBytes);
                        }
                    }
                }
                return true;
            }
            catch (Exception recordException)
            {
                // Shown with MessageBox.Show directly, without CAPTION; Enroll then adds
                // MSG_UPDATEREC_FAILED.
                MessageBox.Show("UpdateRecordInfo :: EXCEPTION + " + recordException.Message);
                return false;
            }
        }

        /// <summary>
        /// update the list of documents with documents and signer information.
        /// </summary>
        /// <param name="sendingPDFFilePath"></param>
        /// <param name="friendlyName"></param>
        /// <param name="sentTime"></param>
        /// <param name="selSigner"></param>
        private void UpdateSignedDocumentsList(string sendingPDFFilePath, string friendlyName, string sentTime, string selSigner, 
            string updatedFileName, string clientAction)
        {
            // Adds the push as the first history row, so rows run newest first and loops that stop
            // at the first match take the latest push. Columns: 0 document name, 1 'FriendlyName
            // (Identifier)' or identifier, 2 sending time, 3 usage, 4 RecordID or empty, 5 the
            // name the returned file will get; 4 and 5 are the 5-pixel columns.
            try
            {
                // Only the default form's base name is kept, so every push of the same form shows
                // the same name in column 0 until a result renames it.
                string docName = System.IO.Path.GetFileNameWithoutExtension(@sendingPDFFilePath);
                // Reads the selected client row, so Enroll calls this before clearing the
                // selection.
                string selClient = GetClientName(lstClients.SelectedItems[0].Text);
                ListViewItem listItem;
                if (!string.IsNullOrEmpty(friendlyName))
                {
                    listItem = new ListViewItem(new string[] { 
                    docName, friendlyName + " (" + selClient + ")", sentTime, 
                    clientAction, selSigner, updatedFileName });
                }
                else
                {
                    listItem = new ListViewItem(new string[] { 
                    docName, selClient, sentTime, clientAction, selSigner, updatedFileName });
                }

                ListViewItem lvwItem = lvwDocuments.Items.Insert(0, listItem);
                // New rows start unchecked with the list's default back colour, which every colour
                // test treats as in progress.
                lvwItem.Checked = false;
                if (lvwDocuments.Items.Count == 0)
                {
                    chkboxSelectAll.Enabled = false;
                    btnConfirm.Enabled = false;
                }
                else
                {
                    chkboxSelectAll.Enabled = true;
                }
            }
            catch (Exception updateException)
            {
                ShowMessage(updateException.Message, true);
            }
        }

        /// <summary>
        /// Appends one Activity entry, with its type, document name, client, row time and the
        /// current time, to a daily 'ActivityLog.&lt;date&gt;.xml' in the common data folder.
        /// Values come from an item's columns 0 to 2, or from data when no item is given. The first
        /// call of a day writes the file with root and first entry; later calls load it and append.
        /// </summary>
        private void WriteActivityLogFile(ListViewItem item, string type, string[] data)
        {
            string docName = string.Empty;
            string clientDesc = string.Empty;
            string time = string.Empty;
            
            if (item != null)
            {
                ListViewItem.ListViewSubItemCollection lsvSubItems = item.SubItems;
                // Column 2 holds the sending time, or the received time once a result arrived.
                docName = lsvSubItems[0].Text;
                clientDesc = lsvSubItems[1].Text;
                time = lsvSubItems[2].Text;
            }
            else if (data != null)
            {
                // Without an item, data supplies document name, client text and time in that
                // order.
                if (data[0] != null)
                {
                    docName = data[0];
                }

                if (clientDesc != null)
                {
                    clientDesc = data[1];
                }

                if (time != null)
                {
                    time = data[2];
                }
            }

            string filename = "ActivityLog." + System.DateTime.Now.ToString("yyyy-MM-dd") + ".xml";
            string logPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
                    @"\pDoc Pro SDK Server\" + filename;
            // Every element lives in this namespace: GetElementsByTagName finds the root by it and
            // appended elements are created in it, so later entries match the first one.
            string xmlns = "http://www.talvatix.com/pDocProServer";

            try
            {
                XmlDocument logDoc = new XmlDocument();
                // No resolver is set, so loading the log fetches no external resources.
                logDoc.XmlResolver = null;

                if (!File.Exists(logPath))
                {
                    StringBuilder xmlData = new StringBuilder();
                    // A new file gets its first entry through XmlWriter into a string, then is
                    // loaded and saved; disposing the writer closes the open Activity and root
                    // elements.
                    using (XmlWriter xmlWriter = XmlWriter.Create(xmlData))
                    {
                        xmlWriter.WriteStartDocument();

                        xmlWriter.WriteStartElement("OriginatorActivity", xmlns);
                        xmlWriter.WriteStartElement("Activity");
                        xmlWriter.WriteAttributeString("Type", type);
                        xmlWriter.WriteStartElement("DocumentName");
                        xmlWriter.WriteString(docName);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteStartElement("ClientName");
                        xmlWriter.WriteString(clientDesc);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteStartElement("TimeStamp");
                        xmlWriter.WriteString(time);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteStartElement("ActivityTimeStamp");
                        xmlWriter.WriteString(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        xmlWriter.WriteEndElement();
                    }

                    logDoc.LoadXml(xmlData.ToString());
                    logDoc.Save(logPath);
                }
                else
                {
                    logDoc.Load(logPath);
                    XmlNodeList xmlNodes = logDoc.GetElementsByTagName("OriginatorActivity", xmlns);
                    // With no OriginatorActivity root in that namespace nothing is appended and
                    // the file is not saved.
                    XmlNode rootNode = xmlNodes[0];
                    if (rootNode != null)
                    {
                        XmlElement newActivityElem = logDoc.CreateElement("Activity", xmlns);

                        XmlAttribute attrib = logDoc.CreateAttribute("Type");
                        // The Type attribute carries no namespace, like the one written in the
                        // first entry.
                        attrib.InnerXml = type;
                        newActivityElem.Attributes.Append(attrib);

                        XmlElement newDocNameElem = logDoc.CreateElement("DocumentName", xmlns);
                        newDocNameElem.InnerText = docName;
                        XmlElement newClientNameElem = logDoc.CreateElement("ClientName", xmlns);
                        newClientNameElem.InnerText = clientDesc;
                        XmlElement newTimeElem = logDoc.CreateElement("TimeStamp", xmlns);
                        newTimeElem.InnerText = time;
                        XmlElement newActivityTimeElem = logDoc.CreateElement("ActivityTimeStamp", xmlns);
                        newActivityTimeElem.InnerText = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                        newActivityElem.AppendChild(newDocNameElem);
                        newActivityElem.AppendChild(newClientNameElem);
                        newActivityElem.AppendChild(newTimeElem);
                        newActivityElem.AppendChild(newActivityTimeElem);

                        rootNode.AppendChild(newActivityElem);

                        logDoc.Save(logPath);
                    }
                }
            }
            catch (XmlException ex)
            {
                // Only XmlException is caught here; file access errors propagate to the caller.
                ShowMessage(ex.Message, true);
            }
        }

        /// This function is called for every ping time triggered to check whether there is a status change in the client.
        private void CheckClientStatus()
        {            
            // First adds rows for listed clients that have none yet, then refreshes status for
            // every non-null entry whose client has no unfinished history row. FindItemWithText
            // matches the start of a row's text, so 'Desk (PC01)' finds 'Desk (PC01) (Busy)*'.
            ListViewItem client = new ListViewItem();
            try
            {
                // Nothing runs before LoadClientsList has created the SigningClient.
                if (_signingClient != null)
                {
                    // get list of clients.
                    _clientInfo = _signingClient.GetListOfClients(_authID, false);
                    // _clientInfo is replaced by the fresh list, so later Enroll and Terminate
                    // clicks match against the latest server data.
                    if (_clientInfo != null && _clientInfo.Length > 0)
                    {
                        for (int count = 0; count < _clientInfo.Length; count++)
                        {
                            if (_clientInfo[count] != null)
                            {
                                if (lstClients.Items.Count > 0)
                                {
                                    // Check whether the client is present in the list. If not add the client to the list.
                                    if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                    {
                                        client = lstClients.FindItemWithText(_clientInfo[count].FriendlyName + " (" + _clientInfo[count].ClientIdentifier + ")",
                                            true, 0);
                                    }
                                    else
                                    {
                                        client = lstClients.FindItemWithText(_clientInfo[count].ClientIdentifier,
                                           true, 0);
                                    }
                                    if (client == null)
                                    {
                                        // New rows get no status text or colour here; the status
                                        // loop fills them in.
                                        if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                        {
                                            lstClients.Items.Add(_clientInfo[count].FriendlyName + " (" + _clientInfo[count].ClientIdentifier + ")");
                                        }
                                        else
                                        {
                                            lstClients.Items.Add(_clientInfo[count].ClientIdentifier);
                                        }
                                    }
                                }
                                else
                                {
                                    // When the list was empty every entry is appended without a
                                    // lookup, and the buttons Load disabled are enabled.
                                    if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                    {
                                        lstClients.Items.Add(_clientInfo[count].FriendlyName + " (" + _clientInfo[count].ClientIdentifier + ")");
                                    }
                                    else
                                    {
                                        lstClients.Items.Add(_clientInfo[count].ClientIdentifier);
                                    }

                                    // in case the Originator had no clients, all the buttons would be disabled.
                                    // so enable the buttons once the client is added.
                                    btnEnroll.Enabled = true;
                                    btnTerminateEnrollment.Enabled = true;

                                } 
                            }
                        }
                        // i counts non-null entries and serves as the row index, so row i is taken
                        // to be the client of the i-th non-null entry; rows appended earlier
                        // extend the list in that same order.
                        bool clientPresent = false;
                        // Refresh the status of the clients after getting the status of clients.
                        int i = 0;
                        for (int count = 0; count < _clientInfo.Length; count++)
                        {
                            if (_clientInfo[count] != null)
                            {
                                clientPresent = false;
                                foreach (ListViewItem item in lvwDocuments.Items)
                                {
                                    // Get all the items in the document history except those whose sign status is Cancel or Error
                                    // or Access Expired or Location Information not available or Signing Timeout or Communications Error or Signing Terminated
                                    if (item.BackColor.A == 255)
                                    {
                                        if (item.BackColor.B == 255)
                                        {
                                            // Only unfinished rows, those with alpha, blue and
                                            // green all 255, count, and only when column 1 equals
                                            // the client's 'FriendlyName (identifier)' text; a
                                            // client found here keeps its row text and colour
                                            // unchanged.
                                            if (item.BackColor.G == 255 && item.SubItems[1].Text.ToLower() == (_clientInfo[count].FriendlyName + " ("
                                                             + _clientInfo[count].ClientIdentifier.ToLower() + ")"))
                                            {
                                                clientPresent = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // A client without an unfinished row is selected and asked for its
                                // status; SelectClient comes first because GetClientStatus asks
                                // whichever client is selected.
                                if (!clientPresent)
                                {
                                    
                                    // specify which client to use for transaction
                                    _signingClient.SelectClient(_clientInfo[count]);
                                    if (log.IsDebugEnabled)
                                    {
                                        log.Debug("CheckClientStatus :: Before checking Client status for client " + 
                                            _clientInfo[count].ClientIdentifier.ToLower() + " at PING Time = " + 
                                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                                    }
                                    // Repaints before the blocking status request so earlier row
                                    // changes are visible.
                                    this.Refresh();

                                    // Get the selected client information.
                                    Evrinex.pDocProServerSDK.ClientStatus getstatus = _signingClient.GetClientStatus(_authID);

                                    // Set colour of the clients to notify the status as
                                    // Black - client is available for enrolling documents
                                    // Gray - client is busy with an enrollment transaction
                                    // Red = client is not available to enroll document                            
                                    if (getstatus == Evrinex.pDocProServerSDK.ClientStatus.AVAILABLE)
                                    {
                                        // Same text rebuild as elsewhere, with the identifier
                                        // taken from the row itself and the friendly name from the
                                        // fresh list.
                                        if ((lstClients.Items[i].Text).Contains('*'))
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Available)" + "*";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_AUTO_STATUS_AVAILABLE;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Available)";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_STATUS_AVAILABLE;
                                            }
                                        }
                                        lstClients.Items[i].ForeColor = Color.Black;
                                    }
                                    else if (getstatus == Evrinex.pDocProServerSDK.ClientStatus.BUSY)
                                    {
                                        if ((lstClients.Items[i].Text).Contains('*'))
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Busy)" + "*";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_AUTO_STATUS_BUSY;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Busy)";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_STATUS_BUSY;
                                            }
                                        }
                                        lstClients.Items[i].ForeColor = Color.Gray;
                                    }
                                    else if (getstatus == Evrinex.pDocProServerSDK.ClientStatus.NOT_AVAILABLE)
                                    {
                                        if ((lstClients.Items[i].Text).Contains('*'))
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Not available)" + "*";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Not available)";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_STATUS_NOTAVAILABLE;
                                            }
                                        }
                                        lstClients.Items[i].ForeColor = Color.Red;
                                    }
                                    else
                                    {
                                        if ((lstClients.Items[i].Text).Contains('*'))
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Not available)" + "*";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_AUTO_STATUS_NOTAVAILABLE;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(_clientInfo[count].FriendlyName))
                                            {
                                                lstClients.Items[i].Text = _clientInfo[count].FriendlyName + " (" + GetClientName(lstClients.Items[i].Text) + ")" + " (Not available)";
                                            }
                                            else
                                            {
                                                lstClients.Items[i].Text = GetClientName(lstClients.Items[i].Text) + CLIENT_STATUS_NOTAVAILABLE;
                                            }
                                        }
                                        lstClients.Items[i].ForeColor = Color.Red;
                                    }
                                    this.Refresh();                                    
                                }
                                // i advances for every non-null entry, including skipped clients,
                                // so the row positions stay aligned with the entries.
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception checkClientException)
            {                
                // Exceptions are logged only; the timer keeps running and the next tick tries
                // again.
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: CheckClientStatus :: EXCEPTION = " + checkClientException.Message);
                }

            }
        }

        /// <summary>
        /// Ensures ConfigurationData.xml exists, parses it into _configValues, turns the naming,
        /// date-append and usage settings into fields and control states, then reads the default
        /// client. A fresh file gives mode 1 with required operator text of up to 10 characters
        /// placed after the form name, and a timestamp appended on return.
        /// </summary>
        private void LoadConfigurationData()
        {
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR :: In Loading Configuration data from XML File");
                }
                // A missing file is first written with defaults, so the parse has a file to read
                // unless that write failed.
                if (!File.Exists(_configurationFilePath))
                {
                    CreateConfigurationFile();
                }
               
                // get all the values from the XML file
                _configValues = ParseConfigurationData();

               // check whether a value exists and load the variables accordingly
                if (_configValues != null && _configValues.Count > 0)
                {
                    if (_configValues.ContainsKey("SelectionOption"))
                    {
                        // Any SelectionOption other than '1' is mode 2; a missing key leaves
                        // _selectionOption empty and the naming fields hidden by nothing.
                        if (_configValues["SelectionOption"].ToString() == "1")
                    {
                        _selectionOption = "1";
                        if (_configValues.ContainsKey("StandardDocNameOption"))
                        {
                            // StandardDocNameOption '1' keeps the form's own name, any other value
                            // selects StandardDocName; a missing key means '1'.
                            if (_configValues["StandardDocNameOption"].ToString() == "1")
                            {
                                _standardDocNameOption = "1";
                            }
                            else
                            {
                                _standardDocNameOption = "2";
                                if (_configValues.ContainsKey("StandardDocName"))
                                {
                                    _stdDocumentName = _configValues["StandardDocName"].ToString();
                                }
                            }
                        }
                        else
                        {
                            _standardDocNameOption = "1";
                        }

                        if (_configValues.ContainsKey("AddOperatorNameOption"))
                        {
                            if (_configValues["AddOperatorNameOption"].ToString() == "1")
                            {
                                _addOperatorNameOption = "1";
                                // '1' makes the operator text required, anything else optional; a
                                // missing key leaves _showTextOnFileName null, and then neither
                                // the required check nor the length check in Enroll applies.
                                if (_configValues.ContainsKey("ShowTextOnFileName"))
                                {
                                    if (_configValues["ShowTextOnFileName"].ToString() == "1")
                                    {
                                        _showTextOnFileName = "1";
                                    }
                                    else
                                    {
                                        _showTextOnFileName = "2";
                                    }
                                }
                                if (_configValues.ContainsKey("PositionInFileName"))
                                {
                                    // '0' appends the operator text after the base name, anything
                                    // else puts it in front; a missing key leaves the position
                                    // null and the text unused.
                                    if (_configValues["PositionInFileName"].ToString() == "0")
                                    {
                                        _fileNamePosition = "0";
                                    }
                                    else
                                    {
                                        _fileNamePosition = "1";
                                    }
                                }
                                if (_configValues.ContainsKey("TextFldMaxLength"))
                                {
                                    string TextMaxLength = _configValues["TextFldMaxLength"].ToString();
                                    if (!string.IsNullOrEmpty(TextMaxLength))
                                    {
                                        // Convert.ToInt32 throws on non-numeric text, and the
                                        // outer catch then skips every setting after this one,
                                        // including GetDefaultClient.
                                        _maxLength = Convert.ToInt32
                                            (_configValues["TextFldMaxLength"].ToString());
                                    }
                                    else
                                    {
                                        _maxLength = 10;
                                    }
                                }
                                else
                                {
                                    _maxLength = 10;
                                }
                            }
                            else
                            {

                                _addOperatorNameOption = "0";
                            }

                        }
                        else
                        {
                            // Without an AddOperatorNameOption key the operator text box is shown,
                            // but _maxLength stays 0, so Enroll never adds its text to the name.
                            _addOperatorNameOption = "1";
                        }
                    }
                    else
                    {
                        // Mode 2 reads the three labels; a missing label key leaves it null, which
                        // hides that field just like an empty label.
                        _selectionOption = "2";
                        if (_configValues.ContainsKey("FirstNameLabel"))
                        {
                            _firstNameLabel = _configValues["FirstNameLabel"].ToString();
                        }

                        if (_configValues.ContainsKey("LastNameLabel"))
                        {
                            _lastNameLabel = _configValues["LastNameLabel"].ToString();
                        }

                        if (_configValues.ContainsKey("RoomNumberLabel"))
                        {
                            _roomNumberLabel = _configValues["RoomNumberLabel"].ToString();
                        }
                    }
                    }

                

                    // ParseConfigurationData has already inserted AppendDateAndTime with '1' into
                    // files that lacked it; without the key _appendDateTime stays false.
                    if (_configValues.ContainsKey("AppendDateAndTime"))
                    {
                        if (_configValues["AppendDateAndTime"].ToString() == "1")
                        {
                            _appendDateTime = true;
                        }
                        else
                        {
                            _appendDateTime = false;
                        }
                    }
                    // The usage group is shown only for OriginatorClientUsageOption '1'.
                    // ClientUsage '1' preselects Annotating, anything else or a missing key
                    // Signing; with the group hidden that preselection still decides the action in
                    // Enroll.
                    if (_configValues.ContainsKey("OriginatorClientUsageOption"))
                    {
                        if (_configValues["OriginatorClientUsageOption"].ToString() == "1")
                        {
                            grpClientUsage.Visible = true;
                        }
                        else
                        {
                            grpClientUsage.Visible = false;
                        }
                    }
                    else
                    {
                        grpClientUsage.Visible = false;
                    }
                    if (_configValues.ContainsKey("ClientUsage"))
                    {
                        if (_configValues["ClientUsage"].ToString() == "1")
                        {
                            rdoAnnotating.Checked = true;
                        }
                        else
                        {
                            rdoSigning.Checked = true;
                        }
                    }
                    else
                    {
                        rdoSigning.Checked = true;
                    }
                }

                // Check whether the DefaultClient node exists in the configuration file and if found validate
                // whether the client name value exists
                GetDefaultClient();
                   
            }
            catch (Exception loadConfigException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: LoadConfigurationData :: EXCEPTION = " + loadConfigException.Message);
                }
            }
        }

        /// <summary>
        /// Creates the configuration file if missing and reads the default client name
        /// from the DefaultClient node.
        /// </summary>
        private void GetDefaultClient()
        {
            // Takes the first child's text of pDocProInformation/System/DefaultClient as
            // _defaultClient, but only when the node has exactly two child nodes.
            // CreateConfigurationFile writes DefaultClient with the single Name child, so a
            // freshly created file leaves _defaultClient empty and no client is starred.
            try
            {
                if (!File.Exists(_configurationFilePath))
                {
                    CreateConfigurationFile();
                }

                // Path from the document root, so the root element must be pDocProInformation.
                string nodePath = "pDocProInformation/System/DefaultClient";

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_configurationFilePath);

                XmlNode defaultClientNode = doc.SelectSingleNode(nodePath);
                // Exactly two children are required; with any other count _defaultClient keeps its
                // empty default.
                if (defaultClientNode != null && defaultClientNode.HasChildNodes 
                    && defaultClientNode.ChildNodes.Count == 2)
                {
                    _defaultClient = defaultClientNode.ChildNodes[0].InnerText;
                }
            }
            catch (Exception DefaultClientException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: GetDefaultClient :: EXCEPTION:" + DefaultClientException.Message);
                }
            }
        }

        /// <summary>
        /// Creates TargetClient information after the ClientUsage node 
        /// if it does not exist yet.
        /// </summary>
        private void GetTargetClientInformation()
        {
            // Adds a TargetClient element with placeholder children after the first ClientUsage
            // element when the file has no TargetClient anywhere. The file is saved whenever
            // TargetClient was missing, even if no ClientUsage element was found and nothing was
            // inserted.
            XDocument input = XDocument.Load(_configurationFilePath);
            bool isTargetClientNodeExists = input.Descendants("TargetClient").Any();

            if (!isTargetClientNodeExists)
            {
                // Placeholder values: no client name, friendly name or port, a timeout of 10 and
                // external device checking off.
                XElement targetClientElement = XElement.Parse(@"<TargetClient><Name>None</Name>
                                                <FriendlyName>None</FriendlyName>
                                                 <PortNumber>None</PortNumber><TimeOut>10</TimeOut>
                                          <CheckForExternalDevice>False</CheckForExternalDevice></TargetClient>");
                // Descendants searches the whole document, so the first ClientUsage at any depth
                // receives the new sibling.
                XElement sigElement = input.Descendants("ClientUsage").FirstOrDefault();
                if (sigElement != null)
                {
                    sigElement.AddAfterSelf(targetClientElement);
                }
                input.Save(_configurationFilePath);
            }
        }
       
        /// <summary>
        /// Create the configuration xml fie.
        /// </summary>
        /// <returns></returns>
        private bool CreateConfigurationFile()
        {
            // Writes a complete default ConfigurationData.xml: System, DocumentOptions,
            // FileNaming, Operator, AddFields and HomeScreen sections plus an empty DocumentsList.
            // ParseConfigurationData flattens each section's children into one dictionary by
            // element name, so element names here must stay unique across sections. Returns false
            // after a debug log if writing fails.
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR :: In Creating ConfigurationData xml file");
                }
                XmlDocument doc = new XmlDocument();

                StringBuilder xmlData = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(xmlData))
                {
                    // Write xml data
                    writer.WriteStartDocument();
                    writer.WriteStartElement("pDocProInformation", string.Empty);                               
                    writer.WriteStartElement("System");                    
                    // Ping check on with a ten-minute interval, usage group hidden, Signing
                    // preselected.
                    CreateNode("CheckPingTime", "1", writer);                    
                    CreateNode("PingTime", "10", writer);
                    CreateNode("OriginatorClientUsageOption", "0", writer);
                    CreateNode("ClientUsage", "0", writer);
                    // DefaultClient gets one child, Name = None; GetDefaultClient reads a name
                    // only from a node with two children.
                    writer.WriteStartElement("DefaultClient");
                    CreateNode("Name", "None", writer);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Clients");                    
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("DocumentOptions");
                    // Paths computed in the constructor; Originator2DefaultDocPath is the form
                    // Enroll sends.
                    CreateNode("StorageFolderPath", _storagePath, writer);
                    CreateNode("InputFolderPath", _inputFolderPath, writer);
                    CreateNode("SelectionFolderPath", _selectionFolderPath, writer);
                    CreateNode("Originator1DefaultDocPath", _defaultDocPathforOriginator1, writer);
                    CreateNode("Originator2DefaultDocPath", _defaultDocPathforOriginator2, writer);                    
                    CreateNode("DisplayDocFullPathForOriginator1", "0", writer);
                    writer.WriteEndElement();
                    writer.WriteStartElement("FileNaming");
                    // Mode 1 defaults: the form's own name, required operator text of at most 10
                    // characters appended after it, and a timestamp on return. The name labels
                    // only matter in mode 2.
                    CreateNode("SelectionOption", "1", writer);
                    CreateNode("FirstNameLabel", "File name", writer);
                    CreateNode("LastNameLabel", "", writer);
                    CreateNode("RoomNumberLabel", "", writer);
                    CreateNode("StandardDocName", "", writer);
                    CreateNode("StandardDocNameOption", "1", writer);
                    CreateNode("AddOperatorNameOption", "1", writer);
                    CreateNode("ShowTextOnFileName", "1", writer);
                    CreateNode("PositionInFileName", "0", writer);
                    CreateNode("TextFldMaxLength", "10", writer);                    
                    CreateNode("AppendDateAndTime", "1", writer);                    
                    writer.WriteEndElement();
                    writer.WriteStartElement("Operator");
                    // Print option 2 asks before printing, and the page-range dialog is off.
                    CreateNode("DocumentPrintOption", "2", writer);                    
                    CreateNode("DisplayPrintDialog", "0", writer);
                    CreateNode("OperatorConfirmation", "3", writer);
                    writer.WriteEndElement();                    
                    writer.WriteStartElement("AddFields");
                    CreateNode("AddSignaturefields", "0", writer);
                    CreateNode("FieldDefinitionFolderPath",
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
                        @"\pDoc Pro SDK Server\Field Definition Files", writer);
                    writer.WriteEndElement();
                    writer.WriteStartElement("HomeScreen");
                    CreateNode("IdleDisplayType", "1", writer);
                    CreateNode("DisplayVideoBar", "1", writer);
                    CreateNode("TimeSpan", "5000", writer);
                    CreateNode("PasswordRequired", "1", writer);
                    // The Password value is the Base64 text of a SHA-256 hash of a fixed string,
                    // computed each time the file is created.
                    HashAlgorithm hash = SHA256.Create();
                    string hashedPwd = Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes("pdocsigner")));
                    CreateNode("Password", hashedPwd, writer);
                    CreateNode("DisplayScrollBarOption", "2", writer);
                    CreateNode("ScrollBarWidth", "34", writer);
                    writer.WriteStartElement("VideoPath");
                    writer.WriteEndElement();                    
                    writer.WriteStartElement("Images");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("DocumentsList");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                // The text built by XmlWriter is parsed and saved in one step, after every element
                // has been closed.
                doc.LoadXml(xmlData.ToString());
                doc.Save(_configurationFilePath);
                return true;
            }
            catch (Exception createException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR :: CreateConfigurationFile :: EXCEPTION:" + createException.Message);
                }           
                return false;
            }
        }

        //create node for XML element
        private void CreateNode(string ElementName, string elementvalue, XmlWriter writer)
        {
            // Writes <ElementName>value</ElementName>; WriteString escapes markup characters in
            // the value.
            writer.WriteStartElement(ElementName);            
            writer.WriteString(elementvalue);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Parse XML file and retrieve all nodes and node values within System and
        /// DocumentOptions tags
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> ParseConfigurationData()
        {
            // Loads ConfigurationData.xml, upgrades older layouts in place, then copies the
            // children of each top-level section into one dictionary keyed by element name. A
            // repeated name anywhere makes Dictionary.Add throw, and any exception makes the
            // method return null.
            try
            {
                string operatorNodePath = "pDocProInformation/Operator";
                string appendDateTimeNodePath = "pDocProInformation/FileNaming/AppendDateAndTime";
                string addFieldsNodePath = "pDocProInformation/AddFields";
                Dictionary<string, object> configKeyPairValues = new Dictionary<string, object>();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_configurationFilePath);
                XmlElement root = doc.DocumentElement;
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR :: Reading Configuration data from xml file");
                }

                // Older files without an Operator section get one after FileNaming, with print
                // option 2, no dialog and confirmation 1. If FileNaming is missing, InsertAfter
                // with a null reference puts Operator first.
                XmlNode operatorNode = doc.SelectSingleNode(operatorNodePath);
                if (operatorNode == null)
                {
                    XmlNode newOperatorNode = doc.CreateNode(XmlNodeType.Element, "Operator", null);

                    XmlElement DocumentPrintOption = doc.CreateElement("DocumentPrintOption");
                    DocumentPrintOption.InnerText = "2";
                    XmlElement DisplayPrintDialog = doc.CreateElement("DisplayPrintDialog");
                    DisplayPrintDialog.InnerText = "0";
                    XmlElement OperatorConfirmation = doc.CreateElement("OperatorConfirmation");
                    OperatorConfirmation.InnerText = "1";

                    newOperatorNode.AppendChild(DocumentPrintOption);
                    newOperatorNode.AppendChild(DisplayPrintDialog);
                    newOperatorNode.AppendChild(OperatorConfirmation);

                    XmlNode fileNamingNode = doc.SelectSingleNode("pDocProInformation/FileNaming");
                    doc.DocumentElement.InsertAfter(newOperatorNode, fileNamingNode);

                    // remove printing options from docuemntoptions.
                    //Get Referances of Exising nodes
                    XmlElement PrintOptionRef = (XmlElement)doc.SelectSingleNode("pDocProInformation/DocumentOptions/DocumentPrintOption");
                    // Print settings formerly kept under DocumentOptions are removed, so only the
                    // Operator copies are read.
                    XmlElement PrintOptionDialFlagRef = (XmlElement)doc.SelectSingleNode("pDocProInformation/DocumentOptions/DisplayPrintDialog");

                    if (PrintOptionRef != null)
                    PrintOptionRef.ParentNode.RemoveChild(PrintOptionRef);
                    if (PrintOptionDialFlagRef != null)
                        PrintOptionDialFlagRef.ParentNode.RemoveChild(PrintOptionDialFlagRef);

                    // The upgraded file is saved at once, before any value is read from it.
                    doc.Save(_configurationFilePath);
                }

                // Adds AppendDateAndTime = 1 at the end of FileNaming when missing, and saves.
                XmlNode appendDtTmNode = doc.SelectSingleNode(appendDateTimeNodePath);
                if (appendDtTmNode == null)
                {
                    XmlNode fileNamingNodes = doc.SelectSingleNode("pDocProInformation/FileNaming");
                    XmlElement appendNode = (XmlElement)doc.SelectSingleNode("pDocProInformation/FileNaming/AppendDateAndTime");
                    if(appendNode == null)
                    {
                        XmlElement appendDtTmXmlNode = doc.CreateElement("AppendDateAndTime");
                        appendDtTmXmlNode.InnerText = "1";
                        fileNamingNodes.AppendChild(appendDtTmXmlNode);
                        doc.Save(_configurationFilePath);
                    }
                }

                // create a new node for adding signature fields to supported PDF documents.
                XmlNode addFieldsNode = doc.SelectSingleNode(addFieldsNodePath);
                // Placed after Operator, which the upgrade step guarantees, with signature fields
                // off and the Field Definition Files folder.
                if (addFieldsNode == null)
                {
                    XmlNode newAddFields = doc.CreateNode(XmlNodeType.Element, "AddFields", null);
                    XmlElement AddSignaturefields = doc.CreateElement("AddSignaturefields");
                    AddSignaturefields.InnerText = "0";
                    XmlElement FieldDefinitionFolderPath = doc.CreateElement("FieldDefinitionFolderPath");
                    FieldDefinitionFolderPath.InnerText = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\Field Definition Files";
                    newAddFields.AppendChild(AddSignaturefields);
                    newAddFields.AppendChild(FieldDefinitionFolderPath);
                    XmlNode fileOperatorNode = doc.SelectSingleNode("pDocProInformation/Operator");
                    doc.DocumentElement.InsertAfter(newAddFields, fileOperatorNode);
                    doc.Save(_configurationFilePath);
                }

                // root is the same DocumentElement the upgrades changed, so added sections are
                // read too. The name filter looks at root children only; in a file from
                // CreateConfigurationFile only DocumentsList is one, while Clients and Images sit
                // one level lower and become keys.
                if (root != null)
                {
                    foreach (XmlNode parentNode in root.ChildNodes)
                    {
                        if (!(parentNode.Name == "Clients") && !(parentNode.Name == "Images")
                                && !(parentNode.Name == "DocumentsList"))
                        {
                            foreach (XmlNode childNode in parentNode.ChildNodes)
                            {
                                // Values are stored as strings, which readers compare with '0',
                                // '1' and so on; a container such as DefaultClient contributes its
                                // combined inner text.
                                configKeyPairValues.Add(childNode.Name.ToString(),
                                    Convert.ToString(childNode.InnerText));
                            }
                        }
                    }
                }

                return configKeyPairValues;
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR :: ParseConfigurationData :: EXCEPTION = " + e.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Shows the file naming fields according to the configuration and arranges the controls below them.
        /// </summary>
        private void SetSelectionOptions()
        {
            // Shows the naming inputs for the configured mode and restacks everything below them
            // top to bottom, each control placed relative to the one above, then shrinks the form
            // by the space saved. It works from the current positions, so each call shifts and
            // shrinks again.
            if (_selectionOption == "1")
            {
                // Display the single option for "Optional text to be added to Document Name", if both the standard document name and 
                // Add operator name options are enabled.
                if (_standardDocNameOption == "1" || _standardDocNameOption == "2")
                {
                    // Worked example with the designer sizes: the combo box sits at Y 19 with
                    // height 21, so the text label goes to 56, Select Client to 84, the client
                    // list to 107, the footnote to 225, Enroll and Terminate to 258, Confirm to
                    // 317, Documents History to 302, Select all to 325 and the history list to
                    // 352.
                    if (_addOperatorNameOption == "1")
                    {
                        grpFieldRequired.Visible = false;
                        txtAddDocName.Visible = true;
                        lblTextAddDocName.Visible = true;
                        lblTextMaxLength.Visible = true;
                        lblTextMaxLength.Text = "(max " + _maxLength.ToString() + ")";
                        // The box's MaxLength equals the limit Enroll checks, so typing stops at
                        // _maxLength characters.
                        txtAddDocName.MaxLength = _maxLength;
                        lblTextAddDocName.Location = new Point(lblTextAddDocName.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 16);
                        txtAddDocName.Location = new Point(txtAddDocName.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 15);
                        lblTextMaxLength.Location = new Point(lblTextMaxLength.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 15);
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, lblTextAddDocName.Location.Y + lblTextAddDocName.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                        // The form shrinks by 60 pixels with the text row shown and by 90 when no
                        // input row is shown.
                        Height = Height - 60;
                    }
                    else
                    {
                        // Without operator text nothing sits between the combo box and the client
                        // list, so Select Client goes 15 pixels under the combo box.
                        txtAddDocName.Visible = false;
                        lblTextAddDocName.Visible = false;
                        lblTextMaxLength.Visible = false;
                        grpFieldRequired.Visible = false;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                        Height = Height - 90;
                    }
                }
                else
                {
                    txtAddDocName.Visible = false;
                    lblTextAddDocName.Visible = false;
                    lblTextMaxLength.Visible = false;
                    grpFieldRequired.Visible = false;
                    lblSelectClient.Location = new Point(lblSelectClient.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 15);
                    lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                    lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                    grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                    btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                    btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                    btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                    lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                    chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                    lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                    Height = Height - 90;
                }
            }
            else if (_selectionOption == "2")
            {
                // Mode 2 never shows the operator text row; the field group stays and is shortened
                // for each hidden field.
                txtAddDocName.Visible = false;
                lblTextAddDocName.Visible = false;
                lblTextMaxLength.Visible = false;
                // With all three labels empty the group is hidden and the layout matches the
                // no-input case of mode 1.
                if (string.IsNullOrEmpty(_firstNameLabel) && string.IsNullOrEmpty(_lastNameLabel) && string.IsNullOrEmpty(_roomNumberLabel))
                {
                    grpFieldRequired.Visible = false;
                    lblSelectClient.Location = new Point(lblSelectClient.Location.X, cmbDBRecords.Location.Y + cmbDBRecords.Height + 15);
                    lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                    lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                    grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                    btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                    btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                    btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                    lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                    chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                    lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                    Height -= 90;
                }
                else
                {
                    // All three labels set: only the captions change and the designer layout is
                    // kept.
                    if (!String.IsNullOrEmpty(_firstNameLabel) && !String.IsNullOrEmpty(_lastNameLabel) && !String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        lblFirstName.Text = _firstNameLabel + ":";
                        lblLastName.Text = _lastNameLabel + ":";
                        lblRoomNumber.Text = _roomNumberLabel + ":";
                    }
                    else if (!String.IsNullOrEmpty(_firstNameLabel) && String.IsNullOrEmpty(_lastNameLabel) && String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        // One visible field: the group loses 80 of its 130 pixels, leaving 50, so
                        // Select Client moves to 48 + 50 + 15 = 113. Any single remaining field is
                        // moved into the first row's position.
                        lblLastName.Visible = false;
                        txtLastName.Visible = false;
                        lblRoomNumber.Visible = false;
                        txtRoomNumber.Visible = false;
                        lblFirstName.Text = _firstNameLabel + ":";
                        grpFieldRequired.Height = grpFieldRequired.Height - 80;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                        Height -= 40;
                    }
                    else if (String.IsNullOrEmpty(_firstNameLabel) && !String.IsNullOrEmpty(_lastNameLabel) && String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        lblFirstName.Visible = false;
                        txtFirstName.Visible = false;
                        lblRoomNumber.Visible = false;
                        txtRoomNumber.Visible = false;
                        lblLastName.Text = _lastNameLabel + ":";
                        lblLastName.Location = lblFirstName.Location;
                        txtLastName.Location = txtFirstName.Location;
                        grpFieldRequired.Height = grpFieldRequired.Height - 80;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                        Height -= 40;
                    }
                    else if (String.IsNullOrEmpty(_firstNameLabel) && String.IsNullOrEmpty(_lastNameLabel) && !String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        lblFirstName.Visible = false;
                        txtFirstName.Visible = false;
                        lblLastName.Visible = false;
                        txtLastName.Visible = false;
                        lblRoomNumber.Text = _roomNumberLabel + ":";
                        lblRoomNumber.Location = new Point(lblFirstName.Location.X, lblFirstName.Location.Y);
                        txtRoomNumber.Location = txtFirstName.Location;
                        grpFieldRequired.Height = grpFieldRequired.Height - 80;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                        Height -= 40;
                    }
                    else if (!String.IsNullOrEmpty(_firstNameLabel) && !String.IsNullOrEmpty(_lastNameLabel)
                        && String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        // Two visible fields: the group loses 40 pixels, leaving 90, so Select
                        // Client moves to 48 + 90 + 15 = 153; the two-field cases leave the form
                        // height as it is.
                        lblRoomNumber.Visible = false;
                        txtRoomNumber.Visible = false;
                        lblFirstName.Text = _firstNameLabel + ":";
                        lblLastName.Text = _lastNameLabel + ":";
                        grpFieldRequired.Height = grpFieldRequired.Height - 40;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                    }
                    else if (String.IsNullOrEmpty(_firstNameLabel) && !String.IsNullOrEmpty(_lastNameLabel) && !String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        lblFirstName.Visible = false;
                        txtFirstName.Visible = false;
                        lblLastName.Text = _lastNameLabel + ":";
                        lblRoomNumber.Text = _roomNumberLabel + ":";
                        // Order matters: room number copies the last name's second-row position
                        // before last name moves up into the first row.
                        lblRoomNumber.Location = new Point(lblLastName.Location.X, lblLastName.Location.Y);
                        txtRoomNumber.Location = txtLastName.Location;
                        lblLastName.Location = lblFirstName.Location;
                        txtLastName.Location = txtFirstName.Location;
                        grpFieldRequired.Height = grpFieldRequired.Height - 40;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                    }
                    else if (!String.IsNullOrEmpty(_firstNameLabel) && String.IsNullOrEmpty(_lastNameLabel)
                       && !String.IsNullOrEmpty(_roomNumberLabel))
                    {
                        lblLastName.Visible = false;
                        txtLastName.Visible = false;
                        lblFirstName.Text = _firstNameLabel + ":";
                        lblRoomNumber.Text = _roomNumberLabel + ":";
                        // Room number takes the second row left free by the hidden last name.
                        lblRoomNumber.Location = new Point(lblLastName.Location.X, lblLastName.Location.Y);
                        txtRoomNumber.Location = txtLastName.Location;
                        grpFieldRequired.Height = grpFieldRequired.Height - 40;
                        lblSelectClient.Location = new Point(lblSelectClient.Location.X, grpFieldRequired.Location.Y + grpFieldRequired.Height + 15);
                        lstClients.Location = new Point(lstClients.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        lblAutoClientStatus.Location = new Point(lblAutoClientStatus.Location.X, lstClients.Location.Y + lstClients.Height + 10);
                        grpClientUsage.Location = new Point(grpClientUsage.Location.X, lblSelectClient.Location.Y + lblSelectClient.Height + 10);
                        btnEnroll.Location = new Point(btnEnroll.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnTerminateEnrollment.Location = new Point(btnTerminateEnrollment.Location.X, lblAutoClientStatus.Location.Y + lblAutoClientStatus.Height + 20);
                        btnConfirm.Location = new Point(btnConfirm.Location.X, btnTerminateEnrollment.Location.Y + btnTerminateEnrollment.Height + 35);
                        lblDocumentsHistory.Location = new Point(lblDocumentsHistory.Location.X, btnEnroll.Location.Y + btnEnroll.Height + 20);
                        chkboxSelectAll.Location = new Point(chkboxSelectAll.Location.X, lblDocumentsHistory.Location.Y + lblDocumentsHistory.Height + 10);
                        lvwDocuments.Location = new Point(lvwDocuments.Location.X, chkboxSelectAll.Location.Y + chkboxSelectAll.Height + 10);
                    }
                }
            }
        }



        private string GetDefaultDocumentPath()
        {
            // Returns Originator2DefaultDocPath from the configuration, or an empty string when
            // the key or the whole configuration is missing; Enroll then stops at its File.Exists
            // check.
            string defaultDocPath = string.Empty;
            try
            {
                if (_configValues != null && _configValues.Count > 0)
                {
                    if (_configValues.ContainsKey("Originator2DefaultDocPath"))
                    {
                        defaultDocPath = _configValues["Originator2DefaultDocPath"].ToString();
                    }
                }
            }
            catch (Exception docException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: GetDefaultDocumentpath :: EXCEPTION = " + docException.Message);
                }
            }
            return defaultDocPath;
        }



        /// <summary>
        /// Prints the document
        /// </summary>
        /// <param name="pdfPath"></param>
        /// <param name="openPwd"></param>
        private void PrintPDFDocument(string pdfPath, string openPwd)
        {
            // Prints a completed form according to DocumentPrintOption: '1' never prints, '2' asks
            // first, '3' and any other non-empty value print without asking; a missing or empty
            // option prints nothing. iTextSharp opens the file only to check the password, print
            // permissions and page count before Print does the printing. All exceptions are
            // logged, not shown.
            try
            {
                if (_configValues != null && _configValues.ContainsKey("DocumentPrintOption"))
                {
                    string printOption = _configValues["DocumentPrintOption"].ToString();
                    string displayPrintDialog =  string.Empty;
                    if(_configValues.ContainsKey("DisplayPrintDialog"))
                    {
                        displayPrintDialog = _configValues["DisplayPrintDialog"].ToString();
                    }

                    if (!string.IsNullOrEmpty(printOption))
                    {
                        if (printOption == "1")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: PrintPDFDocument :: Print Option NEVER PRINT selected. Hence printing is not allowed.");
                            }
                            return;
                        }
                        else if (printOption == "2")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: PrintPDFDocument :: Print Option ASK BEFORE PRINT selected.");
                            }
                            if (MessageBox.Show(this, MSG_ASK_BEFORE_PRINT, CAPTION, MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.No)
                            {
                                return;
                            }
                        }
                        else if (printOption == "3")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: PrintPDFDocument :: Print Option ALWAYS PRINT selected.");
                            }
                        }
                        // open the document, asking for the open password if needed.
                        PdfReader reader = null;
                        try
                        {
                            // PdfReader takes the password as bytes; an empty openPwd gives an
                            // empty array. Only the exact message 'Bad user password' leads to the
                            // prompt loop.
                            reader = new PdfReader(pdfPath, this._encoding.GetBytes(openPwd));
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "Bad user password")
                            {
                                while (true)
                                {
                                    SecureForm form = new SecureForm();
                                    form.MessageCaption = CAPTION;
                                    DialogResult dlgResult = form.ShowDialog();
                                    Thread.Sleep(1000);
                                    if (dlgResult == DialogResult.OK)
                                    {
                                        openPwd = form.SecurePwd;
                                        try
                                        {
                                            reader = new PdfReader(pdfPath, this._encoding.GetBytes(openPwd));
                                            break;

                                        }
                                        catch (Exception ex1)
                                        {
                                            if (ex1.Message == "Bad user password")
                                            {
                                                ShowMessage(ERROR_MSG_AT_OPENPASSWORD, true);
                                            }
                                            else
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if (log.IsDebugEnabled)
                                        {
                                            log.Debug("ORIGINATOR2 :: PrintPDFDocument :: User has cancelled the open password dialog. Hence printing is cancelled.");
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                        // reader stays null after a different open error, or after a non-password
                        // failure inside the loop, and printing is skipped.
                        if (reader == null)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ORIGINATOR2 :: PrintPDFDocument :: PdfReader object is empty. Hence return from Print!!!!!!!!!!!!. ");
                            }
                            return;
                        }
                        // Encrypted documents print only when both full and degraded printing are
                        // permitted.
                        if (reader.IsEncrypted())
                        {
                            if (!PdfEncryptor.IsPrintingAllowed(reader.Permissions) || !PdfEncryptor.IsDegradedPrintingAllowed(reader.Permissions))
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug("ORIGINATOR2 :: PrintPDFDocument :: Printing not allowed. ");
                                }
                                reader.Close();
                                return;
                            }
                        }
                        // The page count is read before the reader is closed and becomes the last
                        // page when no dialog is shown.
                        int pageCount = reader.NumberOfPages;
                        if (reader != null)
                        {
                            reader.Close();
                        }
                        // DisplayPrintDialog '1' lets the user pick a page range; any other value
                        // prints every page.
                        if (displayPrintDialog == "1")
                        {
                            Print(pdfPath, true, pageCount, openPwd);
                        }
                        else
                        {
                            Print(pdfPath, false, pageCount, openPwd);
                        }                        
                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: PrintPDFDocument :: Unable to get document print option from the config file!!!!!!!!!.");
                    }
                }
            }
            catch (Exception printException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: PrintPDFDocument ::EXCEPTION = " + printException.Message);
                }
            }
        }

        /// <summary>
        /// Create a new print object , open and read all the pages. Print
        /// the pages sequentially from the first to the last page.
        /// </summary>
        /// <param name="pdfPath"></param>
        /// <param name="showPrintDialog"></param>
        /// <param name="pageCount"></param>
        private void Print(string pdfPath, bool showPrintDialog, int pageCount, string openPwd)
        {
            // Prints either a range chosen in PrintForm or pages 1 to pageCount. Printer errors
            // are logged only, with 'The RPC server is unavailable' logged as the
            // printer-not-available text; a cancelled dialog prints nothing.
            try
            {
                if (showPrintDialog)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Print :: Show print dialog before printing the document.");
                    }
                    // PrintForm receives the page count, so FromPage and ToPage are chosen within
                    // it.
                    PrintForm form = new PrintForm();
                    form._caption = CAPTION;

                    // The dialog opens at the top-left of the working area of the first screen in
                    // Screen.AllScreens.
                    form.Location = Screen.AllScreens[0].WorkingArea.Location;
                    form.PageCount = pageCount;
                    DialogResult dlgResult = form.ShowDialog();
                    if (dlgResult == DialogResult.OK)
                    {
                        // PdfPrint gets the temp copy path, the chosen range and the open
                        // password.
                        PdfPrint print = new PdfPrint(pdfPath, form.FromPage, form.ToPage, openPwd);
                        try
                        {
                            print.Print();
                        }
                        catch (Exception ex)
                        {
                            // The printer-unavailable case is recognised only by this exact
                            // message text.
                            if (ex.Message == "The RPC server is unavailable")
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug(MSG_PRINTER_NOT_AVAILABLE);
                                }
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.Debug(ex.Message);
                                }
                            }
                        }

                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ORIGINATOR2 :: Print :: Do not show print dialog before printing the document.");
                    }
                    // Without the dialog every page from 1 to pageCount is printed.
                    PdfPrint print = new PdfPrint(pdfPath, 1, pageCount, openPwd);
                    try
                    {
                        print.Print();
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message == "The RPC server is unavailable")
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug(MSG_PRINTER_NOT_AVAILABLE);
                            }
                        }
                        else
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug(ex.Message);
                            }
                        }
                    }

                }
            }
            catch (Exception printException)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ORIGINATOR2 :: Print :: EXCEPTION = " + printException.Message);
                }
            }
        }


        /// <summary>
        /// Textbox first name KeyPress event handler.
        /// Validates the alphanumeric characters and special characters like new space, single quote, underscore
        /// and -.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFirstName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Drops any key that is not a letter, digit, white space, control key or one of the
            // listed punctuation marks, so '~', '/', ':', '*', '?' or ';' cannot be typed;
            // Backspace passes as a control key. The box also has MaxLength 50.
            if ((!Char.IsLetter(e.KeyChar)) && (!Char.IsControl(e.KeyChar))
             && (!Char.IsDigit(e.KeyChar)) && (!Char.IsWhiteSpace(e.KeyChar))
             && (e.KeyChar != '`') && (e.KeyChar != '!') && (e.KeyChar != '@')
              && (e.KeyChar != '#') && (e.KeyChar != '$') && (e.KeyChar != '%')
               && (e.KeyChar != '^') && (e.KeyChar != '&') && (e.KeyChar != '(')
                && (e.KeyChar != ')') && (e.KeyChar != '-') && (e.KeyChar != '_')
                 && (e.KeyChar != '+') && (e.KeyChar != '=') && (e.KeyChar != '[')
                  && (e.KeyChar != ']') && (e.KeyChar != '{') && (e.KeyChar != '}')
                   && (e.KeyChar != '\'') && (e.KeyChar != ',') && (e.KeyChar != '.'))
            {                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Textbox last name KeyPress event handler.
        /// Validate the alphanumeric characters and special characters like new space, single quote,
        /// underscore and -. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtLastName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the first name field, applied to the last name, whose box also has
            // MaxLength 50.
            if ((!Char.IsLetter(e.KeyChar)) && (!Char.IsControl(e.KeyChar))
               && (!Char.IsDigit(e.KeyChar)) && (!Char.IsWhiteSpace(e.KeyChar))
               && (e.KeyChar != '`') && (e.KeyChar != '!') && (e.KeyChar != '@')
                && (e.KeyChar != '#') && (e.KeyChar != '$') && (e.KeyChar != '%')
                 && (e.KeyChar != '^') && (e.KeyChar != '&') && (e.KeyChar != '(')
                  && (e.KeyChar != ')') && (e.KeyChar != '-') && (e.KeyChar != '_')
                   && (e.KeyChar != '+') && (e.KeyChar != '=') && (e.KeyChar != '[')
                    && (e.KeyChar != ']') && (e.KeyChar != '{') && (e.KeyChar != '}')
                     && (e.KeyChar != '\'') && (e.KeyChar != ',') && (e.KeyChar != '.'))
            {                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Textbox room number KeyPress event handler.
        /// Validate the alphanumeric characters and special characters like new space, single quote,
        /// underscore and -. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRoomNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter for the room number, whose box also has MaxLength 50.
            if ((!Char.IsLetter(e.KeyChar)) && (!Char.IsControl(e.KeyChar))
               && (!Char.IsDigit(e.KeyChar)) && (!Char.IsWhiteSpace(e.KeyChar))
               && (e.KeyChar != '`') && (e.KeyChar != '!') && (e.KeyChar != '@')
                && (e.KeyChar != '#') && (e.KeyChar != '$') && (e.KeyChar != '%')
                 && (e.KeyChar != '^') && (e.KeyChar != '&') && (e.KeyChar != '(')
                  && (e.KeyChar != ')') && (e.KeyChar != '-') && (e.KeyChar != '_')
                   && (e.KeyChar != '+') && (e.KeyChar != '=') && (e.KeyChar != '[')
                    && (e.KeyChar != ']') && (e.KeyChar != '{') && (e.KeyChar != '}')
                     && (e.KeyChar != '\'') && (e.KeyChar != ',') && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Text to be added to signing document textbox KeyPress event
        /// Validate the alphanumeric characters and special characters like new space, single quote,
        /// underscore and -. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAddDocName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter for the operator text; its length limit comes from the MaxLength
            // SetSelectionOptions sets, and Enroll checks the length again.
            if ((!Char.IsLetter(e.KeyChar)) && (!Char.IsControl(e.KeyChar))
               && (!Char.IsDigit(e.KeyChar)) && (!Char.IsWhiteSpace(e.KeyChar))
               && (e.KeyChar != '`') && (e.KeyChar != '!') && (e.KeyChar != '@')
                && (e.KeyChar != '#') && (e.KeyChar != '$') && (e.KeyChar != '%')
                 && (e.KeyChar != '^') && (e.KeyChar != '&') && (e.KeyChar != '(')
                  && (e.KeyChar != ')') && (e.KeyChar != '-') && (e.KeyChar != '_')
                   && (e.KeyChar != '+') && (e.KeyChar != '=') && (e.KeyChar != '[')
                    && (e.KeyChar != ']') && (e.KeyChar != '{') && (e.KeyChar != '}')
                     && (e.KeyChar != '\'') && (e.KeyChar != ',') && (e.KeyChar != '.'))
            {                
                e.Handled = true;
            }
        }
        #endregion

        
    }
}
