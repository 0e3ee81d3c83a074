/*
 * Declares delegate signatures for callbacks. One passes a button caption and a status, one passes
 * ten strings describing a sent and received document, one passes a PDF path, and the rest take no
 * arguments.
 */
using System;
using System.Windows.Forms;

namespace pDocProAutomaticOriginator
{
    public delegate void UpdateFormControls(string buttonCaption, string status);
    /// <summary>
    /// All ten values, including port number and times, are strings, so callers format them before
    /// invoking.
    /// </summary>
    public delegate void UpdateDocumentList(string clientIdentifier, string friendlyName, string portNumber,
                                     string sentPDFFileName, string sentTime, string receivedPDFPath,
                                     string receivedParameterFilePath, string receivedTime,
                                     string docSignedStatus, string receivedMessage);
    public delegate void InvokeCloseForm();
    public delegate void InvokeSaveConfirm();
    public delegate void InvokeEnableTerminateButton();
    public delegate void InvokeDisableTerminateButton();
    public delegate void InvokePrint(String pdfPath);
    public delegate void InvokeEnableSaveButton();
}
