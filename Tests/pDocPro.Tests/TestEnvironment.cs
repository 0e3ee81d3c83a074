using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using SigningDeviceStandIn;

// Every test works on the one data folder the programs read, so none run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace pDocPro.Tests
{
    /// <summary>
    /// The machine state the programs read: the data folder as setup.sh installs it, the
    /// configuration a test asks for, the AuthenticationID in the registry, and device stand-ins.
    /// </summary>
    static class TestEnvironment
    {
        public const string AuthID = "AUTH-TEST";
        public const string FormName = "Sample Insurance Selection Form";

        public static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "pDoc Pro SDK Server");
        public static readonly string StorageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "pDoc Pro SDK Server");
        public static readonly string Repository = FindRepository();

        // below the ephemeral ports (32768 and up)
        private static int _nextPort = 20000 + (System.Diagnostics.Process.GetCurrentProcess().Id % 300) * 40;
        private static readonly List<SigningDevice> _devices = new List<SigningDevice>();

        /// <summary>
        /// Lays out the data folder afresh from 002's shipped data and the example configuration,
        /// changed by configure, and sets the AuthenticationID.
        /// </summary>
        public static void Reset(Action<XDocument> configure = null)
        {
            StopDevices();
            foreach (string folder in new[] { DataFolder, StorageFolder })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            CopyFolder(Path.Combine(Repository, "pDocProOriginatorDemo2", "data"), DataFolder);
            XDocument config = XDocument.Load(Path.Combine(Repository, "pDocProOriginatorDemo2", "ConfigurationData.example.xml"));
            config.Descendants("Clients").Single().RemoveNodes();
            if (configure != null)
            {
                configure(config);
            }
            config.Save(Path.Combine(DataFolder, "ConfigurationData.xml"));
            SetAuthenticationID(AuthID);
        }

        public static void SetAuthenticationID(string authID)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\pDoc Pro SDK Server"))
            {
                if (authID == null)
                {
                    key.DeleteValue("AuthenticationID", false);
                }
                else
                {
                    key.SetValue("AuthenticationID", authID);
                }
            }
        }

        /// <summary>
        /// Sets the text of the configuration element of that name.
        /// </summary>
        public static void Set(this XDocument config, string element, string value)
        {
            config.Descendants(element).Single().Value = value;
        }

        /// <summary>
        /// Adds a client; without a friendly name it has no FriendlyName element.
        /// </summary>
        public static void AddClient(this XDocument config, string address, string friendlyName, int port)
        {
            config.Descendants("Clients").Single().Add(new XElement("Client",
                new XElement("Name", address), friendlyName == null ? null : new XElement("FriendlyName", friendlyName),
                new XElement("PortNumber", port), new XElement("TimeOut", 10),
                new XElement("CheckForExternalDevice", "False")));
        }

        /// <summary>
        /// Starts a device stand-in on the address and a port of its own.
        /// </summary>
        public static SigningDevice StartDevice(string address, string friendlyName, Action<SigningDevice> configure = null)
        {
            SigningDevice device = new SigningDevice(address, Interlocked.Increment(ref _nextPort), friendlyName, AuthID);
            if (configure != null)
            {
                configure(device);
            }
            device.Start();
            _devices.Add(device);
            return device;
        }

        public static void StopDevices()
        {
            foreach (SigningDevice device in _devices)
            {
                device.Stop();
            }
            _devices.Clear();
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        private static string FindRepository()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "pDocPro.slnx")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            return folder;
        }
    }
}
