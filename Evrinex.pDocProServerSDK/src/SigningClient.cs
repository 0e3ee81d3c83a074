/*
 * Finds signing clients on the local network and drives them over the network. UDP probes go out
 * as a subnet broadcast and to addresses listed in a machine-wide XML file, and the replies are
 * raised through clientDiscovered. A caller reads or discovers clients, then calls SelectClient;
 * its address and port are kept in fields that every later send uses. Each transaction builds a
 * length-prefixed byte message, sends it through a new Connection, often polls for up to sixty
 * seconds for a reply string, and maps that reply to a bool plus an ErrorCode value. PushPDF needs
 * PDFFilePath and ParameterFilePath set first, and its Connection's document callback is passed on
 * as docReceived.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.IO.Pipes;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Configuration;

namespace Evrinex.pDocProServerSDK
{
    public class SigningClient
    {
        /// <summary>
        /// UDP Client
        /// </summary>
        private readonly UdpClient _udp = new UdpClient(0);
        /// <summary>
        /// One static logger serves all instances. Every log call in this class is wrapped in an
        /// IsDebugEnabled check, so nothing is written unless debug level is on for this type. This
        /// holds for failures too: a caught exception leaves only a debug line, and the public
        /// methods show their outcome only through return values and ErrorCode.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// From here to CLIENTNOTSUPPORTED are the status strings. Some are reply texts the client
        /// sends back, which the switches compare with exact, case-sensitive matching. Others, such
        /// as ERRDATACONSTRUCTION, ERRSTARTCONNECTION, ERRMSGNULL and PDFACKFAILED, are only
        /// produced locally and stored in ErrorCode. Changing a reply value here without the client
        /// changing its text sends that reply into a switch's default branch.
        /// </summary>
        private const string DATACONSTRUCTERROR = "ERRDATACONSTRUCTION";
        private const string STARTCONNECTIONERROR = "ERRSTARTCONNECTION";
        private const string MESSAGENULLERROR = "ERRMSGNULL";
        private const string AUTHENTICATIONFAILED = "ERRAUTHFAILED";
        private const string ANOTHERTRANSACTIONRUNNING = "ANOTHERTRANSRUNNING";
        private const string CLIENTBUSY = "CLIENTBUSY";
        private const string CLIENTNOTAVAILABLE = "CLIENTNOTAVAILABLE";
        private const string CLIENTAVAILABLE = "CLIENTAVAILABLE";
        private const string TRANSTERMINATESIGNINGSESSIONFAILED = "TERMINATESIGNINGSESSIONFAIL";
        private const string TRANSTERMINATESIGNINGSESSIONSUCCESS = "TERMINATESIGNINGSESSIONSUCCESS";
        private const string SIGNINGSESSIONNOTRUNNING = "SIGNSESSIONNOTRUNNING";
        private const string TRANSHOMESCREENSETUPFAILED = "SETUPHOMESCREENFAIL";
        private const string TRANSHOMESCREENSETUPSUCCESS = "SETUPHOMESCREENSUCCESS";
        private const string TRANSTERMINATEHOMESCREENFAILED = "TERMINATEHOMESCREENFAIL";
        private const string TRANSTERMINATEHOMESCREENSUCCESS = "TERMINATEHOMESCREENSUCCESS";
        private const string HOMESCREENNOTRUNNING = "HOMESCREENNOTRUNNING";
        private const string NOTSUPPORTED = "NOTSUPPORTED";
        private const string TRANSPUSHPDFFAILED = "PUSHPDFFAIL";
        private const string TRANSPUSHPDFSUCCESS = "PUSHPDFSUCCESS";
        private const string PDFACKFAILED = "PDFACKFAILED";
        private const string RECEIPTRECEIVEDSUCCESS = "RECEIPTRECEIVEDSUCCESS";
        private const string TRANSSAVESIGNEDDOCFAILED = "SAVESIGNEDDOCFAIL";
        private const string TRANSSAVESIGNEDDOCSUCCESS = "SAVESIGNEDDOCSUCCESS";
        private const string TRANSRESUMESIGNINGSESSIONFAILED = "RESUMESIGNINGSESSIONFAIL";
        private const string TRANSRESUMESIGNINGSESSIONSUCCESS = "RESUMESIGNINGSESSIONSUCCESS";
        private const string TRANSCLOSESIGNINGSESSIONFAILED = "CLOSESIGNINGSESSIONFAIL";
        private const string TRANSCLOSESIGNINGSESSIONSUCCESS = "CLOSESIGNINGSESSIONSUCCESS";
        private const string CLIENTNOTSUPPORTED = "CLIENTNOTSUPPORTED";
        /// <summary>
        /// Transaction codes. Each one is written as the first ~-separated field of a message
        /// header, before the AuthID field; for example PushPDF starts its header with PUSHPDF,
        /// then ~, the authID and another ~. GenerateMessage or the home-screen code then adds the
        /// length prefix in front of the header.
        /// </summary>
        private const string CLIENTSTATUS = "1";
        private const string PUSHPDF = "2";
        private const string PROCEEDFORSIGNING = "3";
        private const string TERMINATESIGNINGSESSION = "4";
        private const string SETUPHOMESCREEN = "5";
        private const string TERMINATEHOMESCREEN = "6";
        private const string PDFRECEIVED = "7";
        private const string PDFREJECTED = "8";
        private const string SAVESIGNEDDOCUMENT = "SAVESIGNEDDOC";
        private const string RESUMESIGNINGSESSION = "RESUMESIGNINGSESSION";
        private const string CLOSESIGNINGSESSION = "CLOSESIGNINGSESSION";
        private const string FOLDER_NAME = "pDoc Pro SDK Server";
        /// <summary>
        /// Fixed UDP port for discovery and for the availability probe. GetClientStatus,
        /// SendBroadcast and SendMessageToSpecificIP all send to this port. The TCP transactions
        /// use the per-client _portNumber taken from SelectClient instead.
        /// </summary>
        private const int PORT_NUMBER = 22022;

        /// <summary>
        /// Represent when the transaction is completed.
        /// </summary>
        public event DocumentReceived docReceived;

        /// <summary>
        /// Represent when a Client is discovered.
        /// </summary>
        public event ClientDiscovered clientDiscovered;

        /// <summary>
        /// Result of the async operation.
        /// </summary>
        private IAsyncResult _asyncResult;

        /// <summary>
        /// Filepath of PDF Document
        /// </summary>
        private string _pdfFilePath;

        /// <summary>
        /// Document parameter file path.
        /// </summary>
        private string _parameterFilePath;

        /// <summary>
        /// Transaction type
        /// </summary>
        private ClientActionType _clientAction = ClientActionType.Signing;

        /// <summary>
        /// Gets or Sets the file path
        /// </summary>
        public string PDFFilePath
        {
            get
            {
                return _pdfFilePath;
            }

            // The path is stored unchecked. It is first validated by GetParameterAndPDFData when
            // PushPDF runs, and a missing or empty path then makes PushPDF return false. The same
            // value also names the document in the termination event raised by
            // TerminateSigningSession.
            set
            {
                _pdfFilePath = value;
            }
        }

        /// <summary>
        /// Gets or Sets document parameter file path
        /// </summary>
        public string ParameterFilePath
        {
            get
            {
                return _parameterFilePath;
            }

            // The file at this path is loaded, edited and saved back in place by
            // UpdateParameterFile during each PushPDF, so it must be writable. Sharing one
            // parameter file between two SigningClient instances means each push overwrites the
            // values the other wrote.
            set
            {
                _parameterFilePath = value;
            }
        }

        /// <summary>
        /// Gets or Sets transaction type
        /// </summary>
        public ClientActionType ClientAction
        {
            get
            {
                return _clientAction;
            }

            // The enum's integer value becomes the first ~-separated field of the payload built by
            // GetParameterAndPDFData, and the enum itself is copied into the Connection for
            // PushPDF. The field starts as Signing, so a push without setting this property sends
            // that type.
            set
            {
                _clientAction = value;
            }
        }

        /// <summary>
        /// Gets or Sets the sending time
        /// </summary>
        public string SendingTime
        {
            // Besides the caller, PushPDF writes this value: on a success reply it copies the time
            // recorded by the Connection. TerminateSigningSession then passes it as sentTime in
            // DocReceivedArgs, so a caller that sets it after a push replaces the value that
            // handlers will see.
            get
            {
                return _sendingTime;
            }

            set
            {
                _sendingTime = value;
            }
        }

        /// <summary>
        /// client identifier
        /// </summary>
        private string _clientIdentifier;

        /// <summary>
        /// friendlyName
        /// </summary>
        private string _friendlyName;

        /// <summary>
        /// deviceType
        /// </summary>
        private string _deviceType;

        /// <summary>
        /// licenceKey
        /// </summary>
        private string _licenceKey;

        /// <summary>
        /// client application type 
        /// </summary>
        private string _clientType;

        /// <summary>
        /// Port number for sending and receiving pdf
        /// </summary>
        private int _portNumber;

        /// <summary>
        /// signing session timeout
        /// </summary>
        private int _signingSessionTimeOut;

        /// <summary>
        /// PDF file length
        /// </summary>
        private int _pdfFileLength;

        /// <summary>
        /// sending time
        /// </summary>
        private string _sendingTime;

        /// <summary>
        /// Return VAL
        /// </summary>
        private bool _retVal;

        /// <summary>
        /// check for external signature pad
        /// </summary>
        private bool _checkForExternalPad;

        /// <summary>
        /// error code
        /// </summary>
        private string _errorCode = string.Empty;

        /// <summary>
        /// List Of Clients Info
        /// </summary>
        private ClientInfo[] _clientInfo;

        /// <summary>
        /// Gets Error code.
        /// </summary>
        public string ErrorCode
        {
            // Set by the transaction methods (PushPDF, SetupHomeScreen, the two terminate methods
            // and SetDocReceiptStatus) and cleared by them to empty once the send has been
            // attempted. GetListOfClients, SelectClient and GetClientStatus never touch it, so
            // after those calls it still holds the code from an earlier transaction. Read it right
            // after a false return.
            get { return _errorCode; }
        }

        /// <summary>
        /// screen details of client
        /// </summary>
        private ClientHomeScreen _clientHomeScreen;

        /// <summary>
        /// Constructor for SigningClient class
        /// </summary>
        public SigningClient()
        {

            // Sets up log4net only when nothing has configured the logging repository yet, reading
            // Log4Net.config from the folder of the executing assembly. A host that configures
            // logging before creating a SigningClient skips this block. Otherwise a missing file
            // makes the constructor throw FileLoadException, so the config file has to be shipped
            // next to this library.
            if (!log4net.LogManager.GetRepository().Configured)
            {
                string location = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                FileInfo fiConfigFile = new FileInfo(System.IO.Path.Combine(location, "Log4Net.config"));
                if (!fiConfigFile.Exists)
                {
                    throw new FileLoadException(String.Format("The configuration file {0} does not exist", fiConfigFile));
                }
                log4net.Config.XmlConfigurator.Configure(fiConfigFile);
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("********* PDOC PRO SERVER SDK SIGNINGCLIENT CONSTRUCTOR ********");
            }

            //Assigning default values 
            _portNumber = 0;
            // Until SelectClient runs, sends have an empty identifier and port 0 to work with.
            // GetClientStatus, for example, fails to parse the empty identifier as an IP address,
            // catches the error and reports NotAvailable.
            _clientIdentifier = string.Empty;
        }

        /// <summary>
        /// Destructor for SigningClient class
        /// </summary>
        ~SigningClient()
        {
            _portNumber = 0;
            _clientIdentifier = string.Empty;
        }

        /// <summary>
        /// Gets List of Client Informations
        /// </summary>
        /// <param name="AuthID">Authentication identifier. Get this value from the Configuration Setup.</param>
        /// <returns>List of clients </returns>
        public ClientInfo[] GetListOfClients(string AuthID,bool isAutomaticOriginator)
        {
            // Cleared first so that a missing file or an exception leaves the field null, matching
            // the null return, instead of keeping a previous list. This does not hold for one
            // case: when GetClientsInfo throws partway, it has already stored a partly filled
            // array in this field before the catch returns null.
            _clientInfo = null;
            try
            {

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: in GetListOfClients");
                }

                // The file is read from the machine-wide common application data folder, so every
                // user and process on the machine shares one client list. The same path is built
                // again in SendMessageToSpecificIP, so moving the file means changing both places.
                string configDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\ConfigurationData.xml";

                if (!File.Exists(configDataPath))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: GetListOfClients :: Unable to find the ConfigurationData.xml file in the common application path.");
                    }
                    return null;
                }

                //XPath to get device informations
                string clientsXPath = "pDocProInformation/System/Clients";

                XmlDocument doc = new XmlDocument();
                // With the resolver set to null, the load does not fetch DTDs or external entities
                // that the file refers to. Such a reference is then not resolved, so the file must
                // be plain XML.
                doc.XmlResolver = null;
                doc.Load(configDataPath);

                // GetClientsInfo returns null when the pDocProInformation/System/Clients node is
                // missing or has no children. The caller then gets the same null as for a missing
                // file, so a null result cannot tell an absent file from an empty list.
                _clientInfo = GetClientsInfo(doc, clientsXPath);

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Out GetListOfClients");
                }
                return _clientInfo;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GetListOfClients :: EXCEPTION = " + ex.Message);
                }
                // Any read, parse or number-conversion error ends here with a null result, so one
                // bad entry discards the whole list, not just that client.
                return null;
            }

        }

        /// <summary>
        /// Gets CLients Information from the ConfigurationData.xml file.
        /// </summary>
        /// <param name="xmlDoc">Xml document object.</param>
        /// <param name="clientsXPath">Xpath of clientinformation.</param>
        /// <returns>Clients Information.</returns>
        private ClientInfo[] GetClientsInfo(XmlDocument xmlDoc, string clientsXPath)
        {
            // Reads each child of the Clients node by position, not by element name, and chooses
            // the layout from the number of child elements: four, five or six. For example, a
            // client node with six children is read as identifier, friendly name, port, session
            // timeout, external pad flag and undetected flag, in that order. Reordering elements
            // in the file changes which field each value lands in, even if the element names stay
            // right.
            XmlNode xNode = xmlDoc.SelectSingleNode(clientsXPath);

            //Iterate the xml based on the select XPath
            if (xNode != null && xNode.HasChildNodes)
            {
                // The array is sized by every child node, comment nodes included. A child with no
                // children, or with any count other than four, five or six, leaves a null at its
                // index. For example, three clients plus one XML comment give an array of four
                // with a null in the comment's slot, so callers must skip null entries.
                _clientInfo = new ClientInfo[xNode.ChildNodes.Count];

                for (int i = 0; i < xNode.ChildNodes.Count; i++)
                {
                    XmlNode childNode = xNode.ChildNodes[i];

                    if (childNode.HasChildNodes)
                    {
                        // Five fields: identifier, friendly name, port, session timeout and
                        // external pad flag. The port and timeout are converted only when their
                        // text is non-empty, so a blank value leaves the ClientInfo default.
                        if (childNode.ChildNodes.Count == 5)
                        {
                            _clientInfo[i] = new ClientInfo();
                            _clientInfo[i].ClientIdentifier = childNode.ChildNodes[0].InnerText.Trim();
                            _clientInfo[i].FriendlyName = childNode.ChildNodes[1].InnerText.Trim();

                            if (!string.IsNullOrEmpty(childNode.ChildNodes[2].InnerText))
                            {
                                // Convert.ToInt32 throws on text that is not a number, such as
                                // 22a. The exception is not caught here; it reaches
                                // GetListOfClients, which then returns null for the whole list.
                                _clientInfo[i].PortNumber = Convert.ToInt32(childNode.ChildNodes[2].InnerText.Trim());
                            }
                            if (!string.IsNullOrEmpty(childNode.ChildNodes[3].InnerText))
                            {
                                _clientInfo[i].SigningSessionTimeOut = Convert.ToInt32(childNode.ChildNodes[3].InnerText.Trim());
                            }
                            // Only the exact text True, after trimming, turns the pad flag on. The
                            // values true, TRUE or 1 all leave it false. UpdateParameterFile
                            // writes the flag with bool.ToString, which produces True, so values
                            // that this class writes itself read back correctly.
                            if (childNode.ChildNodes[4].InnerText.Trim() == "True")
                            {
                                _clientInfo[i].CheckForExternalPad = true;
                            }
                            else
                            {
                                _clientInfo[i].CheckForExternalPad = false;
                            }
                        }
                        else if (childNode.ChildNodes.Count == 4)
                        {
                            // Four fields have no friendly name: identifier, port, session timeout
                            // and pad flag. FriendlyName keeps its default, and the indexes shift
                            // down by one compared with the five-field layout.
                            _clientInfo[i] = new ClientInfo();
                            _clientInfo[i].ClientIdentifier = childNode.ChildNodes[0].InnerText.Trim();
                            if (!string.IsNullOrEmpty(childNode.ChildNodes[1].InnerText))
                            {
                                _clientInfo[i].PortNumber = Convert.ToInt32(childNode.ChildNodes[1].InnerText.Trim());
                            }
                            if (!string.IsNullOrEmpty(childNode.ChildNodes[2].InnerText))
                            {
                                _clientInfo[i].SigningSessionTimeOut = Convert.ToInt32(childNode.ChildNodes[2].InnerText.Trim());
                            }
                            // In this layout the text is compared without trimming, so a value
                            // with spaces around True counts as false.
                            if (childNode.ChildNodes[3].InnerText == "True")
                            {
                                _clientInfo[i].CheckForExternalPad = true;
                            }
                            else
                            {
                                _clientInfo[i].CheckForExternalPad = false;
                            }
                        }
                        else if (childNode.ChildNodes.Count == 6)
                        {
                            // Six fields add an undetected-client flag after the five-field
                            // layout; the first five positions are read as in the five-field case.
                            _clientInfo[i] = new ClientInfo();
                            _clientInfo[i].ClientIdentifier = childNode.ChildNodes[0].InnerText.Trim();
                            _clientInfo[i].FriendlyName = childNode.ChildNodes[1].InnerText.Trim();

                            if (!string.IsNullOrEmpty(childNode.ChildNodes[2].InnerText))
                            {
                                _clientInfo[i].PortNumber = Convert.ToInt32(childNode.ChildNodes[2].InnerText.Trim());
                            }
                            if (!string.IsNullOrEmpty(childNode.ChildNodes[3].InnerText))
                            {
                                _clientInfo[i].SigningSessionTimeOut = Convert.ToInt32(childNode.ChildNodes[3].InnerText.Trim());
                            }
                            if (childNode.ChildNodes[4].InnerText == "True")
                            {
                                _clientInfo[i].CheckForExternalPad = true;
                            }
                            else
                            {
                                _clientInfo[i].CheckForExternalPad = false;
                            }
                            // This flag matches lowercase true, while the pad flag above needs
                            // True. Any other text, including True, leaves UndetectedClient at its
                            // default. Convert.ToBoolean then always receives true here, so the
                            // flag can only ever be set, never explicitly cleared.
                            if (childNode.ChildNodes[5].InnerText == "true")
                            {
                                _clientInfo[i].UndetectedClient = Convert.ToBoolean(childNode.ChildNodes[5].InnerText.Trim());
                            }

                        }
                    }
                }
            }
            // The same array is kept in _clientInfo and returned, so GetListOfClients and this
            // method hand back one shared instance; changing an entry through the returned array
            // also changes the copy the class holds.
            return _clientInfo;
        }

        /// <summary>
        /// Select client, based on which the remaining operation happens.
        /// If not specified, signing session will happen for a defined timeout
        /// with the client that resonds first.
        /// </summary>
        /// <param name="clientInfo">Information of the client</param>
        public void SelectClient(ClientInfo clientInfo)
        {
            try
            {
                // Copies identifier, friendly name, device type, licence key, port, timeout and
                // pad flag all at once. All later sends then target this client until SelectClient
                // is called again. A null argument only logs and keeps the previous selection, so
                // the caller gets no sign that nothing changed. Nothing is validated here: a bad
                // identifier or port shows up only when a later call fails.
                if (clientInfo != null)
                {
                    _clientIdentifier = clientInfo.ClientIdentifier;
                    _friendlyName = clientInfo.FriendlyName;
                    _deviceType = clientInfo.DeviceType;
                    _licenceKey = clientInfo.LicenceKey;
                    _portNumber = clientInfo.PortNumber;
                    _signingSessionTimeOut = clientInfo.SigningSessionTimeOut;
                    _checkForExternalPad = clientInfo.CheckForExternalPad;
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: ClientIdentifier should not be empty.");
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug(ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets the Client availablity
        /// </summary>
        /// <param name="AuthID"></param>
        /// <returns>enum value</returns>
        public ClientStatus GetClientStatus(string AuthID)
        {
            // Checks availability in two stages. First a UDP probe to the client's discovery port
            // must get back, within five seconds, a reply that contains the identifier. Only then
            // a TCP transaction asks the client whether it is free or busy. A failure anywhere
            // returns NotAvailable, never an exception, and AuthID goes only into the TCP header.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: in GetClientStatus");
            }
            ClientStatus clientStatus = ClientStatus.NotAvailable;
            try
            {
                // This socket is bound locally to the selected client's port number; with port 0,
                // before any selection, the operating system picks a free port. If that local port
                // is already in use on this machine, the constructor throws, and the outer catch
                // reports NotAvailable without sending anything.
                UdpClient udpClient = new UdpClient(_portNumber);

                try
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: GetClientStatus :: Before calling UDP for getting Client status.");
                    }
                    // _clientIdentifier must be an IP address literal, because IPAddress.Parse
                    // does not resolve host names. A name such as a computer name throws here, and
                    // the inner catch returns NotAvailable.
                    IPEndPoint clientAddr = new IPEndPoint(IPAddress.Parse(_clientIdentifier), PORT_NUMBER);
                    Byte[] bytes = Encoding.UTF8.GetBytes("PDOC");
                    udpClient.Send(bytes, bytes.Length, clientAddr);
                    // Receive replaces this endpoint with the address of whoever actually
                    // answered. The Any address only sets the address family, so the reply is
                    // accepted from any sender.
                    IPEndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Any, PORT_NUMBER);
                    // After five seconds without a datagram, Receive throws a SocketException. The
                    // catch below turns that into NotAvailable, so an offline client makes this
                    // call take about five seconds.
                    udpClient.Client.ReceiveTimeout = 5000;
                    byte[] data = udpClient.Receive(ref remoteIpEndPoint);
                    string messageString = Encoding.UTF8.GetString(data);
                    // The reply only has to contain the identifier text somewhere. A reply shaped
                    // like the PDOC:identifier:port messages that Receive parses passes, and so
                    // does any reply that happens to include the same characters.
                    if (messageString.Contains(_clientIdentifier))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: GetClientStatus :: Client is available using UDP.");
                        }
                        clientStatus = ClientStatus.Available;
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: GetClientStatus :: Unable to get the client identifier info from the UDP data = " + messageString);
                        }
                        clientStatus = ClientStatus.NotAvailable;
                        udpClient.Close();
                        return clientStatus;
                    }
                    udpClient.Close();
                }
                catch (Exception ex)
                {
                    // A timeout, a parse failure of the identifier or a send error all end here
                    // with NotAvailable. In these cases the TCP stage never runs.
                    clientStatus = ClientStatus.NotAvailable;
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: GetClientStatus :: Client with identifier " + _clientIdentifier + " not available using UDP. EXCEPTION = " + ex.Message);
                    }
                    udpClient.Close();
                    return clientStatus;
                }


                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GetClientStatus :: Before calling TCP communication.");
                }
                // The header is CLIENTSTATUS, then ~, AuthID and ~, followed by the literal
                // payload CheckForBusy. GenerateMessage puts the 4-byte total length in front. If
                // it fails it returns null, which is passed on as it is to StartConnection.
                byte[] messagetodevice = GenerateMessage(Encoding.UTF8.GetBytes(CLIENTSTATUS + "~" + AuthID + "~"), Encoding.UTF8.GetBytes("CheckForBusy"));

                bool retVal = false;
                Connection connect = new Connection();
                connect._messageReceived = string.Empty;
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GetClientStatus :: Before calling StartConnection");
                }
                // The same _portNumber that the UDP socket was bound to locally is used here as
                // the remote TCP port. This call has no polling loop after it, so only a reply
                // that is already stored when StartConnection returns is seen; a slower reply
                // leaves the status at NotAvailable.
                retVal = connect.StartConnection(messagetodevice, _clientIdentifier, _portNumber);
                if (messagetodevice != null)
                {
                    messagetodevice = null;
                }
                // A successful connection with an empty reply sets the status back to
                // NotAvailable, whatever the UDP probe found, because only the two known replies
                // change it.
                if (retVal)
                {
                    clientStatus = ClientStatus.NotAvailable;
                    if (!string.IsNullOrEmpty(connect._messageReceived))
                    {
                        if (connect._messageReceived == CLIENTAVAILABLE)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: GetClientStatus :: Client available status received.");
                            }
                            clientStatus = ClientStatus.Available;
                        }
                        else if (connect._messageReceived == CLIENTBUSY)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: GetClientStatus :: Client busy status received.");
                            }
                            clientStatus = ClientStatus.Busy;
                        }
                        else
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: GetClientStatus :: Client status other than Busy or available is = " + connect._messageReceived);
                            }
                            clientStatus = ClientStatus.NotAvailable;
                        }
                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: GetClientStatus :: StartConnection Failed");
                    }
                    clientStatus = ClientStatus.NotAvailable;
                }
                // Each call makes its own Connection and drops it here, so no reply string carries
                // over into a later status check.
                connect._messageReceived = string.Empty;
                connect = null;
            }

            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GetClientStatus :: EXCEPTION = " + ex.Message);
                }
                clientStatus = ClientStatus.NotAvailable;
            }


            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: Out GetClientStatus");
            }
            return clientStatus;
        }

        /// <summary>
        /// Starts UDP Listening 
        /// </summary>
        private void StartListening()
        {
            // Starts one asynchronous receive on _udp and returns at once. Receive starts the next
            // receive after it has handled each datagram, so a single call keeps the loop going
            // until an exception inside Receive ends it.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: In StartListening");
            }
            _asyncResult = _udp.BeginReceive(Receive, new object());
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: Out StartListening");
            }
        }

        /// <summary>
        /// Receive the message from UDP
        /// </summary>
        /// <param name="ar"></param>
        private void Receive(IAsyncResult ar)
        {
            // Runs as the completion callback of BeginReceive, on a thread chosen by the socket's
            // asynchronous machinery, not on the caller's thread. Handlers of clientDiscovered
            // therefore run on that thread too, and UI code must marshal back to its own thread. A
            // handler that takes a long time delays the next receive.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: In Receive");
            }
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: Before calling IPEndPoint");
                }
                IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: Before calling UDP EndReceive");
                }
                // EndReceive finishes the pending receive and fills ip with the sender's address
                // and port. It throws if the socket was closed in the meantime; the catch below
                // then ends the loop.
                byte[] bytes = _udp.EndReceive(ar, ref ip);

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: Before getting port number");
                }
                ip.Port.ToString();

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: Before getting message");
                }
                string message = Encoding.UTF8.GetString(bytes);

                // An empty datagram is only logged; it still goes through the checks below. It
                // contains no PDOC text, so no event is raised, and listening restarts as normal.
                if (string.IsNullOrEmpty(message))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: Receive :: Empty message received from UDP client.");
                    }
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: message received from UDP client = " + message);
                }
                // A bare PDOC, which is the probe itself and can come back to this socket, is
                // skipped. Only messages that carry PDOC and also more text are parsed. Fields are
                // split on colons: for example PDOC:id:5000:Desk gives identifier id, port 5000
                // and friendly name Desk. Port text that is not a number throws in
                // Convert.ToInt32.
                if (message != ("PDOC") && message.Contains("PDOC"))
                {
                    var messageArray = message.Split(':');
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: Receive :: client identifier received from UDP Client = " + messageArray[1]);
                    }
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: Receive :: Port number received from UDP Client = " + messageArray[2]);
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: Receive :: Before calling clientDiscovered event.");
                    }

                    // A reply with three fields carries no friendly name. In every layout the
                    // event gets a fixed session timeout of 10 and the pad check turned off; the
                    // values from the configuration file are not used here.
                    if (messageArray.Length == 3)
                    {
                        //filling the arguments needed for event handler
                        clientDiscovered(this, new ClientDiscoveredArgs()
                        {
                            clientIdentifier = messageArray[1],
                            portNumber = Convert.ToInt32(messageArray[2]),
                            signingSessionTimeOut = 10,
                            checkForSignaturePad = false,
                        });
                    }
                    else if (messageArray.Length == 4)
                    {
                        // Characters that Windows does not allow in file names are replaced with %
                        // before the name reaches handlers, so a name sent as Desk/1 shows up as
                        // Desk%1.
                        messageArray[3] = RemoveSpecialCharacters(messageArray[3]);
                        var eventArgs = new ClientDiscoveredArgs()
                        {
                            clientIdentifier = messageArray[1],
                            portNumber = Convert.ToInt32(messageArray[2]),
                            friendlyName = messageArray[3],
                            signingSessionTimeOut = 10,
                            checkForSignaturePad = false,

                        };
                        //filling the arguments needed for event handler
                        clientDiscovered(this, eventArgs);
                    }
                    else if (messageArray.Length == 6)
                    {
                        // Six fields add the device type in the fifth position and the licence key
                        // in the sixth. Replies with five, seven or more fields match none of the
                        // three layouts and raise no event, though listening still restarts.
                        messageArray[3] = RemoveSpecialCharacters(messageArray[3]);
                        //filling the arguments needed for event handler
                        clientDiscovered(this, new ClientDiscoveredArgs()
                        {
                            clientIdentifier = messageArray[1],
                            portNumber = Convert.ToInt32(messageArray[2]),
                            friendlyName = messageArray[3],
                            deviceType = messageArray[4],
                            licenceKey = messageArray[5],
                            signingSessionTimeOut = 10,
                            checkForSignaturePad = false,
                        });
                    }
                }

                // Listening is restarted only on this path. If parsing or a clientDiscovered
                // handler throws, the catch below logs the error without restarting, and no more
                // replies are received until DiscoverClients or DiscoverManualClients is called
                // again.
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: Before calling StartListening");
                }
                //Restart listening for udp data packages
                StartListening();
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Out Receive");
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Receive :: EXCEPTION = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Discover Clients
        /// </summary>
        public void DiscoverClients()
        {
            // Sends the PDOC probe first directly to each client marked as undetected in the
            // configuration file, then to the broadcast address of the local subnet, and then
            // starts listening on the same socket; replies are reported through clientDiscovered.
            // Each sending helper catches its own errors, so a missing configuration file still
            // lets the broadcast go out. Replies that arrive before the receive starts wait in the
            // socket's buffer.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: In DiscoverClients");
            }
            try
            {

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: Before calling SendMessageToSpecificIP");
                }
                SendMessageToSpecificIP("PDOC");

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: Before calling SendBroadcast");
                }
                SendBroadcast("PDOC");

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: Before calling StartListening");
                }
                //Start listening for client reply
                StartListening();
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Out DiscoverClients");
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: EXCEPTION = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Discover Manual Clients
        /// </summary>
        public void DiscoverManualClients()
        {
            // Works like DiscoverClients but without the broadcast, so only Client entries that
            // have an UnDetectedClient element are probed. Replies still arrive through Receive
            // and clientDiscovered, so any client that answers on the shared socket is reported.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: In DiscoverClients");
            }
            try
            {

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: Before calling SendMessageToSpecificIP");
                }
                SendMessageToSpecificIP("PDOC");

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: Before calling SendBroadcast");
                }

                //Start listening for client reply
                StartListening();
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: Out DiscoverClients");
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: DiscoverClients :: EXCEPTION = " + ex.Message);
                }
            }
        }

        private string ReturnSubnetmask(string ipaddress)
        {
            IPAddress selectedAddress = IPAddress.Parse(ipaddress);

            foreach (NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (selectedAddress.Equals(unicastIPAddressInformation.Address))
                        {
                            return unicastIPAddressInformation.IPv4Mask.ToString();
                        }
                    }
                }
            }
            return "0.0.0.0";
        }

        /// <summary>
        /// Send Broadcast message to client
        /// </summary>
        /// <param name="message"></param>
        private void SendBroadcast(string message)
        {
            try
            {

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: In SendBroadcast");
                }

                IPAddress broadcastAddress;
                try
                {
                    // This throwaway datagram socket exists only to learn which local address the
                    // operating system would route from; the using block disposes it before the
                    // broadcast is sent. If no route exists, Connect throws, the catch below logs
                    // it, and no broadcast is sent.
                    using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
                    {
                        // The address only picks the local interface; nothing is sent to it. The
                        // calling program's appSettings may point it elsewhere.
                        socket.Connect(ConfigurationManager.AppSettings["BroadcastProbeAddress"] ?? "10.0.0.1", 65530);
                        // LocalEndPoint holds the local address chosen for that route. It is the
                        // only thing kept from this socket, and its mask decides the subnet being
                        // broadcast to.
                        IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                        string localIpAddress = endPoint.Address.ToString();
                        string subnetmask = ReturnSubnetmask(localIpAddress);

                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SendBroadcast ::  Subnetmask = " + subnetmask);
                        }

                        IPAddress ipAdress = IPAddress.Parse(localIpAddress);
                        IPAddress subnetMask = IPAddress.Parse(subnetmask);
                        byte[] broadcastIPBytes = new byte[4];
                        byte[] notSubnet = new byte[4];

                        // The broadcast address is the local address with every host bit set: each
                        // byte is the address byte OR the inverted mask byte. For example, an
                        // address byte of 20 under a mask byte of 0 gives 20 OR 255 = 255, while a
                        // mask byte of 255 inverts to 0 and keeps the address byte unchanged.
                        for (int i = 0; i < 4; i++)
                        {
                            notSubnet[i] = (byte)~subnetMask.GetAddressBytes().ElementAt(i);
                            broadcastIPBytes[i] = (byte)(ipAdress.GetAddressBytes().ElementAt(i) | notSubnet[i]);
                        }
                        broadcastAddress = new IPAddress(broadcastIPBytes);
                    }

                    string broadcast = broadcastAddress.ToString();
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SendBroadcast ::  Broadcast IP = " + broadcast);
                    }

                    // The probe goes to the fixed discovery port on the computed broadcast
                    // address, from the shared _udp socket so that replies come back to where
                    // StartListening receives.
                    IPEndPoint ep = new IPEndPoint(broadcastAddress, PORT_NUMBER);
                    byte[] d = Encoding.UTF8.GetBytes(message);
                    // Sending to a broadcast address needs this option; without it the socket
                    // rejects the send with an exception, which the catch below would only log.
                    _udp.EnableBroadcast = true;

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SendBroadcast ::  Before sending broadcast message to the client");
                    }
                    //Send the broadcast data out... only one data packet will be send.
                    _udp.Send(d, d.Length, ep);

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: Out SendBroadcast");
                    }
                }

                catch (Exception ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SendBroadcast :: EXCEPTION = " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: SendBroadcast :: EXCEPTION = " + ex.Message);
                }
            }
        }

        private void SendMessageToSpecificIP(string message)
        {
            try
            {
                // Sends the probe straight to every Client element that has an UnDetectedClient
                // child, using the text of its Name element as the address. A missing file, a
                // Client without a Name, or a Name that is not an IP literal throws. The single
                // catch then stops all remaining sends, so a bad entry also skips every entry
                // after it.
                string configDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\pDoc Pro SDK Server\ConfigurationData.xml";

                List<string> Ipadresses = new List<string>();
                XDocument doc = XDocument.Load(configDataPath);
                // Only the presence of UnDetectedClient counts here; its text, true or false, is
                // not read. This differs from GetClientsInfo, which sets UndetectedClient only
                // when the text is true.
                var udf = doc.Descendants("Client").Where(client => client.Element("UnDetectedClient") != null);
                foreach (var r in udf)
                {
                    Ipadresses.Add(r.Element("Name").Value);
                }

                foreach (string ips in Ipadresses)
                {
                    // The first address that this machine's host name resolves to is compared as
                    // text with each listed entry, and an entry equal to it is skipped, so this
                    // host does not probe itself. Only an exact string match is skipped; the same
                    // host listed under another of its addresses is still probed.
                    string clientMachineName = System.Net.Dns.GetHostName();
                    string clientIp = System.Net.Dns.GetHostByName(clientMachineName).AddressList[0].ToString();
                    if (clientIp != ips)
                    {
                        IPEndPoint clientAddr = new IPEndPoint(IPAddress.Parse(ips), PORT_NUMBER);
                        Byte[] bytes = Encoding.UTF8.GetBytes(message);
                        _udp.EnableBroadcast = true;
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SendMessageToSpecificIP ::  Before sending  message to specific client");
                        }
                        _udp.Send(bytes, bytes.Length, clientAddr);
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: SendMessageToSpecificIP :: EXCEPTION = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Start DocumentSigning on the specified client.
        /// </summary>
        /// <param name="authID"></param>
        /// <returns>Returns TRUE if PDF File is successfully pushed to the client. FALSE if not pushed successfully.</returns>
        public bool PushPDF(string authID)
        {
            // Builds the payload from the PDF and parameter files, frames it, and sends it over a
            // new Connection that gets copies of all the selected client's details. It then polls
            // once a second for up to sixty seconds for a reply and maps the reply to true or an
            // ErrorCode. When the files are missing or unreadable, it returns false before any
            // code is set, so ErrorCode keeps whatever the previous call left there.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: in PushPDF");
            }
            try
            {

                //Gets the transactionData which comprises of the parameter and PDF file.
                byte[] transactionData = GetParameterAndPDFData();
                if (transactionData == null)
                {
                    return false;
                }

                //Gets the final message byte blob which comprises of Transaction type, Transaction name, Transaction ID and Transaction Data.
                byte[] messagetodevice = GenerateMessage(Encoding.UTF8.GetBytes(PUSHPDF + "~" + authID + "~"), transactionData);

                if (messagetodevice == null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: PushPDF :: Data construct error");
                    }
                    _errorCode = DATACONSTRUCTERROR;

                    if (transactionData != null)
                    {
                        transactionData = null;
                    }
                    return false;
                }
                if (transactionData != null)
                {
                    transactionData = null;
                }

                // The Connection gets its own copies of the client and file details. Strings and
                // numbers are copied by value or are immutable, so calling SelectClient or
                // changing properties afterwards does not alter this transaction.
                Connection connect = new Connection();
                connect._SendingFileName = System.IO.Path.GetFileName(_pdfFilePath);
                connect._SendingPDFFilePath = _pdfFilePath;
                // _pdfFileLength is set by GetParameterAndPDFData, which ran above, so this
                // assignment must stay after that call or the Connection receives the size of the
                // previous push.
                connect._pdfFileLength = _pdfFileLength;
                connect._clientIdentifier = _clientIdentifier.Trim();
                connect._friendlyName = _friendlyName;
                connect._deviceType = _deviceType;
                connect._licenceKey = _licenceKey;
                connect._portNumber = _portNumber.ToString();
                connect._authID = authID;
                connect._sendingTime = _sendingTime;
                connect._signingSessionTimeOut = _signingSessionTimeOut;
                connect._clientAction = _clientAction;

                _retVal = false;
                // Subscribes to document received callback.
                connect.docReceived += new DocumentReceived(connect_docReceived);

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: PushPDF :: Before calling StartConnection");
                }
                //Initialize the socket communication
                _retVal = connect.StartConnection(messagetodevice, _clientIdentifier.Trim(), _portNumber);

                // The loop ends as soon as the Connection has stored any reply, so the reply is
                // written on another thread while this one sleeps. With no reply, the call blocks
                // the caller's thread for about sixty seconds before reporting ERRMSGNULL, so
                // avoid calling it from a UI thread.
                if (_retVal)
                {
                    //Wait up to 60 seconds for the client's response.
                    if (string.IsNullOrEmpty(connect._messageReceived))
                    {
                        int cntr = 0;
                        do
                        {
                            Thread.Sleep(1000);
                            cntr++;
                        } while (string.IsNullOrEmpty(connect._messageReceived) && cntr < 60);
                    }
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: PushPDF :: After calling StartConnection");
                }

                if (messagetodevice != null)
                {
                    messagetodevice = null;
                }

                // Cleared after the send, so each outcome below starts from an empty code and a
                // success returns with ErrorCode empty.
                _errorCode = string.Empty;

                if (!_retVal)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: PushPDF :: Connection with the specified client is not established.");
                    }

                    _errorCode = STARTCONNECTIONERROR;
                    return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(connect._messageReceived))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: PushPDF :: No response received from the Client");
                        }
                        _errorCode = MESSAGENULLERROR;
                        return false;
                    }

                    // The reply is compared exactly with each code. Text that matches none of them
                    // goes to the default branch and reports PUSHPDFFAIL, the same as an explicit
                    // failure reply, so the two cases cannot be told apart afterwards.
                    switch (connect._messageReceived)
                    {
                        case TRANSPUSHPDFSUCCESS:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: PDF pushed successfully to the Client");
                            }
                            // On success, the time recorded by the Connection replaces this
                            // class's sending time. A later TerminateSigningSession reports it as
                            // sentTime.
                            _sendingTime = connect._sendingTime;
                            return true;
                        case CLIENTNOTAVAILABLE:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Client not available");
                            }
                            _errorCode = CLIENTNOTAVAILABLE;
                            return false;
                        case CLIENTBUSY:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Client is busy");
                            }
                            _errorCode = CLIENTBUSY;
                            return false;
                        case AUTHENTICATIONFAILED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Supplied AuthenticationID mismatched with the Client AuthenticationID");
                            }
                            _errorCode = AUTHENTICATIONFAILED;
                            return false;
                        case ANOTHERTRANSACTIONRUNNING:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Another transaction running in the Client");
                            }
                            _errorCode = ANOTHERTRANSACTIONRUNNING;
                            return false;
                        case TRANSPUSHPDFFAILED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Failed to Push PDF to the Client");
                            }
                            _errorCode = TRANSPUSHPDFFAILED;
                            return false;
                        case CLIENTNOTSUPPORTED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Client not supported.");
                            }
                            _errorCode = CLIENTNOTSUPPORTED;
                            return false;
                        default:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: PushPDF :: Failed to Push PDF to the Client");
                            }
                            _errorCode = TRANSPUSHPDFFAILED;
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("PushPDF EXCEPTION = " + ex.Message);
                }
                // Any exception, for example from Trim on a null identifier after SelectClient was
                // given a ClientInfo without one, is reported as PUSHPDFFAIL, not as a connection
                // error.
                _errorCode = TRANSPUSHPDFFAILED;
                return false;
            }
        }

        /// <summary>
        /// Used to Setup Home screen.
        /// </summary>
        /// <param name="clientScreen"></param>
        /// <returns></returns>
        public bool SetupHomeScreen(ClientHomeScreen clientScreen, string AuthID)
        {
            // Sends one of three home-screen layouts. All share a header of SETUPHOMESCREEN,
            // AuthID, scroll bar type and scroll bar width, each followed by ~, and they differ in
            // what comes after it. The information screen goes through GenerateMessage and does
            // not poll; images and video build their own length-prefixed blob and poll for up to
            // sixty seconds. A null clientScreen throws on the first check and is reported as
            // SETUPHOMESCREENFAIL.
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: in SetupHomeScreen");
            }
            try
            {
                Connection connection = new Connection();

                // Scroll-bar settings are read through this field below.
                _clientHomeScreen = clientScreen;

                if (clientScreen.screenType == HomeScreenType.InformationScreen)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Information screen selected.");
                    }

                    // The scroll bar type is sent as its integer value and the width as its text,
                    // so a type of 1 and a width of 20 produce ~1~20~ after the AuthID field.
                    byte[] sendingAuthid = Encoding.UTF8.GetBytes(SETUPHOMESCREEN + "~" + AuthID + "~" + ((Int32)_clientHomeScreen.ScrollBarType).ToString() + "~" + _clientHomeScreen.ScrollBarWidth + "~");
                    byte[] dataBlob = Encoding.UTF8.GetBytes(((int)clientScreen.screenType) + "~0~" + clientScreen.Password + "~0~0~");//clientType(information/image/video),imageduration,adminpassword,imagecount,videoplayerflag

                    byte[] copyArr = null;
                    copyArr = new byte[dataBlob.Length];
                    Array.Copy(dataBlob, 0, copyArr, 0, dataBlob.Length);

                    // Unlike the image and video branches, this branch frames through
                    // GenerateMessage, which adds the 4-byte length prefix; a null result is
                    // reported as ERRDATACONSTRUCTION.
                    byte[] transactionData = GenerateMessage(sendingAuthid, copyArr);
                    if (transactionData == null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Data construct error");
                        }
                        _errorCode = DATACONSTRUCTERROR;

                        if (sendingAuthid != null)
                        {
                            sendingAuthid = null;
                        }
                        if (dataBlob != null)
                        {
                            dataBlob = null;
                        }
                        if (copyArr != null)
                        {
                            copyArr = null;
                        }
                        return false;
                    }

                    if (sendingAuthid != null)
                    {
                        sendingAuthid = null;
                    }
                    if (dataBlob != null)
                    {
                        dataBlob = null;
                    }
                    if (copyArr != null)
                    {
                        copyArr = null;
                    }
                    _retVal = false;

                    //Initialize the socket communication
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before calling StartConnection for HomeScreen setup (INFORMATION SCREEN)");
                    }
                    // No polling follows in this branch, so only a reply already stored when
                    // StartConnection returns is seen. A slower client makes this branch report
                    // ERRMSGNULL even if the setup worked.
                    _retVal = connection.StartConnection(transactionData, _clientIdentifier, _portNumber);

                    if (transactionData != null)
                    {
                        transactionData = null;
                    }
                }
                else if (clientScreen.screenType == HomeScreenType.Images)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Images selected.");
                    }
                    // The header ends with the image count. The client then expects exactly that
                    // many image records after it. A null ImageList throws here, and the call then
                    // fails with SETUPHOMESCREENFAIL.
                    byte[] headerMessage = Encoding.UTF8.GetBytes(SETUPHOMESCREEN + "~" + AuthID + "~" + ((Int32)_clientHomeScreen.ScrollBarType).ToString() + "~" + _clientHomeScreen.ScrollBarWidth + "~" + ((int)clientScreen.screenType)
                                           + "~" + clientScreen.ImageDuration + "~" + clientScreen.Password + "~" + clientScreen.ImageList.Length + "~");

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before getting Images size.");
                    }
                    // The first pass works out the blob size. Each image needs 4 bytes of name
                    // length, the name, 4 bytes of file length, the file, and 4 more bytes for the
                    // record's own length prefix. For example, a 5-byte name and a 1000-byte file
                    // need 4 + 5 + 4 + 1000 + 4 = 1017 bytes.
                    int imagesLength = 0;
                    foreach (string imageName in clientScreen.ImageList)
                    {
                        byte[] fileNameByte = Encoding.UTF8.GetBytes(Path.GetFileName(imageName));
                        imagesLength = imagesLength + BitConverter.GetBytes(fileNameByte.Length).Length + fileNameByte.Length;


                        // Each image file is read in both passes. The files must stay unchanged
                        // until the second pass finishes, or the copied bytes no longer match the
                        // size computed here and the block copies fail with an exception.
                        byte[] fileStream = File.ReadAllBytes(imageName);
                        imagesLength = imagesLength + (fileStream.Length) + (BitConverter.GetBytes(fileStream.Length)).Length;

                        //to add 4 more byte because the length of every image added at different index seperately                  
                        imagesLength += 4;
                        fileNameByte = null;
                    }

                    int startingIndex = 0;
                    byte[] dataBlob = new byte[headerMessage.Length + imagesLength]; // insted of 4 each images contains image seperate length and image name
                    // Layout after the header: for each image, [4-byte record length][4-byte name
                    // length][name bytes][4-byte file length][file bytes], in the order of
                    // ImageList. Only the file name is sent, not its folder.
                    System.Buffer.BlockCopy(headerMessage, 0, dataBlob, startingIndex, headerMessage.Length);
                    startingIndex += headerMessage.Length;

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before adding image(s) data to the blob.");
                    }
                    foreach (string imageName in clientScreen.ImageList)
                    {
                        byte[] fileNameByte = Encoding.UTF8.GetBytes(Path.GetFileName(imageName));
                        byte[] fileNameLength = BitConverter.GetBytes(fileNameByte.Length);

                        byte[] fileStream = File.ReadAllBytes(imageName);
                        byte[] fileLengthLength = BitConverter.GetBytes(fileStream.Length);

                        // Create a new image byte array with length, name and image data
                        byte[] imageData = new byte[fileNameLength.Length + fileNameByte.Length + fileLengthLength.Length + fileStream.Length];
                        int index = 0;
                        System.Buffer.BlockCopy(fileNameLength, 0, imageData, index, fileNameLength.Length);
                        index += fileNameLength.Length;
                        System.Buffer.BlockCopy(fileNameByte, 0, imageData, index, fileNameByte.Length);
                        index += fileNameByte.Length;
                        System.Buffer.BlockCopy(fileLengthLength, 0, imageData, index, fileLengthLength.Length);
                        index += fileLengthLength.Length;
                        System.Buffer.BlockCopy(fileStream, 0, imageData, index, fileStream.Length);
                        index += fileStream.Length;

                        //Length of added image byte array
                        byte[] imageDataLength = BitConverter.GetBytes(imageData.Length);
                        System.Buffer.BlockCopy(imageDataLength, 0, dataBlob, startingIndex, imageDataLength.Length);
                        startingIndex += imageDataLength.Length;
                        //Added the data to new dataBlob
                        System.Buffer.BlockCopy(imageData, 0, dataBlob, startingIndex, imageData.Length);
                        startingIndex += imageData.Length;

                        fileNameByte = null;
                        imageData = null;
                        imageDataLength = null;
                    }
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: After adding image(s) data to the blob.");
                    }

                    // A 4-byte prefix holding the length of everything after it wraps the whole
                    // blob, the same framing that GenerateMessage applies elsewhere. For a 40-byte
                    // header and one 1017-byte image entry that is 1057, and 1061 bytes are sent
                    // in all.
                    byte[] finalDatablobLength = BitConverter.GetBytes(dataBlob.Length);
                    byte[] sendingData = new byte[dataBlob.Length + finalDatablobLength.Length];

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before adding image data to the sending blob.");
                    }
                    startingIndex = 0;
                    System.Buffer.BlockCopy(finalDatablobLength, 0, sendingData, startingIndex, finalDatablobLength.Length);
                    startingIndex += finalDatablobLength.Length;
                    System.Buffer.BlockCopy(dataBlob, 0, sendingData, startingIndex, dataBlob.Length);

                    if (finalDatablobLength != null)
                    {
                        finalDatablobLength = null;
                    }
                    if (dataBlob != null)
                    {
                        dataBlob = null;
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before calling StartConnection for HomeScreen setup (IMAGES)");
                    }
                    _retVal = connection.StartConnection(sendingData, _clientIdentifier, _portNumber);

                    // Polls once a second for up to sixty seconds for the reply, as PushPDF does,
                    // so a large image set can still be confirmed by the client after the send
                    // returns.
                    if (_retVal)
                    {
                        //Wait up to 60 seconds for the client's response.
                        if (string.IsNullOrEmpty(connection._messageReceived))
                        {
                            int cntr = 0;
                            do
                            {
                                Thread.Sleep(1000);
                                cntr++;
                            } while (string.IsNullOrEmpty(connection._messageReceived) && cntr < 60);
                        }
                    }

                    if (sendingData != null)
                    {
                        sendingData = null;
                    }
                }

                else if (clientScreen.screenType == HomeScreenType.Video)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Video selected.");
                    }
                    string videoPlayerBarVisibility = string.Empty;

                    // The player bar flag is sent as a single character, 1 or 0, placed last,
                    // after the video record.
                    if (clientScreen.DisplayVideoPlayerBar)
                    {
                        videoPlayerBarVisibility = "1";
                    }
                    else
                    {
                        videoPlayerBarVisibility = "0";
                    }

                    byte[] videoFlagData = Encoding.UTF8.GetBytes(videoPlayerBarVisibility);

                    // The header ends with ~1~ in the count position, so exactly one video record
                    // follows. ImageDuration and Password are sent as in the image branch, even
                    // though the duration has no clear role for a video.
                    byte[] headerMessage = Encoding.UTF8.GetBytes(SETUPHOMESCREEN + "~" + AuthID + "~" + ((Int32)_clientHomeScreen.ScrollBarType).ToString() + "~" + _clientHomeScreen.ScrollBarWidth + "~" + ((int)clientScreen.screenType)
                                           + "~" + clientScreen.ImageDuration + "~" + clientScreen.Password + "~1~");


                    byte[] videoFilenameByte = Encoding.UTF8.GetBytes(Path.GetFileName(clientScreen.VideoFile));
                    byte[] videoFileNameLength = BitConverter.GetBytes(videoFilenameByte.Length);
                    // The whole video file is loaded into memory and then copied into larger
                    // arrays twice more while it is framed, so a large video needs memory several
                    // times its own size for the duration of this call.
                    byte[] videoFileStream = File.ReadAllBytes(clientScreen.VideoFile);
                    byte[] videoFileStreamLength = BitConverter.GetBytes(videoFileStream.Length);


                    // Create a new video byte array with length, name and video data
                    byte[] videoData = new byte[videoFileNameLength.Length + videoFilenameByte.Length + videoFileStreamLength.Length + videoFileStream.Length];
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before adding video to the video blob.");
                    }
                    int index = 0;
                    System.Buffer.BlockCopy(videoFileNameLength, 0, videoData, index, videoFileNameLength.Length);
                    index += videoFileNameLength.Length;
                    System.Buffer.BlockCopy(videoFilenameByte, 0, videoData, index, videoFilenameByte.Length);
                    index += videoFilenameByte.Length;
                    System.Buffer.BlockCopy(videoFileStreamLength, 0, videoData, index, videoFileStreamLength.Length);
                    index += videoFileStreamLength.Length;
                    System.Buffer.BlockCopy(videoFileStream, 0, videoData, index, videoFileStream.Length);
                    index += videoFileStream.Length;

                    if (videoFilenameByte != null)
                    {
                        videoFilenameByte = null;
                    }

                    //Length of video byte array
                    byte[] videoDataLength = BitConverter.GetBytes(videoData.Length);
                    // Final layout: header, 4-byte record length, the record, then the one-byte
                    // flag. For example, a 3-byte name and a 100-byte file give a record of 4 + 3
                    // + 4 + 100 = 111 bytes, placed after its 4-byte length.
                    byte[] finalDataBlob = new byte[headerMessage.Length + videoDataLength.Length + videoData.Length + videoFlagData.Length];
                    //Added the data to new dataBlob
                    index = 0;
                    System.Buffer.BlockCopy(headerMessage, 0, finalDataBlob, index, headerMessage.Length);
                    index += headerMessage.Length;
                    System.Buffer.BlockCopy(videoDataLength, 0, finalDataBlob, index, videoDataLength.Length);
                    index += videoDataLength.Length;
                    System.Buffer.BlockCopy(videoData, 0, finalDataBlob, index, videoData.Length);
                    index += videoData.Length;
                    System.Buffer.BlockCopy(videoFlagData, 0, finalDataBlob, index, videoFlagData.Length);

                    if (videoFlagData != null)
                    {
                        videoFlagData = null;
                    }
                    if (headerMessage != null)
                    {
                        headerMessage = null;
                    }
                    if (videoData != null)
                    {
                        videoData = null;
                    }
                    if (videoDataLength != null)
                    {
                        videoDataLength = null;
                    }

                    // As on the image path, one more 4-byte prefix holding the length of
                    // everything after it is put in front, so the client can read the full message
                    // before it parses the header.
                    byte[] finalSendingData = new byte[finalDataBlob.Length + (BitConverter.GetBytes(finalDataBlob.Length)).Length];

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before adding video blob to the sending blob.");
                    }
                    index = 0;

                    byte[] finalDatablobLength = BitConverter.GetBytes(finalDataBlob.Length);

                    System.Buffer.BlockCopy(finalDatablobLength, 0, finalSendingData, index, finalDatablobLength.Length);
                    index += finalDatablobLength.Length;


                    System.Buffer.BlockCopy(finalDataBlob, 0, finalSendingData, index, finalDataBlob.Length);

                    if (finalDatablobLength != null)
                    {
                        finalDatablobLength = null;
                    }
                    if (finalDataBlob != null)
                    {
                        finalDataBlob = null;
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Before calling StartConnection for HomeScreen setup (VIDEO)");
                    }
                    _retVal = connection.StartConnection(finalSendingData, _clientIdentifier, _portNumber);

                    if (_retVal)
                    {
                        //Wait up to 60 seconds for the client's response.
                        if (string.IsNullOrEmpty(connection._messageReceived))
                        {
                            int cntr = 0;
                            do
                            {
                                Thread.Sleep(1000);
                                cntr++;
                            } while (string.IsNullOrEmpty(connection._messageReceived) && cntr < 60);
                        }
                    }

                    if (finalSendingData != null)
                    {
                        finalSendingData = null;
                    }
                }
                // Cleared after the send, so each outcome below starts from an empty code, and a
                // success reply returns with ErrorCode empty.
                _errorCode = string.Empty;

                if (!_retVal)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Connection with the specified pDoc Pro Client is not established.");
                    }

                    _errorCode = STARTCONNECTIONERROR;
                    return false;
                }

                // For the information screen, which did not poll, an empty reply here often only
                // means the client had not answered yet when StartConnection returned.
                if (string.IsNullOrEmpty(connection._messageReceived))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: No response received from the Client");
                    }
                    _errorCode = MESSAGENULLERROR;
                    return false;
                }

                // The reply is matched exactly; text that matches none of the cases goes to the
                // default branch and reports SETUPHOMESCREENFAIL.
                switch (connection._messageReceived)
                {
                    case TRANSHOMESCREENSETUPSUCCESS:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Successfully setup Home screen in the Client");
                        }

                        return true;
                    case CLIENTNOTAVAILABLE:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Client not available");
                        }
                        _errorCode = CLIENTNOTAVAILABLE;
                        return false;
                    case CLIENTBUSY:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Client is busy");
                        }
                        _errorCode = CLIENTBUSY;
                        return false;
                    case AUTHENTICATIONFAILED:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Supplied AuthenticationID mismatched with the Client AuthenticationID");
                        }
                        _errorCode = AUTHENTICATIONFAILED;
                        return false;
                    case ANOTHERTRANSACTIONRUNNING:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Another transaction running in the Client");
                        }
                        _errorCode = ANOTHERTRANSACTIONRUNNING;
                        return false;
                    case TRANSHOMESCREENSETUPFAILED:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Failed to setup Home screen in the Client");
                        }
                        _errorCode = TRANSHOMESCREENSETUPFAILED;
                        return false;
                    case NOTSUPPORTED:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen ::  Setup  Home Screen is not Supported");
                        }
                        _errorCode = NOTSUPPORTED;
                        return false;
                    default:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: Failed to setup Home screen in the Client");
                        }
                        _errorCode = TRANSHOMESCREENSETUPFAILED;
                        return false;
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: SetupHomeScreen :: EXCEPTION = " + ex.Message);
                }
                // Exceptions from this method end here, among them a null clientScreen or an image
                // or video file that cannot be read, and all are reported as SETUPHOMESCREENFAIL.
                _errorCode = TRANSHOMESCREENSETUPFAILED;
                return false;
            }
        }

        /// <summary>
        /// Used to TerminateHomeScreen.
        /// </summary>
        /// <returns></returns>
        public bool TerminateHomeScreen(string AuthID)
        {
            // Sends TERMINATEHOMESCREEN with a single 0 as payload, polls once a second for up to
            // sixty seconds, and maps the reply. A HOMESCREENNOTRUNNING reply returns false with
            // that code, so a caller that only needs the screen gone can check for that value
            // separately.
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: in TeminateHomeScreen");
                }

                //Gets the final message byte blob which comprises of Transaction type, Transaction name, Transaction ID and Transaction Data.
                byte[] messagetodevice = GenerateMessage(Encoding.UTF8.GetBytes(TERMINATEHOMESCREEN + "~" + AuthID + "~"), Encoding.UTF8.GetBytes("0"));
                if (messagetodevice == null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Data construct error");
                    }
                    _errorCode = DATACONSTRUCTERROR;
                    return false;
                }

                Connection TerminateHomeScreenConnection = new Connection();
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Before calling StartConnection for terminating homescreen");
                }

                _retVal = false;
                // The identifier is trimmed here, as in PushPDF and the other terminate and
                // receipt calls, but not in SetupHomeScreen or GetClientStatus, so stray spaces in
                // an identifier only affect those two.
                _retVal = TerminateHomeScreenConnection.StartConnection(messagetodevice, _clientIdentifier.Trim(), _portNumber);
                if (_retVal)
                {
                    //Wait up to 60 seconds for the client's response.
                    if (string.IsNullOrEmpty(TerminateHomeScreenConnection._messageReceived))
                    {
                        int cntr = 0;
                        do
                        {
                            Thread.Sleep(1000);
                            cntr++;
                        } while (string.IsNullOrEmpty(TerminateHomeScreenConnection._messageReceived) && cntr < 60);
                    }
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: After calling StartConnection");
                }

                if (messagetodevice != null)
                {
                    messagetodevice = null;
                }

                _errorCode = string.Empty;

                if (!_retVal)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Connection with the client is not established");
                    }

                    _errorCode = STARTCONNECTIONERROR;
                    return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(TerminateHomeScreenConnection._messageReceived))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: No response received from the Client");
                        }
                        _errorCode = MESSAGENULLERROR;
                        return false;
                    }

                    switch (TerminateHomeScreenConnection._messageReceived)
                    {
                        case TRANSTERMINATEHOMESCREENSUCCESS:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Successfully Terminated Home screen in the Client");
                            }

                            return true;
                        case CLIENTNOTAVAILABLE:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Client not available");
                            }
                            _errorCode = CLIENTNOTAVAILABLE;
                            return false;
                        case CLIENTBUSY:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Failed to terminate home screen in the Client");
                            }
                            _errorCode = CLIENTBUSY;
                            return false;
                        case HOMESCREENNOTRUNNING:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Successfully Terminated Home screen in the Client");
                            }
                            _errorCode = HOMESCREENNOTRUNNING;
                            return false;
                        case AUTHENTICATIONFAILED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: AuthenticationID mismatched with the Client AuthenticationID");
                            }
                            _errorCode = AUTHENTICATIONFAILED;
                            return false;
                        case TRANSTERMINATEHOMESCREENFAILED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Failed to terminate home screen in the Client");
                            }
                            _errorCode = TRANSTERMINATEHOMESCREENFAILED;
                            return false;
                        case NOTSUPPORTED:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen ::  terminate Home screen is not supported");
                            }
                            _errorCode = NOTSUPPORTED;
                            return false;
                        default:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: Failed to terminate home screen in the Client");
                            }
                            _errorCode = TRANSTERMINATEHOMESCREENFAILED;
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TerminateHomeScreen :: EXCEPTION = " + ex.Message);
                }
                // Any exception, including one from Trim on a null identifier, is reported as
                // TERMINATEHOMESCREENFAIL.
                _errorCode = TRANSTERMINATEHOMESCREENFAILED;
                return false;
            }
        }

        /// <summary>
        /// Used to TerminateSigningSession
        /// </summary>
        /// <returns></returns>
        public bool TerminateSigningSession(string AuthID)
        {
            // Sends TERMINATESIGNINGSESSION with a 0 payload and polls for up to sixty seconds.
            // Only the success reply returns true, and that path raises no docReceived. Every
            // other outcome except CLIENTBUSY, thrown exceptions included, raises docReceived with
            // SIGNINGTERMINATED and then returns false. Subscribers therefore get the termination
            // event even when the client did not confirm it, and ErrorCode says why.
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: in TeminateSigningSession");
                }

                //Gets the final message byte blob which comprises of Transaction type, Transaction name, Transaction ID and Transaction Data.
                byte[] messagetodevice = GenerateMessage(Encoding.UTF8.GetBytes(TERMINATESIGNINGSESSION + "~" + AuthID + "~"), Encoding.UTF8.GetBytes("0"));
                if (messagetodevice == null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Data construct error");
                    }
                    _errorCode = DATACONSTRUCTERROR;
                    return false;
                }

                Connection TerminateConnection = new Connection();
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Before calling StartConnection for terminating signing session.");
                }

                _retVal = false;
                // The identifier is trimmed for the connection, but the event arguments below use
                // the untrimmed value, lowercased.
                _retVal = TerminateConnection.StartConnection(messagetodevice, _clientIdentifier.Trim(), _portNumber);

                if (_retVal)
                {
                    //Wait up to 60 seconds for the client's response.
                    if (string.IsNullOrEmpty(TerminateConnection._messageReceived))
                    {
                        int cntr = 0;
                        do
                        {
                            Thread.Sleep(1000);
                            cntr++;
                        } while (string.IsNullOrEmpty(TerminateConnection._messageReceived) && cntr < 60);
                    }
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: After calling StartConnection");
                }

                if (messagetodevice != null)
                {
                    messagetodevice = null;
                }

                _errorCode = string.Empty;

                // An empty reply falls to the default case of the switch below, which keeps these
                // codes.
                if (!_retVal)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Connection with the specified client is not established.");
                    }
                    _errorCode = STARTCONNECTIONERROR;
                }
                else if (string.IsNullOrEmpty(TerminateConnection._messageReceived))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: No response received from the Client");
                    }
                    _errorCode = MESSAGENULLERROR;
                }

                switch (TerminateConnection._messageReceived)
                {
                    case TRANSTERMINATESIGNINGSESSIONSUCCESS:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Successfully terminated signing session in the Client");
                        }

                        // With subscribers present, a successful termination pauses for one second
                        // before returning true, but raises no event on this path.
                        if (docReceived != null)
                        {
                            //to stop the gui progress bar.
                            Thread.Sleep(1000);


                            string receivedTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            string sentFileName = System.IO.Path.GetFileName(_pdfFilePath);

                            receivedTime = receivedTime.Replace(".", ":");


                            if (log.IsDebugEnabled)
                            {
                                log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: After calling custom event.");
                            }
                        }

                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Terminated the pDoc signer application.Hence terminate the transaction.");
                        }
                        return true;
                    case CLIENTNOTAVAILABLE:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Client not available");
                        }
                        _errorCode = CLIENTNOTAVAILABLE;
                        break;
                    // break, not return: the code is kept, and execution continues to the block
                    // below that raises the termination event.
                    case SIGNINGSESSIONNOTRUNNING:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Signing session not running on the client");
                        }
                        _errorCode = SIGNINGSESSIONNOTRUNNING;
                        break;
                    case AUTHENTICATIONFAILED:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: AuthenticationID mismatched with the Client AuthenticationID");
                        }
                        _errorCode = AUTHENTICATIONFAILED;
                        break;
                    case TRANSTERMINATESIGNINGSESSIONFAILED:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Terminate signing session failed on the Client.");
                        }
                        _errorCode = TRANSTERMINATESIGNINGSESSIONFAILED;
                        break;
                    // Returns at once, so a busy client is the only failure reply that does not
                    // raise the termination event.
                    case CLIENTBUSY:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Client busy.");
                        }
                        _errorCode = CLIENTBUSY;
                        return false;
                    default:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Failed to terminate signing session in the Client");
                        }
                        if (string.IsNullOrEmpty(_errorCode))
                        {
                            _errorCode = TRANSTERMINATESIGNINGSESSIONFAILED;
                        }
                        break;
                }


                // Reached by every failure except CLIENTBUSY. After a one-second pause, the event
                // is raised with the selected client's details, the sending time from PushPDF, and
                // the current local time formatted with the invariant culture.
                if (docReceived != null)
                {
                    //to stop the gui progress bar.
                    Thread.Sleep(1000);

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Before getting received time.");
                    }
                    string receivedTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Before getting file name.");
                    }
                    // On this path the name is sent without its extension, while the exception
                    // path below sends it with the extension: report.pdf arrives as report here
                    // and as report.pdf there.
                    string sentFileName = System.IO.Path.GetFileNameWithoutExtension(_pdfFilePath);

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: Before calling custom event.");
                    }
                    // In the event below, the identifier is lowercased and the port is sent as
                    // text, so handlers that compare it with ClientInfo values need a
                    // case-insensitive match.
                    receivedTime = receivedTime.Replace(".", ":");

                    //filling the arguments needed for event handler
                    docReceived(this, new DocReceivedArgs()
                    {
                        clientIdentifier = _clientIdentifier.ToLower(),
                        friendlyName = _friendlyName,
                        deviceType = _deviceType,
                        licenceKey = _licenceKey,
                        portNumber = _portNumber.ToString(),
                        sentPDFFileName = sentFileName,
                        sentTime = _sendingTime,
                        receivedTime = receivedTime,
                        receivedMessage = "SIGNINGTERMINATED"
                    });

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: After calling custom event.");
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: EXCEPTION = " + ex.Message);
                }
                // A thrown exception still raises the termination event when subscribers exist. An
                // exception thrown by a handler here is not caught and leaves this method.
                if (docReceived != null)
                {
                    //to stop the gui progress bar.
                    Thread.Sleep(1000);

                    string receivedTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    receivedTime = receivedTime.Replace(".", ":");

                    string sentFileName = System.IO.Path.GetFileName(_pdfFilePath);

                    //filling the arguments needed for event handler
                    docReceived(this, new DocReceivedArgs()
                    {
                        clientIdentifier = _clientIdentifier.ToLower(),
                        friendlyName = _friendlyName,
                        deviceType = _deviceType,
                        licenceKey = _licenceKey,
                        portNumber = _portNumber.ToString(),
                        sentPDFFileName = sentFileName,
                        sentTime = _sendingTime,
                        receivedTime = receivedTime,
                        receivedMessage = "SIGNINGTERMINATED"
                    });

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: TeminateSigningSession :: After calling custom event.");
                    }
                }
                _errorCode = TRANSTERMINATESIGNINGSESSIONFAILED;
                return false;
            }
        }
        /// <summary>
        /// Sets the receipt status of the document.
        /// </summary>
        /// <param name="AuthID">Authentication identifier. Get this value from the Configuration Setup.</param>
        /// <param name="ReceiptStatus">Status of the PDF document received by the client.</param>
        /// <returns></returns>
        public bool SetDocReceiptStatus(string AuthID, DocReceiptStatus ReceiptStatus)
        {
            // Sends PDFRECEIVED or PDFREJECTED, followed by a 0 payload. There is no polling loop,
            // so a reply must already be stored when StartConnection returns; otherwise the result
            // is ERRMSGNULL.
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: in SetDocReceiptStatus");
                }
                // Only ACCEPT sends PDFRECEIVED; every other DocReceiptStatus value sends the
                // reject code.
                string transaction = (ReceiptStatus == DocReceiptStatus.ACCEPT) ? PDFRECEIVED : PDFREJECTED;
                byte[] messagetodevice = GenerateMessage(Encoding.UTF8.GetBytes(transaction + "~" + AuthID + "~"), Encoding.UTF8.GetBytes("0"));
                if (messagetodevice == null)
                {
                    _errorCode = DATACONSTRUCTERROR;
                    return false;
                }

                Connection receiptConnection = new Connection();
                _retVal = receiptConnection.StartConnection(messagetodevice, _clientIdentifier.Trim(), _portNumber);

                _errorCode = string.Empty;
                if (!_retVal)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("SIGNINGCLIENT :: SetDocReceiptStatus :: Connection with the client is not established");
                    }
                    _errorCode = STARTCONNECTIONERROR;
                    return false;
                }
                if (string.IsNullOrEmpty(receiptConnection._messageReceived))
                {
                    _errorCode = MESSAGENULLERROR;
                    return false;
                }

                switch (receiptConnection._messageReceived)
                {
                    case RECEIPTRECEIVEDSUCCESS:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetDocReceiptStatus :: Receipt received by the Client");
                        }
                        return true;
                    case AUTHENTICATIONFAILED:
                        _errorCode = AUTHENTICATIONFAILED;
                        return false;
                    case CLIENTBUSY:
                        _errorCode = CLIENTBUSY;
                        return false;
                    default:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("SIGNINGCLIENT :: SetDocReceiptStatus :: Receipt failed, the Client answered " + receiptConnection._messageReceived);
                        }
                        // Reply text with no case of its own ends here and is reported as
                        // PDFACKFAILED; known codes such as CLIENTNOTAVAILABLE or
                        // ANOTHERTRANSRUNNING also land here.
                        _errorCode = PDFACKFAILED;
                        return false;
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: SetDocReceiptStatus :: EXCEPTION = " + ex.Message);
                }
                _errorCode = PDFACKFAILED;
                return false;
            }
        }

        /// <summary>
        /// Send data to .net pipe
        /// </summary>
        /// <param name="iar"></param>
        private void NPipeAsyncSend(IAsyncResult iar)
        {
            // Completion callback for an asynchronous write to a named pipe. The pipe must be
            // passed as the state argument of BeginWrite, because it is cast from AsyncState here.
            // The callback finishes the write, flushes, and closes the pipe, so the caller must
            // not use the pipe afterwards. Errors, including a wrong state type, are only logged.
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: in NPipeAsyncSend");
                }
                NamedPipeClientStream pipeClient = (NamedPipeClientStream)iar.AsyncState;
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: NPipeAsyncSend :: Before calling EndWrite.");
                }
                pipeClient.EndWrite(iar);
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: NPipeAsyncSend :: After calling Flush");
                }
                pipeClient.Flush();
                pipeClient.Close();
                pipeClient.Dispose();
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: NPipeAsyncSend exception = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Function to generate message byte stream which comprises of Transaction type, Transaction name, 
        /// Transaction ID and Transaction Data.
        /// </summary>
        /// <param name="transactionMessage">Transaction type, Transaction name and Transaction ID.</param>
        /// <param name="transactionData">Transaction Data</param>
        /// <returns>Returns the generated message as byte stream.</returns>
        private byte[] GenerateMessage(byte[] transactionMessage, byte[] transactionData)
        {
            // Builds the frame [4-byte length of header plus data][header][data]. For example, a
            // 7-byte header and a 1-byte payload give a length of 8 and 12 bytes in all. A null
            // argument throws inside the try and returns null; PushPDF, the terminate methods,
            // SetDocReceiptStatus and the information-screen path report that as
            // ERRDATACONSTRUCTION.
            byte[] messageToDevice = null;
            try
            {
                byte[] transaction = new byte[transactionMessage.Length + transactionData.Length];

                int startIndex = 0;
                System.Buffer.BlockCopy(transactionMessage, 0, transaction, startIndex, transactionMessage.Length);
                startIndex = transactionMessage.Length;
                System.Buffer.BlockCopy(transactionData, 0, transaction, startIndex, transactionData.Length);

                // BitConverter writes the length in the host's byte order, which is little-endian
                // on common Windows hardware, so the client must read every length prefix in this
                // class the same way.
                byte[] transactionLength = BitConverter.GetBytes(transaction.Length);
                messageToDevice = new byte[transactionLength.Length + transaction.Length];
                startIndex = 0;
                System.Buffer.BlockCopy(transactionLength, 0, messageToDevice, startIndex, transactionLength.Length);
                startIndex += transactionLength.Length;
                System.Buffer.BlockCopy(transaction, 0, messageToDevice, startIndex, transaction.Length);

                if (transaction != null)
                {
                    transaction = null;
                }
                if (transactionLength != null)
                {
                    transactionLength = null;
                }
                return messageToDevice;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GenerateMessage :: EXCEPTION = " + ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets parameter data and PDF file as byte blob. 
        /// </summary>
        /// <returns>Returns the brocessed data(parameter data + pdf data) in byte format.</returns>
        private byte[] GetParameterAndPDFData()
        {
            // Checks both paths, reads the PDF, rewrites the parameter file with the PDF's name
            // and size, and then packs three ~-separated fields (type, PDF name, machine name),
            // then [4-byte parameter length][parameter file], then [4-byte PDF length][PDF bytes].
            // Any empty path, missing file or failed rewrite returns null, which PushPDF turns
            // into false.
            byte[] transactionData = null;
            try
            {
                //validate the input file paths
                if (string.IsNullOrEmpty(_pdfFilePath) || string.IsNullOrEmpty(_parameterFilePath))
                {
                    return null;
                }
                if (!File.Exists(_pdfFilePath))
                {
                    return null;
                }
                if (!File.Exists(_parameterFilePath))
                {
                    return null;
                }

                int transType = (int)_clientAction;
                string pdfFileName = Path.GetFileName(_pdfFilePath);
                byte[] pdfFileBlob = File.ReadAllBytes(_pdfFilePath);
                // The size must be stored before UpdateParameterFile, which writes it into the
                // PDFSize node, and before PushPDF copies it into the Connection.
                _pdfFileLength = pdfFileBlob.Length;

                bool retVal = UpdateParameterFile();
                if (!retVal)
                {
                    return null;
                }

                // The three header fields are plain text separated by ~, so a ~ inside the PDF
                // file name or machine name adds a field and shifts the ones the client reads
                // after it.
                byte[] firstBlob = Encoding.UTF8.GetBytes(transType + "~" + pdfFileName + "~" + System.Environment.MachineName + "~");
                // The parameter file is read only after UpdateParameterFile has saved it, so the
                // bytes sent include the updated name, size, timeout, pad flag and instruction
                // text.
                byte[] parameterBlob = File.ReadAllBytes(_parameterFilePath);
                byte[] parameterBlobLength = BitConverter.GetBytes(parameterBlob.Length);
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNIGCLIENT :: GetParameterAndPDFData :: PDF FILE LENGTH BEFORE SENDING = " + _pdfFileLength.ToString());
                }
                byte[] pdfFileLength = BitConverter.GetBytes(pdfFileBlob.Length);
                // For example, a 20-byte header, a 300-byte parameter file and a 5000-byte PDF
                // give 20 + 4 + 300 + 4 + 5000 = 5328 bytes.
                transactionData = new byte[firstBlob.Length + parameterBlob.Length + parameterBlobLength.Length + pdfFileBlob.Length + pdfFileLength.Length];

                int index = 0;
                System.Buffer.BlockCopy(firstBlob, 0, transactionData, index, firstBlob.Length);
                index = firstBlob.Length;
                System.Buffer.BlockCopy(parameterBlobLength, 0, transactionData, index, parameterBlobLength.Length);
                index += parameterBlobLength.Length;
                System.Buffer.BlockCopy(parameterBlob, 0, transactionData, index, parameterBlob.Length);
                index += parameterBlob.Length;
                System.Buffer.BlockCopy(pdfFileLength, 0, transactionData, index, pdfFileLength.Length);
                index += pdfFileLength.Length;
                System.Buffer.BlockCopy(pdfFileBlob, 0, transactionData, index, pdfFileBlob.Length);

                if (firstBlob != null)
                {
                    firstBlob = null;
                }
                if (parameterBlob != null)
                {
                    parameterBlob = null;
                }
                if (parameterBlobLength != null)
                {
                    parameterBlobLength = null;
                }
                if (pdfFileBlob != null)
                {
                    pdfFileBlob = null;
                }
                if (pdfFileLength != null)
                {
                    pdfFileLength = null;
                }
                return transactionData;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: GetParameterAndPDFData :: EXCEPTION = " + ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Method to update the parameter file.
        /// </summary>
        /// <returns></returns>
        private bool UpdateParameterFile()
        {
            // Rewrites the parameter XML in place with this instance's values: PDF name and size,
            // session timeout, external pad flag, and the matching instruction text. Each node is
            // changed only if it exists, so a file without it is saved unchanged at that spot.
            // Returns true when the file does not exist, and false only when loading, editing or
            // saving throws.
            try
            {
                if (File.Exists(_parameterFilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(_parameterFilePath);
                    XmlElement root = doc.DocumentElement;
                    if (root != null)
                    {
                        XmlNode pdfNameNode = root.SelectSingleNode("PDFName");
                        if (pdfNameNode != null)
                        {
                            pdfNameNode.InnerText = Path.GetFileName(_pdfFilePath);
                        }

                        XmlNode pdfSizeNode = root.SelectSingleNode("PDFSize");
                        if (pdfSizeNode != null)
                        {
                            pdfSizeNode.InnerText = _pdfFileLength.ToString();
                        }

                        XmlNode signingTimeOutNode = root.SelectSingleNode("SigningTimeOut");
                        if (signingTimeOutNode != null)
                        {
                            // The timeout comes from SelectClient, so without a selection this
                            // writes 0.
                            signingTimeOutNode.InnerText = _signingSessionTimeOut.ToString();
                        }

                        XmlNode checkForExternalPadNode = root.SelectSingleNode("SignatureCaptureData/ExternalDevice");
                        if (checkForExternalPadNode != null)
                        {
                            // bool.ToString writes True or False with a capital first letter,
                            // which is the form GetClientsInfo accepts when it reads the pad flag.
                            checkForExternalPadNode.InnerText = _checkForExternalPad.ToString();
                        }

                        XmlNode signingInstructionsNode = root.SelectSingleNode("DisplayTextSign");
                        if (signingInstructionsNode != null)
                        {
                            // The instruction text follows the pad flag, so changing the flag
                            // through SelectClient also changes what the signer is told on the
                            // next push.
                            if (_checkForExternalPad)
                            {
                                signingInstructionsNode.InnerText = "Sign your name on the attached signature pad.";
                            }
                            else
                            {
                                signingInstructionsNode.InnerText = "Sign your name in the signing window.";
                            }
                        }
                        // The caller's file is overwritten. Its values stay as the last push left
                        // them until the next PushPDF rewrites them.
                        doc.Save(_parameterFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("SIGNINGCLIENT :: UpdateParameterFile :: EXCEPTION = " + ex.Message);
                }
                return false;
            }
            return true;
        }

        private string RemoveSpecialCharacters(string friendlyName)
        {
            // Replaces each of the nine characters that Windows does not allow in file names with
            // %, so A/B?C becomes A%B%C. Each character is checked on its own, and a % already in
            // the name is left unchanged.
            string[] restrictedValue = new string[] { "/", @"\", ":", "*", "?", "\"", "<", ">", "|" };
            for (int i = 0; i < restrictedValue.Length; i++)
            {
                if (friendlyName.Contains(restrictedValue[i]))
                {
                    friendlyName = friendlyName.Replace(restrictedValue[i], "%");
                }
            }
            return friendlyName;
        }
        /// <summary>
        /// Passes the Connection's document callback on to this class's docReceived, with this
        /// SigningClient as sender and the Connection's arguments unchanged. Without subscribers,
        /// the callback is dropped. It runs on whatever thread the Connection raises it from.
        /// </summary>
        void connect_docReceived(object sender, DocReceivedArgs args)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("SIGNINGCLIENT :: Before calling docReceived");
            }

            if (docReceived != null)
            {
                docReceived(this, args);
            }
        }
    }
}
