// Opaque stand-ins for the native types that Module1 points at. Module1 is the managed half of a
// mixed-mode module; these types, and the code that gives them their layout and behaviour, belong
// to its native half, which is not here. They let Module1 compile and carry no data of their own.
using System;

/// <summary>
/// Each struct here has no fields, and Module1's externs and fields take them only as pointers; C#
/// gives an empty struct a sizeof of 1, so sizeof or pointer arithmetic on these does not match the
/// native objects.
/// </summary>
internal struct MeSerial
{
    /// <summary>
    /// The members take the implicit values 0 to 4, from EPortAvailable to EPortUnknown.
    /// </summary>
    internal enum EPort
    {
        EPortAvailable,
        EPortNotAvailable,
        EPortInUse,
        EPortInvalid,
        EPortUnknown
    }

    /// <summary>
    /// This enum and the ones after it have no named members, so any value of them is just a cast
    /// integer, with 0 as the default.
    /// </summary>
    internal enum EBaudrate
    {
    }

    internal enum EDataBits
    {
    }

    internal enum EParity
    {
    }

    internal enum EStopBits
    {
    }

    internal enum EEvent
    {
    }

    internal struct CDCB
    {
    }
}

/// <summary>
/// __uninitialized is 0, the value Module1.__native_startup_state holds before anything sets it.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized
}

internal struct HDREntry
{
}

internal struct MRKEntry
{
}

internal struct MTCommander
{
}

internal struct MTLog
{
}

internal struct MTRSP
{
}

internal struct MTTicket
{
}

internal struct MeCharQ
{
}

/// <summary>
/// MeDSP pointers reach agt, agw, agx and ahc as their self argument.
/// </summary>
internal struct MeDSP
{
}

internal struct MeDisto
{
}

internal struct MeFile
{
}

internal struct MeInSerial
{
}

internal struct MeModem
{
}

internal struct MeMutex
{
}

internal struct MeOutSerial
{
}

internal struct MeQ
{
}

internal struct MeQElement
{
}

internal struct MeSemaphore
{
}

internal struct MeSerialThread
{
}

/// <summary>
/// MeString is both the self and the argument type of aug and aut, and aug returns one.
/// </summary>
internal struct MeString
{
}

internal struct MeStringTokenizer
{
}

internal struct MeThread
{
}

/// <summary>
/// axr, axs and axt take a MeZModem as self and a zmodem_ftcs for the transfer.
/// </summary>
internal struct MeZModem
{
}

internal struct MtDosFile
{
}

internal struct MtFile
{
}

internal struct MtMem
{
}

internal struct MtSPI
{
}

internal struct MtYModem
{
}

internal struct RSPEntry
{
}

internal struct TCKEntry
{
}

internal struct _COMMTIMEOUTS
{
}

internal struct _COMSTAT
{
}

internal struct _DCB
{
}

internal struct _DSP_HEADER
{
}

internal struct _DistoMeasurementData
{
}

internal struct _EXCEPTION_POINTERS
{
}

internal struct _I2C_TRANS
{
}

internal struct _OVERLAPPED
{
}

internal struct _SECURITY_ATTRIBUTES
{
}

internal struct _iobuf
{
}

internal struct _stat64i32
{
}

internal struct e
{
}

internal struct spi_At25df081
{
}

internal struct spi_M25P16
{
}

internal struct spi_MiniBrd
{
}

internal struct spi_SST25VF010
{
}

internal struct spi_dev
{
}

internal struct stat
{
}

internal struct tm
{
}

internal struct usb_bus
{
}

/// <summary>
/// Module1.usb_handle and usb_dev point at usb_dev_handle and usb_device, and both start as null
/// pointers.
/// </summary>
internal struct usb_dev_handle
{
}

internal struct usb_device
{
}

internal struct zmodem_ftcs
{
}

internal struct zmodem_meminfo
{
}

namespace std
{
    internal struct ao
    {
    }

    internal struct av
    {
    }

    internal struct ax
    {
    }

    internal struct be
    {
    }

    internal struct bv
    {
        internal struct sentry
        {
        }
    }

    internal struct bw
    {
    }

    internal struct cq
    {
    }

    internal struct cr
    {
    }

    internal struct cs
    {
    }

    internal struct eh
    {
    }

    internal struct ei
    {
    }

    internal struct exception
    {
    }

    internal struct ios_base
    {
    }

    internal struct logic_error
    {
    }

    internal struct runtime_error
    {
    }
}

namespace b
{
    /// <summary>
    /// adk takes a pointer to this type.
    /// </summary>
    internal struct LanguageSupport
    {
    }

    internal struct Progress
    {
        internal struct State
        {
        }
    }

    internal struct ThisModule
    {
    }
}

namespace MMSInterop
{
    /// <summary>
    /// Declared in MMSInterop, unlike the global-namespace types above, so code in that namespace
    /// can name it without a qualifier.
    /// </summary>
    internal struct MMSZModem
    {
    }
}
