using System;

namespace MMSInterop
{
    /// <summary>
    /// Result of IMTCConnection.Open.
    /// </summary>
    public enum ConnectionError
    {
        NoError,
        PortNotAvailable,
        NoHandshake
    }

    /// <summary>
    /// The modes an instrument is set into by IMTCConnection.SetMode.
    /// </summary>
    public enum ConnectionMode
    {
        Sync,
        Async,
        Sync888,
        Checksum
    }

    /// <summary>
    /// State of an IMTCConnection, driven by Open and Close. Its values belong to the implementing
    /// class.
    /// </summary>
    public enum MTConnectionState
    {
    }

    /// <summary>
    /// Protocol used by IMTCConnection.SendFile and ReceiveFile. Its values belong to the
    /// implementing class.
    /// </summary>
    public enum FileTransferProtocol
    {
    }

    /// <summary>
    /// T-SCAN 880i command object.
    /// </summary>
    public partial class MTCCommand880C
    {
    }

    /// <summary>
    /// i810 command object.
    /// </summary>
    public partial class MTCCommandi810
    {
    }

    /// <summary>
    /// M5/50 command object.
    /// </summary>
    public partial class MTCCommandVM5x0
    {
    }

    /// <summary>
    /// IBeam command object.
    /// </summary>
    public partial class MTCCommandi5k
    {
    }
}
