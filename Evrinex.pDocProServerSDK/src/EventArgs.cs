using System;

namespace Evrinex.pDocProServerSDK
{
    /// <summary>
    /// Raised for each result of a signing session.
    /// </summary>
    public delegate void DocumentReceived(object sender, DocReceivedArgs args);

    /// <summary>
    /// Raised for each client that answers a discovery probe.
    /// </summary>
    public delegate void ClientDiscovered(object sender, ClientDiscoveredArgs args);

    /// <summary>
    /// A result of a signing session. All values are strings, port and times included.
    /// </summary>
    public class DocReceivedArgs : EventArgs
    {
        public string clientIdentifier { get; set; }
        public string friendlyName { get; set; }
        public string portNumber { get; set; }
        public string deviceType { get; set; }
        public string licenceKey { get; set; }
        /// <summary>
        /// Name of the sent PDF, without extension.
        /// </summary>
        public string sentPDFFileName { get; set; }
        public string sentTime { get; set; }
        /// <summary>
        /// As the client gives it: "yyyy-MM-dd HH.mm.ss".
        /// </summary>
        public string receivedTime { get; set; }
        /// <summary>
        /// "1" signed, "0" not signed.
        /// </summary>
        public string docSignedStatus { get; set; }
        /// <summary>
        /// Result code: SIGNSUCCESS, SIGNCANCELLED, RECEIPTRECEIVEDSUCCESS, ...
        /// </summary>
        public string receivedMessage { get; set; }
        public string receivedPDFFilePath { get; set; }
        public string receivedParameterFilePath { get; set; }
    }

    /// <summary>
    /// A client that answered a discovery probe.
    /// </summary>
    public class ClientDiscoveredArgs : EventArgs
    {
        public string clientIdentifier { get; set; }
        public int portNumber { get; set; }
        public string friendlyName { get; set; }
        public string deviceType { get; set; }
        public string licenceKey { get; set; }
        public int signingSessionTimeOut { get; set; }
        public bool checkForSignaturePad { get; set; }
    }
}
