using System;

namespace Evrinex.pDocProServerSDK
{
    /// <summary>
    /// One signing client as configured in ConfigurationData.xml; SelectClient takes it to pick
    /// the client that the following transactions go to.
    /// </summary>
    public class ClientInfo
    {
        /// <summary>
        /// IP address of the client.
        /// </summary>
        public string ClientIdentifier { get; set; }

        public string FriendlyName { get; set; }

        public string DeviceType { get; set; }

        public string LicenceKey { get; set; }

        /// <summary>
        /// TCP port the client listens on.
        /// </summary>
        public int PortNumber { get; set; }

        public int SigningSessionTimeOut { get; set; }

        public bool CheckForExternalPad { get; set; }

        /// <summary>
        /// True for a client that broadcast discovery does not reach; it is probed by its address.
        /// </summary>
        public bool UndetectedClient { get; set; }
    }
}
