using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Evrinex.pDocProServerSDK;
using iTextSharp.text.pdf;
using SigningDeviceStandIn;
using Xunit;
using static pDocPro.Tests.TestEnvironment;

namespace pDocPro.Tests
{
    /// <summary>
    /// SigningClient driven as the originator form drives it, against the device stand-in.
    /// </summary>
    public class SigningClientTests : IDisposable
    {
        /// <summary>
        /// Shared by every client from NewClient. A thread-safe collection lets the event handler
        /// add results while the test waits on them.
        /// </summary>
        private readonly BlockingCollection<DocReceivedArgs> _events = new BlockingCollection<DocReceivedArgs>();

        public void Dispose()
        {
            StopDevices();
        }

        [Fact]
        public void GetListOfClients_ReadsClientsOfFourFiveAndSixChildren()
        {
            // Adds four client entries with different child sets: no friendly name, an empty
            // TimeOut, " True " padded with spaces, an UnDetectedClient flag, and Name alone.
            Reset(config => config.Descendants("Clients").Single().Add(XElement.Parse(
                @"<x><Client><Name>127.0.0.5</Name><PortNumber>6001</PortNumber><TimeOut>20</TimeOut><CheckForExternalDevice>True</CheckForExternalDevice></Client>
                     <Client><Name>127.0.0.6</Name><FriendlyName>Desk</FriendlyName><PortNumber>6002</PortNumber><TimeOut></TimeOut><CheckForExternalDevice> True </CheckForExternalDevice></Client>
                     <Client><Name>127.0.0.7</Name><FriendlyName>Lobby</FriendlyName><PortNumber>6003</PortNumber><TimeOut>5</TimeOut><CheckForExternalDevice>False</CheckForExternalDevice><UnDetectedClient>true</UnDetectedClient></Client>
                     <Client><Name>127.0.0.8</Name></Client></x>").Elements()));

            ClientInfo[] clients = new SigningClient().GetListOfClients(AuthID, false);

            // All four entries are counted, but the one with only a Name reads back as a null
            // entry.
            Assert.Equal(4, clients.Length);
            Assert.Equal("127.0.0.5", clients[0].ClientIdentifier);
            Assert.Null(clients[0].FriendlyName);
            Assert.Equal(6001, clients[0].PortNumber);
            Assert.Equal(20, clients[0].SigningSessionTimeOut);
            Assert.True(clients[0].CheckForExternalPad);
            Assert.Equal("Desk", clients[1].FriendlyName);
            // An empty TimeOut reads as 0, and the spaces around True do not stop it from being
            // read as true.
            Assert.Equal(0, clients[1].SigningSessionTimeOut);
            Assert.True(clients[1].CheckForExternalPad);
            Assert.False(clients[1].UndetectedClient);
            Assert.Equal(6003, clients[2].PortNumber);
            Assert.True(clients[2].UndetectedClient);
            Assert.Null(clients[3]);
        }

        [Fact]
        public void GetClientStatus_TellsAvailableBusyAndNotAvailable()
        {
            Reset();
            SigningDevice available = StartDevice("127.0.0.2", "Front Desk");
            SigningDevice busy = StartDevice("127.0.0.3", "Ward 2", device => device.Busy = true);
            SigningClient client = new SigningClient();

            client.SelectClient(Client(available));
            Assert.Equal(ClientStatus.Available, client.GetClientStatus(AuthID));
            client.SelectClient(Client(busy));
            Assert.Equal(ClientStatus.BUSY, client.GetClientStatus(AuthID));
            // Port plus 1000 points at a port nothing listens on.
            client.SelectClient(new ClientInfo { ClientIdentifier = "127.0.0.4", PortNumber = busy.Port + 1000 });
            Assert.Equal(ClientStatus.NOT_AVAILABLE, client.GetClientStatus(AuthID));

            // the address answers the UDP probe, but its port closes without a reply
            TcpListener silent = new TcpListener(IPAddress.Parse(available.Address), available.Port + 1000);
            silent.Start();
            // Each accepted connection is closed at once, so the probe gets a connection but no
            // status reply.
            silent.BeginAcceptTcpClient(result => silent.EndAcceptTcpClient(result).Close(), null);
            client.SelectClient(new ClientInfo { ClientIdentifier = available.Address, PortNumber = available.Port + 1000 });
            Assert.Equal(ClientStatus.NOT_AVAILABLE, client.GetClientStatus(AuthID));
            silent.Stop();
        }

        [Fact]
        public void PushPDF_SignSuccess_SavesTheDocumentAndTheReceiptIsAcknowledged()
        {
            Reset();
            SigningDevice device = StartDevice("127.0.0.2", "Front Desk", d => d.Fields["SignerName"] = "Zoe Park");
            SigningClient client = NewClient(device);

            // Right after the push the client reports Busy until the receipt is settled.
            Assert.True(client.PushPDF(AuthID));
            Assert.Equal(ClientStatus.Busy, client.GetClientStatus(AuthID));
            DocReceivedArgs result = NextEvent();

            Assert.Equal("SIGNSUCCESS", result.receivedMessage);
            Assert.Equal("1", result.docSignedStatus);
            Assert.Equal(FormName, result.sentPDFFileName);
            Assert.Equal(client.SendingTime, result.sentTime);
            // The received time uses dots between hour, minute and second.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d\.\d\d\.\d\d$", result.receivedTime);
            Assert.Equal(device.Port.ToString(), result.portNumber);
            // a name of its own: the sent name and the time it came, the same in both folders
            string received = Path.GetFileNameWithoutExtension(result.receivedPDFFilePath);
            // The received name adds " received", the time of arrival and milliseconds to the sent
            // name.
            Assert.Matches("^" + FormName + @" received \d{4}-\d\d-\d\d \d\d\.\d\d\.\d\d\.\d{3}$", received);
            string output = Path.Combine(DataFolder, "Documents", "Front Desk (127.0.0.2)", received);
            Assert.Equal(Path.GetFullPath(Path.Combine(StorageFolder, received + ".pdf")), Path.GetFullPath(result.receivedPDFFilePath));
            Assert.Equal(Path.GetFullPath(output + ".xml"), Path.GetFullPath(result.receivedParameterFilePath));
            Assert.Equal("Zoe Park", new PdfReader(result.receivedPDFFilePath).AcroFields.GetField("SignerName"));
            // The storage copy and the client's Documents copy hold identical bytes.
            Assert.Equal(File.ReadAllBytes(result.receivedPDFFilePath), File.ReadAllBytes(output + ".pdf"));
            // The saved parameter file still names the original sent PDF.
            Assert.Equal(FormName + ".pdf", XDocument.Load(output + ".xml").Root.Element("PDFName").Value);

            // Accepting raises a second event that refers back to the same time and file.
            Assert.True(client.SetDocReceiptStatus(AuthID, DocReceiptStatus.ACCEPT));
            DocReceivedArgs receipt = NextEvent();
            Assert.Equal("RECEIPTRECEIVEDSUCCESS", receipt.receivedMessage);
            Assert.Equal(result.receivedTime, receipt.receivedTime);
            Assert.Equal(result.receivedPDFFilePath, receipt.receivedPDFFilePath);
            Assert.Equal(ClientStatus.Available, client.GetClientStatus(AuthID));

            // no session waits for a receipt any more
            Assert.False(client.SetDocReceiptStatus(AuthID, DocReceiptStatus.REJECT));
            // Once the receipt is settled, a second one finds no session and sets PDFACKFAILED.
            Assert.Equal("PDFACKFAILED", client.ErrorCode);
        }

        [Fact]
        public void PushPDF_Cancelled_EndsTheSessionWithoutADocument()
        {
            Reset();
            SigningDevice device = StartDevice("127.0.0.2", "Front Desk", d => d.Result = "SIGNCANCELLED");
            SigningClient client = NewClient(device);

            Assert.True(client.PushPDF(AuthID));
            DocReceivedArgs result = NextEvent();

            Assert.Equal("SIGNCANCELLED", result.receivedMessage);
            // A cancelled result comes with an empty path, and no Documents folder is created at
            // all.
            Assert.Equal(string.Empty, result.receivedPDFFilePath);
            Assert.False(Directory.Exists(Path.Combine(DataFolder, "Documents")));
            Assert.Equal(ClientStatus.Available, client.GetClientStatus(AuthID));
        }

        [Fact]
        public void PushPDF_WrongAuthID_FailsWithErrAuthFailed()
        {
            Reset();
            SigningClient client = NewClient(StartDevice("127.0.0.2", "Front Desk"));

            Assert.False(client.PushPDF("WRONG"));
            Assert.Equal("ERRAUTHFAILED", client.ErrorCode);
        }

        [Fact]
        public void TerminateSigningSession_EndsARunningSessionAndRefusesWithoutOne()
        {
            Reset();
            SigningDevice device = StartDevice("127.0.0.2", "Front Desk", d => d.DelaySeconds = 60);
            SigningClient client = NewClient(device);
            Assert.True(client.PushPDF(AuthID));

            Assert.True(client.TerminateSigningSession(AuthID));
            Assert.Equal("SIGNINGTERMINATED", NextEvent().receivedMessage);
            Assert.Equal(ClientStatus.Available, client.GetClientStatus(AuthID));

            // After termination no session remains, so a second call fails with
            // SIGNSESSIONNOTRUNNING.
            Assert.False(client.TerminateSigningSession(AuthID));
            Assert.Equal("SIGNSESSIONNOTRUNNING", client.ErrorCode);
        }

        [Fact]
        public void SessionDroppedBeforeAResult_RaisesCommunicationError()
        {
            Reset();
            SigningDevice device = StartDevice("127.0.0.2", "Front Desk", d => d.DelaySeconds = 60);
            SigningClient client = NewClient(device);
            Assert.True(client.PushPDF(AuthID));

            // Stopping the device mid-session, before any result, has to surface as an event
            // rather than a hang.
            device.Stop();

            Assert.Equal("COMMUNICATIONERROR", NextEvent().receivedMessage);
        }

        private static ClientInfo Client(SigningDevice device)
        {
            return new ClientInfo { ClientIdentifier = device.Address, FriendlyName = device.FriendlyName, PortNumber = device.Port, SigningSessionTimeOut = 10 };
        }

        /// <summary>
        /// A client with the device selected and copies of the shipped form and parameter file to
        /// push, as the form prepares them.
        /// </summary>
        private SigningClient NewClient(SigningDevice device)
        {
            string input = Path.Combine(DataFolder, "Input");
            Directory.CreateDirectory(input);
            // The copies overwrite earlier ones. The parameter file is renamed to
            // FormName_param.xml next to the PDF.
            File.Copy(Path.Combine(DataFolder, "Standard Forms", FormName + ".pdf"), Path.Combine(input, FormName + ".pdf"), true);
            File.Copy(Path.Combine(DataFolder, "DefaultParam.xml"), Path.Combine(input, FormName + "_param.xml"), true);

            SigningClient client = new SigningClient();
            client.docReceived += (sender, args) => _events.Add(args);
            client.SelectClient(Client(device));
            client.PDFFilePath = Path.Combine(input, FormName + ".pdf");
            client.ParameterFilePath = Path.Combine(input, FormName + "_param.xml");
            return client;
        }

        private DocReceivedArgs NextEvent()
        {
            DocReceivedArgs args;
            // Fails the test if no event comes within 20000 ms.
            Assert.True(_events.TryTake(out args, 20000), "no docReceived event");
            return args;
        }
    }
}
