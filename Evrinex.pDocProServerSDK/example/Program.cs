/*
 * Parses an authentication ID and a home screen type from the arguments and broadcasts a
 * discovery. It waits three seconds, then selects each client reported so far and sends it the
 * same home screen settings, followed at once by a terminate. It prints the result of each call,
 * with the SDK's ErrorCode when a call fails. The list of discovered clients is locked both where
 * the event handler adds to it and where Main reads it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Evrinex.pDocProServerSDK.Example
{
    /// <summary>
    /// Discovers the signing clients, then sets up a home screen on each and terminates it.
    /// Usage: SdkExample.exe AUTHID information|images|video [FILE ...]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            HomeScreenType screenType;
            // "information" has to be mapped, because it does not match "InformationScreen" even
            // ignoring case. "images" and "video" parse as they are, e.g. "VIDEO" gives Video.
            // Enum.TryParse also takes a number, so "1" gives Images.
            if (args.Length < 2 || !Enum.TryParse(args[1] == "information" ? "InformationScreen" : args[1], true, out screenType))
            {
                Console.Error.WriteLine("Usage: SdkExample.exe AUTHID information|images|video [FILE ...]");
                return 2;
            }
            string authID = args[0];
            // Every argument after the first two is a file. With exactly two arguments the array
            // is empty, so VideoFile becomes null.
            string[] files = new string[args.Length - 2];
            Array.Copy(args, 2, files, 0, files.Length);

            SigningClient client = new SigningClient();
            List<ClientDiscoveredArgs> discovered = new List<ClientDiscoveredArgs>();
            client.clientDiscovered += (sender, e) =>
            {
                lock (discovered)
                {
                    discovered.Add(e);
                }
                Console.WriteLine("Discovered " + e.friendlyName + " at " + e.clientIdentifier + ":" + e.portNumber);
            };
            client.DiscoverClients();
            // Only clients that are reported before the loop below takes the lock get a home
            // screen.
            Thread.Sleep(3000);

            // ImageList and VideoFile are both filled from the same file arguments, whatever the
            // screen type is.
            ClientHomeScreen homeScreen = new ClientHomeScreen
            {
                screenType = screenType,
                ScrollBarType = ScrollBarType.Show,
                ScrollBarWidth = 34,
                Password = "pdocsigner",
                ImageDuration = 5,
                ImageList = files,
                VideoFile = files.Length > 0 ? files[0] : null,
                DisplayVideoPlayerBar = true
            };
            lock (discovered)
            {
                foreach (ClientDiscoveredArgs e in discovered)
                {
                    // Selecting the client makes the next two calls go to it.
                    client.SelectClient(new ClientInfo { ClientIdentifier = e.clientIdentifier, FriendlyName = e.friendlyName, PortNumber = e.portNumber });
                    Console.WriteLine(e.friendlyName + ": setup home screen " + (client.SetupHomeScreen(homeScreen, authID) ? "done" : "failed " + client.ErrorCode));
                    Console.WriteLine(e.friendlyName + ": terminate home screen " + (client.TerminateHomeScreen(authID) ? "done" : "failed " + client.ErrorCode));
                }
            }
            // Returns 0 even when a setup or terminate call failed.
            return 0;
        }
    }
}
