// STAND-IN: this program stands in for a signing client device, the tablet that shows a pushed
// PDF to the signer and sends the signed document back. It is not the device's software: it
// answers the SDK's protocol (written at the top of 003's Connection.cs) on one loopback address,
// and "signs" by writing the field values given on its command line into the received PDF.
//
// Usage: SigningDevice.exe ADDRESS PORT "FRIENDLY NAME" AUTHID [options] [FIELD=VALUE ...]
//   --busy                 answer every status request and push with CLIENTBUSY
//   --delay SECONDS        time between PUSHPDFSUCCESS and the result (default 1)
//   --result MESSAGE       result sent after the delay (default SIGNSUCCESS)
//   --signed-status N      signed status sent with the result (default 1)
//   --home-folder DIR      where the files of a home screen are kept (default: a temp folder)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using iTextSharp.text.pdf;

namespace SigningDeviceStandIn
{
    public class SigningDevice
    {
        /// <summary>
        /// UDP port the SDK sends its discovery probe "PDOC" to.
        /// </summary>
        public const int PROBE_PORT = 22022;

        public string Address;
        public int Port;
        public string FriendlyName;
        public string AuthID;
        public bool Busy;
        public int DelaySeconds = 1;
        public string Result = "SIGNSUCCESS";
        public string SignedStatus = "1";
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public string HomeFolder;

        private TcpListener _listener;
        private UdpClient _probe;
        private UdpClient _broadcast;

        /// <summary>
        /// Whether a home screen is set up.
        /// </summary>
        private bool _homeScreen;
        private readonly object _lock = new object();

        /// <summary>
        /// Socket of the signing session in progress, null without one.
        /// </summary>
        private TcpClient _session;

        /// <summary>
        /// Set once the session's result is sent and only the receipt is awaited.
        /// </summary>
        private bool _awaitingReceipt;

        public SigningDevice(string address, int port, string friendlyName, string authID)
        {
            Address = address;
            Port = port;
            FriendlyName = friendlyName;
            AuthID = authID;
            HomeFolder = Path.Combine(Path.GetTempPath(), "SigningDevice " + address);
        }

