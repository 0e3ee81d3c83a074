/*
 * Protocol between the SDK and a signing client; the client's side does the same.
 *
 * Every message, in either direction, is an int32 little-endian length followed by that many
 * bytes.
 * - A request, as SigningClient builds it, holds "code~AuthID~" and the transaction's data. The
 *   codes: 1 client status, 2 push PDF, 4 terminate signing session, 5 setup home screen,
 *   6 terminate home screen, 7 PDF received (receipt accepted), 8 PDF rejected.
 * - The answer to a request holds a UTF-8 status text: CLIENTAVAILABLE, CLIENTBUSY,
 *   PUSHPDFSUCCESS, ERRAUTHFAILED, RECEIPTRECEIVEDSUCCESS, ...
 * - After PUSHPDFSUCCESS the connection stays open as the signing session, and the client sends
 *   its result on it: "MESSAGE~signedStatus~receivedTime~", then int32 length + signed PDF bytes,
 *   then int32 length + parameter XML bytes (length 0 where there is no document). receivedTime
 *   is "yyyy-MM-dd HH.mm.ss". MESSAGE is SIGNSUCCESS, SIGNCANCELLED, SIGNINGTIMEDOUT,
 *   SIGNINGTERMINATED, SIGNERROR, DUPLICATEKEY, PDOCEXPIRED or SIGNABORT.
 * - SIGNSUCCESS is followed by one more message on the session, RECEIPTRECEIVEDSUCCESS or
 *   RECEIPTRECEIVEDFAILED, once the receipt (7 or 8, on a connection of its own) has reached the
 *   client. Any other result ends the session.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace Evrinex.pDocProServerSDK
{
    /// <summary>
    /// Sends one request to a client and reads its answer. A pushed PDF's connection stays open
    /// and reports the session's results through docReceived.
    /// </summary>
    public class Connection
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private const string TRANSPUSHPDFSUCCESS = "PUSHPDFSUCCESS";
        private const string SIGNSUCCESS = "SIGNSUCCESS";
        private const string COMMUNICATIONERROR = "COMMUNICATIONERROR";
        private const string FOLDER_NAME = "pDoc Pro SDK Server";

        /// <summary>
        /// How long the answer to a request may take, in milliseconds.
        /// </summary>
        private const int ANSWER_TIMEOUT = 10000;

        /// <summary>
        /// Represent when a session result is received.
        /// </summary>
        public event DocumentReceived docReceived;

        /// <summary>
        /// Answer of the client, empty until one is read.
        /// </summary>
        public string _messageReceived = string.Empty;

        public string _SendingFileName;
        public string _SendingPDFFilePath;
        public int _pdfFileLength;
        public string _clientIdentifier;
        public string _friendlyName;
        public string _deviceType;
        public string _licenceKey;
        public string _portNumber;
        public string _authID;

        /// <summary>
        /// When the request was sent, "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public string _sendingTime;
        public int _signingSessionTimeOut;
        public ClientActionType _clientAction;

        /// <summary>
        /// Connects to the client, sends the message and reads one answer into _messageReceived.
        /// </summary>
        /// <param name="message">Length-prefixed request.</param>
        /// <param name="clientIdentifier">IP address of the client.</param>
        /// <param name="port">TCP port of the client.</param>
        /// <returns>Whether the message was sent.</returns>
        public bool StartConnection(byte[] message, string clientIdentifier, int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(IPAddress.Parse(clientIdentifier), port);
                _sendingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                client.GetStream().Write(message, 0, message.Length);
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CONNECTION :: StartConnection :: Unable to send to " + clientIdentifier + ":" + port + ". EXCEPTION = " + ex.Message);
                }
                client.Close();
                return false;
            }

            try
            {
                client.ReceiveTimeout = ANSWER_TIMEOUT;
                _messageReceived = Encoding.UTF8.GetString(ReadFrame(client.GetStream()));
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CONNECTION :: StartConnection :: No answer received. EXCEPTION = " + ex.Message);
                }
            }

            if (_messageReceived == TRANSPUSHPDFSUCCESS)
            {
                // The session may last as long as the signer needs.
                client.ReceiveTimeout = 0;
                Thread session = new Thread(() => ReadSession(client));
                session.IsBackground = true;
                session.Start();
            }
            else
            {
                client.Close();
            }
            return true;
        }

        /// <summary>
        /// Waits for the session's result, and after SIGNSUCCESS for its receipt, and raises
        /// docReceived for each.
        /// </summary>
        private void ReadSession(TcpClient client)
        {
            bool resultRaised = false;
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] frame = ReadFrame(stream);
                int index = 0;
                string message = ReadField(frame, ref index);
                string signedStatus = ReadField(frame, ref index);
                string receivedTime = ReadField(frame, ref index);
                byte[] pdf = ReadBlob(frame, ref index);
                byte[] parameters = ReadBlob(frame, ref index);

                string pdfPath = string.Empty;
                string parameterPath = string.Empty;
                if (message == SIGNSUCCESS)
                {
                    SaveDocument(pdf, parameters, out pdfPath, out parameterPath);
                }
                resultRaised = true;
                RaiseDocReceived(message, signedStatus, receivedTime, pdfPath, parameterPath);

                if (message == SIGNSUCCESS)
                {
                    string receipt = Encoding.UTF8.GetString(ReadFrame(stream));
                    RaiseDocReceived(receipt, signedStatus, receivedTime, pdfPath, parameterPath);
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CONNECTION :: ReadSession :: EXCEPTION = " + ex.Message);
                }
                if (!resultRaised)
                {
                    RaiseDocReceived(COMMUNICATIONERROR, string.Empty,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), string.Empty, string.Empty);
                }
            }
            client.Close();
        }

        private void RaiseDocReceived(string message, string signedStatus, string receivedTime, string pdfPath, string parameterPath)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("CONNECTION :: Session result received = " + message);
            }
            try
            {
                if (docReceived != null)
                {
                    docReceived(this, new DocReceivedArgs()
                    {
                        clientIdentifier = _clientIdentifier,
                        friendlyName = _friendlyName,
                        portNumber = _portNumber,
                        deviceType = _deviceType,
                        licenceKey = _licenceKey,
                        sentPDFFileName = Path.GetFileNameWithoutExtension(_SendingFileName),
                        sentTime = _sendingTime,
                        receivedTime = receivedTime,
                        docSignedStatus = signedStatus,
                        receivedMessage = message,
                        receivedPDFFilePath = pdfPath,
                        receivedParameterFilePath = parameterPath
                    });
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("CONNECTION :: RaiseDocReceived :: EXCEPTION = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves the signed PDF in the storage folder, and the PDF and the parameter XML in the
        /// client's Documents folder, all under the sent file name followed by " received " and
        /// the time it came: a name of its own, which the originator renames to the document's
        /// final name.
        /// </summary>
        private void SaveDocument(byte[] pdf, byte[] parameters, out string pdfPath, out string parameterPath)
        {
            string commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + FOLDER_NAME;
            string storagePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + FOLDER_NAME;
            string configDataPath = commonPath + @"\ConfigurationData.xml";
            if (File.Exists(configDataPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(configDataPath);
                XmlNode storageNode = doc.SelectSingleNode("pDocProInformation/DocumentOptions/StorageFolderPath");
                if (storageNode != null && !string.IsNullOrEmpty(storageNode.InnerText.Trim()))
                {
                    storagePath = storageNode.InnerText.Trim().TrimEnd('\\', '/');
                }
            }

            string clientFolder = string.IsNullOrEmpty(_friendlyName) ? _clientIdentifier : _friendlyName + " (" + _clientIdentifier + ")";
            string receivedName = Path.GetFileNameWithoutExtension(_SendingFileName) + " received " +
                DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss.fff", CultureInfo.InvariantCulture);
            string outputPath = commonPath + @"\Documents\" + clientFolder + @"\" + receivedName;
            Directory.CreateDirectory(storagePath);
            Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

            pdfPath = storagePath + @"\" + receivedName + ".pdf";
            parameterPath = outputPath + ".xml";
            File.WriteAllBytes(pdfPath, pdf);
            File.WriteAllBytes(outputPath + ".pdf", pdf);
            File.WriteAllBytes(parameterPath, parameters);
        }

        /// <summary>
        /// Reads one length-prefixed message.
        /// </summary>
        private static byte[] ReadFrame(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            return ReadExactly(stream, BitConverter.ToInt32(length, 0));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("The connection was closed by the client.");
                }
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Reads the text up to the next '~' (or to the end) and moves past it.
        /// </summary>
        private static string ReadField(byte[] frame, ref int index)
        {
            int end = index;
            while (end < frame.Length && frame[end] != (byte)'~')
            {
                end++;
            }
            string field = Encoding.UTF8.GetString(frame, index, end - index);
            index = Math.Min(end + 1, frame.Length);
            return field;
        }

        /// <summary>
        /// Reads an int32 length and that many bytes, or nothing at the end of the frame.
        /// </summary>
        private static byte[] ReadBlob(byte[] frame, ref int index)
        {
            if (index + 4 > frame.Length)
            {
                return new byte[0];
            }
            int length = BitConverter.ToInt32(frame, index);
            byte[] blob = new byte[length];
            Buffer.BlockCopy(frame, index + 4, blob, 0, length);
            index += 4 + length;
            return blob;
        }
    }
}
