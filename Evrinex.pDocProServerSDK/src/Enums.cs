using System;

namespace Evrinex.pDocProServerSDK
{
    /// <summary>
    /// Availability of a client. Each value also goes by its upper-case name.
    /// </summary>
    public enum ClientStatus
    {
        Available,
        Busy,
        NotAvailable,
        AVAILABLE = Available,
        BUSY = Busy,
        NOT_AVAILABLE = NotAvailable
    }

    /// <summary>
    /// What the client does with a pushed document. The value is sent as a number.
    /// </summary>
    public enum ClientActionType
    {
        Signing = 0,
        ANNOTATE = 1,
        SIGN = Signing
    }

    /// <summary>
    /// Receipt sent to the client for a signed document.
    /// </summary>
    public enum DocReceiptStatus
    {
        ACCEPT,
        REJECT
    }
}
