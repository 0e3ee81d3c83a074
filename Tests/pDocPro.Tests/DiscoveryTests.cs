/*
 * Tests SigningClient discovery and the home screen calls against SigningDevice instances started
 * on loopback addresses. Each test first calls Reset, optionally editing the configuration XML,
 * and then starts its devices. NewClient builds the SDK client and forwards each clientDiscovered
 * event into a blocking collection. Next takes one event from that collection with a timeout, so a
 * test can wait for events raised on any thread. The device checks compare the SDK's return value
 * and ErrorCode with the files found in the device's HomeFolder.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evrinex.pDocProServerSDK;
using SigningDeviceStandIn;
using Xunit;
using static pDocPro.Tests.TestEnvironment;

namespace pDocPro.Tests
{
    /// <summary>
    /// Client discovery and the home screen, against device stand-ins.
    /// </summary>
    public class DiscoveryTests : IDisposable
    {
        /// <summary>
        /// Filled by the event handler and drained by the test thread. TryTake blocks until an item
        /// arrives or the timeout passes.
        /// </summary>
        private readonly BlockingCollection<ClientDiscoveredArgs> _discovered = new BlockingCollection<ClientDiscoveredArgs>();

        /// <summary>
        /// xUnit runs the constructor before every test, so this check guards each test.
        /// </summary>
        public DiscoveryTests()
        {
            // Discovery must broadcast on the loopback network and nowhere else.
            Assert.Equal("127.0.0.1", ConfigurationManager.AppSettings["BroadcastProbeAddress"]);
        }

        public void Dispose()
        {
            // Stops the devices after each test, so the next test starts with none running.
            StopDevices();
        }

        [Fact]
        public void DiscoverClients_ReportsEachClientThatAnswersTheBroadcast()
        {
            Reset();
            // The expected names below show that '/' and '*' in a friendly name each arrive as
            // '%'.
            SigningDevice frontDesk = StartDevice("127.0.0.2", "Front/Desk*");
            SigningDevice ward = StartDevice("127.0.0.3", "Ward 2");

            NewClient().DiscoverClients();

            // The two answers can arrive in either order, so they are sorted by address before
            // they are compared.
            ClientDiscoveredArgs[] clients = { Next(), Next() };
            clients = clients.OrderBy(client => client.clientIdentifier).ToArray();
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, clients.Select(client => client.clientIdentifier).ToArray());
            Assert.Equal(new[] { frontDesk.Port, ward.Port }, clients.Select(client => client.portNumber).ToArray());
            Assert.Equal(new[] { "Front%Desk%", "Ward 2" }, clients.Select(client => client.friendlyName).ToArray());
            Assert.Equal(10, clients[0].signingSessionTimeOut);
        }

        [Fact]
        public void DiscoverManualClients_ProbesOnlyTheUndetectedClients()
        {
            Reset(config => config.Descendants("Clients").Single().Add(XElement.Parse(
                "<Client><Name>127.0.0.3</Name><FriendlyName>Ward 2</FriendlyName><PortNumber>1</PortNumber><TimeOut>10</TimeOut>" +
                "<CheckForExternalDevice>False</CheckForExternalDevice><UnDetectedClient>true</UnDetectedClient></Client>")));
            StartDevice("127.0.0.2", "Front Desk");
            StartDevice("127.0.0.3", "Ward 2");

            NewClient().DiscoverManualClients();

            Assert.Equal("127.0.0.3", Next().clientIdentifier);
            ClientDiscoveredArgs other;
            Assert.False(_discovered.TryTake(out other, 2000));
        }

        [Fact]
        public void SetupHomeScreen_SendsEachTypeWithItsFiles()
        {
            Reset();
            string files = Path.Combine(DataFolder, "HomeScreenFiles");
            Directory.CreateDirectory(files);
            string[] images = { Path.Combine(files, "one.png"), Path.Combine(files, "two.jpg") };
            // The file contents differ in size and bytes, so comparing contents shows which file
            // was copied.
            File.WriteAllBytes(images[0], new byte[] { 137, 80, 78, 71, 0, 1, 2 });
            File.WriteAllBytes(images[1], Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
            string video = Path.Combine(files, "intro.mp4");
            File.WriteAllBytes(video, Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
            SigningDevice device = StartDevice("127.0.0.2", "Front Desk");
            SigningClient client = NewClient(device);

            Assert.True(client.SetupHomeScreen(new ClientHomeScreen { screenType = HomeScreenType.Images, ImageList = images, ImageDuration = 5, Password = "pw" }, AuthID));
            Assert.Equal(new[] { "one.png", "two.jpg" }, Directory.GetFiles(device.HomeFolder).Select(Path.GetFileName).OrderBy(name => name).ToArray());
            Assert.Equal(File.ReadAllBytes(images[1]), File.ReadAllBytes(Path.Combine(device.HomeFolder, "two.jpg")));

            Assert.True(client.SetupHomeScreen(new ClientHomeScreen { screenType = HomeScreenType.Video, VideoFile = video, DisplayVideoPlayerBar = true }, AuthID));
            // Only one file is left after the video setup, so the images from the previous setup
            // no longer remain in the folder.
            Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(Directory.GetFiles(device.HomeFolder).Single()));

            Assert.True(client.SetupHomeScreen(new ClientHomeScreen { screenType = HomeScreenType.InformationScreen, Password = "pw" }, AuthID));
            // An information screen sends no files, and the folder ends up empty.
            Assert.Empty(Directory.GetFiles(device.HomeFolder));
        }

        [Fact]
        public void TerminateHomeScreen_EndsARunningHomeScreenAndRefusesWithoutOne()
        {
            Reset();
            SigningClient client = NewClient(StartDevice("127.0.0.2", "Front Desk"));

            // The wrong AuthID is refused. The terminate call that follows fails with
            // HOMESCREENNOTRUNNING, which shows that the refused setup started nothing.
            Assert.False(client.SetupHomeScreen(new ClientHomeScreen { screenType = HomeScreenType.InformationScreen }, "WRONG"));
            Assert.Equal("ERRAUTHFAILED", client.ErrorCode);
            Assert.False(client.TerminateHomeScreen(AuthID));
            Assert.Equal("HOMESCREENNOTRUNNING", client.ErrorCode);

            Assert.True(client.SetupHomeScreen(new ClientHomeScreen { screenType = HomeScreenType.InformationScreen }, AuthID));
            Assert.True(client.TerminateHomeScreen(AuthID));
        }

        private SigningClient NewClient(SigningDevice device = null)
        {
            SigningClient client = new SigningClient();
            client.clientDiscovered += (sender, args) => _discovered.Add(args);
            if (device != null)
            {
                // Only the address and port are set. The other ClientInfo fields keep their
                // defaults.
                client.SelectClient(new ClientInfo { ClientIdentifier = device.Address, PortNumber = device.Port });
            }
            return client;
        }

        private ClientDiscoveredArgs Next()
        {
            ClientDiscoveredArgs args;
            // Fails the test if no client is reported within 10 seconds.
            Assert.True(_discovered.TryTake(out args, 10000), "no client discovered");
            return args;
        }
    }
}