        public static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("Usage: SigningDevice.exe ADDRESS PORT \"FRIENDLY NAME\" AUTHID [--busy] [--delay SECONDS] [--result MESSAGE] [--signed-status N] [FIELD=VALUE ...]");
                Environment.Exit(2);
            }
            SigningDevice device = new SigningDevice(args[0], Convert.ToInt32(args[1]), args[2], args[3]);
            for (int i = 4; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--busy": device.Busy = true; break;
                    case "--delay": device.DelaySeconds = Convert.ToInt32(args[++i]); break;
                    case "--result": device.Result = args[++i]; break;
                    case "--signed-status": device.SignedStatus = args[++i]; break;
                    case "--home-folder": device.HomeFolder = args[++i]; break;
                    default:
                        int equals = args[i].IndexOf('=');
                        if (equals <= 0)
                        {
                            Console.Error.WriteLine("Unknown argument: " + args[i]);
                            Environment.Exit(2);
                        }
                        device.Fields[args[i].Substring(0, equals)] = args[i].Substring(equals + 1);
                        break;
                }
            }
            device.Start();
            Console.WriteLine("Signing device stand-in \"" + device.FriendlyName + "\" listening on " + device.Address + ":" + device.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            IPAddress address = IPAddress.Parse(Address);
            _listener = new TcpListener(address, Port);
            _listener.Start();
            _probe = new UdpClient(new IPEndPoint(address, PROBE_PORT));
            // Probes broadcast on the loopback network; every stand-in gets its copy.
            _broadcast = new UdpClient();
            _broadcast.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _broadcast.Client.Bind(new IPEndPoint(IPAddress.Parse("127.255.255.255"), PROBE_PORT));
            StartThread(AcceptLoop);
            StartThread(() => ProbeLoop(_probe));
            StartThread(() => ProbeLoop(_broadcast));
        }

        public void Stop()
        {
            _listener.Stop();
            _probe.Close();
            _broadcast.Close();
            lock (_lock)
            {
                EndSession();
            }
        }

        private static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Answers the probes that come to the receiver, from the device's own address.
        /// </summary>
        private void ProbeLoop(UdpClient receiver)
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = receiver.Receive(ref sender);
                    if (Encoding.UTF8.GetString(data) == "PDOC")
                    {
                        byte[] answer = Encoding.UTF8.GetBytes("PDOC:" + Address + ":" + Port + ":" + FriendlyName);
                        _probe.Send(answer, answer.Length, sender);
                    }
                }
            }
            catch (Exception)
            {
                // closed by Stop
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    StartThread(() => Serve(client));
                }
            }
            catch (Exception)
            {
                // closed by Stop
            }
        }

        /// <summary>
        /// Answers one request; a push goes on as the signing session.
        /// </summary>
        private void Serve(TcpClient client)
        {
            bool keepOpen = false;
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] request = ReadFrame(stream);
                int index = 0;
                string code = ReadField(request, ref index);
                string authID = ReadField(request, ref index);
                Console.WriteLine("Request " + code);

                if (code == "1")
                {
                    lock (_lock)
                    {
                        WriteFrame(stream, Busy || _session != null ? "CLIENTBUSY" : "CLIENTAVAILABLE");
                    }
                }
                else if (authID != AuthID)
                {
                    WriteFrame(stream, "ERRAUTHFAILED");
                }
                else if (code == "2")
                {
                    keepOpen = Push(client, request, index);
                }
                else if (code == "4")
                {
                    lock (_lock)
                    {
                        if (_session != null && !_awaitingReceipt)
                        {
                            WriteFrame(_session.GetStream(), Encoding.UTF8.GetBytes("SIGNINGTERMINATED~0~" + Now() + "~"), new byte[0], new byte[0]);
                            EndSession();
                            WriteFrame(stream, "TERMINATESIGNINGSESSIONSUCCESS");
                        }
                        else
                        {
                            WriteFrame(stream, "SIGNSESSIONNOTRUNNING");
                        }
                    }
                }
                else if (code == "5")
                {
                    SetupHomeScreen(request, index);
                    lock (_lock)
                    {
                        _homeScreen = true;
                    }
                    WriteFrame(stream, "SETUPHOMESCREENSUCCESS");
                }
                else if (code == "6")
                {
                    lock (_lock)
                    {
                        WriteFrame(stream, _homeScreen ? "TERMINATEHOMESCREENSUCCESS" : "HOMESCREENNOTRUNNING");
                        _homeScreen = false;
                    }
                }
                else if (code == "7" || code == "8")
                {
                    lock (_lock)
                    {
                        if (_session != null && _awaitingReceipt)
                        {
                            WriteFrame(_session.GetStream(), "RECEIPTRECEIVEDSUCCESS");
                            EndSession();
                            WriteFrame(stream, "RECEIPTRECEIVEDSUCCESS");
                        }
                        else
                        {
                            WriteFrame(stream, "RECEIPTRECEIVEDFAILED");
                        }
                    }
                }
                else
                {
                    WriteFrame(stream, "NOTSUPPORTED");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Request failed: " + ex.Message);
            }
            if (!keepOpen)
            {
                client.Close();
            }
        }

        /// <summary>
        /// Takes the pushed PDF, then after the delay sends the result on the same connection.
        /// </summary>
        /// <returns>Whether the connection stays open as the session.</returns>
        private bool Push(TcpClient client, byte[] request, int index)
        {
            ReadField(request, ref index); // client action
            string pdfName = ReadField(request, ref index);
            ReadField(request, ref index); // machine name
            byte[] parameters = ReadBlob(request, ref index);
            byte[] pdf = ReadBlob(request, ref index);

            lock (_lock)
            {
                if (Busy || _session != null)
                {
                    WriteFrame(client.GetStream(), "CLIENTBUSY");
                    return false;
                }
                _session = client;
                _awaitingReceipt = false;
                WriteFrame(client.GetStream(), "PUSHPDFSUCCESS");
            }
            Console.WriteLine("Received " + pdfName + " (" + pdf.Length + " bytes)");

            StartThread(() =>
            {
                Thread.Sleep(DelaySeconds * 1000);
                lock (_lock)
                {
                    // terminated meanwhile
                    if (_session != client)
                    {
                        return;
                    }
                    try
                    {
                        byte[] header = Encoding.UTF8.GetBytes(Result + "~" + SignedStatus + "~" + Now() + "~");
                        if (Result == "SIGNSUCCESS")
                        {
                            WriteFrame(client.GetStream(), header, Sign(pdf), parameters);
                            _awaitingReceipt = true;
                        }
                        else
                        {
                            WriteFrame(client.GetStream(), header, new byte[0], new byte[0]);
                            EndSession();
                        }
                        Console.WriteLine("Sent " + Result);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Session failed: " + ex.Message);
                        EndSession();
                    }
                }
            });
            return true;
        }

        /// <summary>
        /// Reads the home screen's settings and keeps its image or video files in HomeFolder.
        /// Screen types: 0 information screen, 1 images, 2 video.
        /// </summary>
        private void SetupHomeScreen(byte[] request, int index)
        {
            string scrollBarType = ReadField(request, ref index);
            string scrollBarWidth = ReadField(request, ref index);
            string screenType = ReadField(request, ref index);
            string imageDuration = ReadField(request, ref index);
            ReadField(request, ref index); // password
            int count = Convert.ToInt32(ReadField(request, ref index));

            if (Directory.Exists(HomeFolder))
            {
                Directory.Delete(HomeFolder, true);
            }
            Directory.CreateDirectory(HomeFolder);
            string playerBar = string.Empty;
            if (screenType != "0")
            {
                for (int i = 0; i < count; i++)
                {
                    byte[] record = ReadBlob(request, ref index);
                    int recordIndex = 0;
                    string name = Encoding.UTF8.GetString(ReadBlob(record, ref recordIndex));
                    File.WriteAllBytes(Path.Combine(HomeFolder, Path.GetFileName(name)), ReadBlob(record, ref recordIndex));
                }
                if (screenType == "2")
                {
                    playerBar = ", player bar " + (char)request[index];
                }
            }
            Console.WriteLine("Home screen type " + screenType + " with " + count + " file(s), " + imageDuration + " s each, scroll bar "
                + scrollBarType + " width " + scrollBarWidth + playerBar);
        }

        /// <summary>
        /// Writes the field values into the PDF's form fields.
        /// </summary>
        private byte[] Sign(byte[] pdf)
        {
            // With no FIELD=VALUE arguments the pushed PDF goes back byte for byte as it came, and
            // even with them only form fields are filled. So the document sent with SIGNSUCCESS
            // never carries a signature, unlike the document a real signing device sends back
            // after the signer has signed.
            if (Fields.Count == 0)
            {
                return pdf;
            }
            PdfReader reader = new PdfReader(pdf);
            using (MemoryStream output = new MemoryStream())
            {
                PdfStamper stamper = new PdfStamper(reader, output);
                foreach (KeyValuePair<string, string> field in Fields)
                {
                    stamper.AcroFields.SetField(field.Key, field.Value);
                }
                stamper.Close();
                reader.Close();
                return output.ToArray();
            }
        }

        private void EndSession()
        {
            if (_session != null)
            {
                _session.Close();
                _session = null;
            }
            _awaitingReceipt = false;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss", CultureInfo.InvariantCulture);
        }

        private static void WriteFrame(Stream stream, string text)
        {
            WriteFrame(stream, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Writes the int32 length of the whole message, then the header and each part with its
        /// own int32 length.
        /// </summary>
        private static void WriteFrame(Stream stream, byte[] header, params byte[][] parts)
        {
            MemoryStream body = new MemoryStream();
            body.Write(header, 0, header.Length);
            foreach (byte[] part in parts)
            {
                body.Write(BitConverter.GetBytes(part.Length), 0, 4);
                body.Write(part, 0, part.Length);
            }
            byte[] message = body.ToArray();
            stream.Write(BitConverter.GetBytes(message.Length), 0, 4);
            stream.Write(message, 0, message.Length);
        }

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
                    throw new IOException("connection closed");
                }
                read += n;
            }
            return buffer;
        }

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

        private static byte[] ReadBlob(byte[] frame, ref int index)
        {
            int length = BitConverter.ToInt32(frame, index);
            byte[] blob = new byte[length];
            Buffer.BlockCopy(frame, index + 4, blob, 0, length);
            index += 4 + length;
            return blob;
        }
    }
}
