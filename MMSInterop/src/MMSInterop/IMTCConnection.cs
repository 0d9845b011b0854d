using System;
using Zennotia.CalApp.Common;

namespace MMSInterop
{
    /// <summary>
    /// Every member of this contract is for one connection to a remote instrument. Open must report
    /// NoError before commands or file transfers are attempted, and Close ends that connection.
    /// </summary>
    public interface IMTCConnection
    {
        #region Properties

        /// <summary>
        /// Timeout applied to the connection. The unit is set by the implementing class.
        /// </summary>
        int ConnectionTimeout { get; set; }

        /// <summary>
        /// Read-only because the state is driven by Open and Close, not set by callers.
        /// </summary>
        MTConnectionState ConnectionState { get; }
                
        /// <summary>
        /// Settable so the transfer protocol can be chosen before SendFile or ReceiveFile is
        /// called.
        /// </summary>
        FileTransferProtocol FTPProtocol { get; set; }

        #endregion

        #region Public Method
        /// <summary>
        /// Opens a Connection with a T-SCAN 880i, M5/5 or i810 Series Instruments 
        /// and if successful, tests for the presence of the software on the remote 
        /// instrument.
        /// </summary>
        /// <returns>
        ///     ConnectionError.NoError or
        ///     ConnectionError.PortNotAvailable or
        ///     ConnectionError.NoHandshake
        /// </returns>
        ConnectionError Open();

        /// <summary>
        /// Closes the current connection with a remote T-SCAN 880i, M5/5 or i810 Series Instrument.
        /// </summary>
        void Close();

        /// <summary>
        /// Creates a partial class instance that represents a T-SCAN 880i
        /// command object
        /// </summary>
        MTCCommand880C CreateCommand();

        /// <summary>
        /// Creates a partial class instance that represents a i810 
        /// command object
        /// </summary>
        MTCCommandi810 CreateCommandi810();

        /// <summary>
        /// Creates a partial class instance that represents a M5/50 command object
        /// </summary>
        MTCCommandVM5x0 CreateCommandVM5x0();

        /// <summary>
        /// Creates a partial class instance that represents a IBeam command object
        /// </summary>
        MTCCommandi5k CreateCommandi5k();

        /// <summary>
        /// Sends a command and input parameters to a remote T-SCAN 880i,M5/5 or i810 Series 
        /// Instrument. Once sent, the local system will wait for a response back from the 
        /// remote instrument before returning to the caller.
        /// </summary>
        /// <param name="commandID">
        /// A V3 command listed in the v3common constants
        /// </param>
        /// <param name="inputParams">
        /// A valid internal MTC string that contains the
        /// input parameters 
        /// </param>
        /// <returns> 
        /// An internal MTC string that contains the output parameters 
        /// </returns>
        string[] ExecuteCommand(
            UInt16 commandID,
            string inputParams, 
            int commandTimeout, 
            int numRetry);

        /// <summary>
        /// Sends a file to the remote T-SCAN 880i, M5/5 or i810 Series Instrument and then closes it
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to send
        /// </param>
        /// <param name="progressCallback">
        /// A callback function that will be called during a file transfer to indicate the transfer is 
        /// in progress or complete.
        /// </param>
        void SendFile(string fileName, FileTransferProgress progressCallback);

        /// <summary>
        /// Receives a binary file from the remote T-SCAN 880i, M5/5 or i810 Series Instrument and then closes it
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to receive
        /// </param>
        /// <param name="progressCallback">
        /// A callback function that will be called during a file transfer to indicate the transfer is 
        /// in progress or complete.
        /// </param>
        void ReceiveFile(string fileName, FileTransferProgress progressCallback);

        /// <summary>
        /// Sets the instrument into four modes: Sync, Async, Sync888 and Checksum
        /// </summary>
        void SetMode(ConnectionMode mode);

        /// <summary>
        /// Sends a signal to the 880i and request it to indicate what mode it is currently running in.
        /// </summary>
        ConnectionMode CheckMode();

        #endregion

        #region Public Delegates

        /// <summary>
        /// Receives the data points reported during a calibration.
        /// </summary>
        delegate void CalibrationProgress(int[] dataPoints);

        /// <summary>
        /// currentByteCount is expected to run from zero up to totalBytes. For example, 512 of 2048
        /// means a quarter of the file has moved, and equal values signal completion.
        /// </summary>
        delegate void FileTransferProgress(int totalBytes, int currentByteCount);

        /// <summary>
        /// Reports a status code as an int. Its values are defined by the implementing class, not
        /// by this contract.
        /// </summary>
        delegate void SoftwareStatusUpdate(int Status);

        #endregion
    }
}
