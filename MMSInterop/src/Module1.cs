/*
 * Declares native entry points from the C runtime (MSVCR80.dll), kernel32, libusb0 and delib.dll,
 * along with static helpers that read and write native objects through raw pointers at fixed byte
 * offsets, so each helper depends on the memory layout of the type it is given. Start-up and
 * shutdown code keeps a failure message in a GC handle stored inside a LanguageSupport object,
 * adjusts a shared count with Interlocked calls, and runs exit callbacks, adding a final step when
 * that count reaches zero. The at-exit tables are allocated only after a reference-counted lock
 * has been set up. The remaining helpers are independent building blocks: CRC routines, Win32
 * serial-port, queue, mutex, semaphore and thread wrappers, C stdio file helpers, a string type
 * over a malloc'd buffer, a '$...*HH' command parser and ZModem transfer setup. Failures come back
 * as 0/1 or 0/-1 results or Win32 error codes, while the string index checks end the process
 * instead.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1 {
    // Fields
    [FixedAddressValueType]
    internal static int unloadHandled;
    /// <summary>
    /// [FixedAddressValueType] keeps each of these statics at one address for the life of the
    /// domain, so native code can hold pointers to them. The four progress-state fields only change
    /// here when their Reset methods put them back to the default value.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress.State firstProgressState;
    [FixedAddressValueType]
    internal static bool moduleFlag;
    [FixedAddressValueType]
    internal static b.Progress.State secondProgressState;
    /// <summary>
    /// DomainUnload does its work only while this is nonzero. Together with unloadHandled, which
    /// the same method switches from 0 to 1 with Interlocked.Exchange, it makes the unload path run
    /// at most once until ResetUnloadHandled clears that flag.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloadEnabled;
    [FixedAddressValueType]
    internal static b.Progress.State thirdProgressState;
    [FixedAddressValueType]
    internal static b.Progress.State fourthProgressState;
    /// <summary>
    /// Capacity of the app-domain exit list, counted in entries. _initatexit_app_domain sets it to
    /// 0x20 for a 0x80-byte block, which gives 4 bytes per entry.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start of the app-domain exit list. It is stored in the form returned by _encode_pointer, so
    /// it must go through _decode_pointer before it can be dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// End marker of the same list, also encoded. It starts equal to the begin pointer, which marks
    /// the list as empty.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw value of the lock's GCHandle, or null when none is stored. GetLockHandle converts it
    /// back to a GCHandle, and SetLock and AcquireLockReference clear it before handing a new lock
    /// object to aea.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// Number of outstanding lock references. AcquireLockReference raises it, and
    /// ReleaseLockReference and ReleaseLock lower it and call aec when it reaches exactly zero.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockCount;

    // Methods
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="_encode_pointer"), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* pointer);

    /// <summary>
    /// _encode_pointer and _decode_pointer are inverse C runtime calls: a pointer saved in encoded
    /// form is usable again only after decoding. _encoded_null gives the encoded form of null,
    /// which can be used in comparisons.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="_decode_pointer"), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* pointer);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="_encoded_null"), SuppressUnmanagedCodeSecurity, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* _encoded_null();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int code);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    /// <summary>
    /// SerialSendBreak uses this to hold the break condition for 100 ms.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint milliseconds);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void axu(string message, Exception innerException);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void axu(string message);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void axv();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void axw(Exception innerException, Exception nestedException);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void axx(EventHandler handler);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* pointers);

    /// <summary>
    /// ThisCall passes the first argument as the native C++ object pointer, so each self parameter
    /// in these declarations must point at a live object of the matching native class, at the exact
    /// address of that object or sub-object.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void axz(std.exception* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* aya(std.exception* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.exception* ayb(std.exception* self, std.exception* other);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ayc(std.av* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ayd(void* memory);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* aye(std.av* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.av* ayf(std.av* self, std.av* other);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* memory);

    /// <summary>
    /// EntryPoint maps ayg to the C runtime malloc. ToWideString, ToAnsiString, StringGrow,
    /// StringAllocate and both ZModem setup methods allocate through it, and StringGrow releases
    /// older blocks through ayd.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="malloc"), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* ayg(uint size);

    /// <summary>
    /// These calls use 64-bit time values. GetTime and LocalTime further down forward to them
    /// unchanged.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe long _time64(long* time);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe tm* _localtime64(long* time);

    /// <summary>
    /// The delib.dll functions use StdCall, unlike the Cdecl C runtime imports, and take the device
    /// handle returned by DAPI_OpenDeviceInstance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("delib.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DAPI_WriteI2c(void* handle, _I2C_TRANS* transfer);

    [DllImport("delib.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DAPI_CloseDeviceInstance(void* handle);

    [DllImport("delib.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DAPI_OpenDeviceInstance(sbyte* module, byte moduleNumber);

    [DllImport("delib.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DAPI_WriteIoPorts(void* handle, uint channel, uint data);

    [DllImport("delib.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DAPI_ConfigIoPorts(void* handle, uint data);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* @new(uint size);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int atoi(sbyte* text);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ayh(std.be* self, sbyte* buffer, int count);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte ayi(std.bw* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ayj(std.bw* self, int state, [MarshalAs(UnmanagedType.U1)] bool reraise);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ayk(std.ios_base* self, int flags);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int ayl();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.be* aym(std.bw* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ayn(std.be* self, sbyte ch);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool ayo(int* first, int* second);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ayp(std.ios_base* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ayq(std.be* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool ayr();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ays(std.bv* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* ayt(std.bv* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ayu(std.be* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* ayv(std.bw* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool ayw(std.ios_base* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ayk(std.ios_base* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint ayx(sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* state, int rethrow);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* exception);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* exception, void* storage);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* exception, void* type, int adjectives, void* buildCatchObject);

    /// <summary>
    /// _itoa writes the digits of value in the given radix into buffer, followed by a terminating
    /// zero. CommanderParse uses radix 0x10, which produces lowercase hex letters.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* _itoa(int value, sbyte* buffer, int radix);

    /// <summary>
    /// The stdio wrappers further down pass origin 0, the C SEEK_SET value, so they seek from the
    /// start of the file.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fseek(_iobuf* file, int offset, int origin);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fsetpos(_iobuf* file, long* position);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fgetpos(_iobuf* file, long* position);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int feof(_iobuf* file);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fgetc(_iobuf* file);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint fread(void* buffer, uint size, uint count, _iobuf* file);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fflush(_iobuf* file);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint fwrite(void* buffer, uint size, uint count, _iobuf* file);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fclose(_iobuf* file);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe _iobuf* fopen(sbyte* fileName, sbyte* mode);

    /// <summary>
    /// Returns uint.MaxValue (INVALID_FILE_ATTRIBUTES) when the path cannot be queried. FileExists
    /// and DirectoryExists test for exactly that value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint GetFileAttributesW(char* fileName);

    /// <summary>
    /// UsbOpen calls usb_init before device_init, and device_init runs usb_find_busses,
    /// usb_find_devices and then usb_get_busses, so the bus list it walks is freshly built.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe usb_dev_handle* usb_open(usb_device* device);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern void usb_init();

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern void usb_set_debug(int level);

    [DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int usb_control_msg(usb_dev_handle* handle, int requestType, int request, int value, int index, sbyte* bytes, int size, int timeout);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe usb_bus* usb_get_busses();

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int usb_find_devices();

    [DllImport("libusb0.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern int usb_find_busses();

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int abs(int value);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* ayy(std.bv* self, sbyte* buffer, int count);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* ayz(std.bv* self, int offset, int origin);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cq* aza(std.bv* self, std.cq* position);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cr* azb(std.cr* self, sbyte* buffer, int count);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cr* azc(std.cr* self, int offset, int origin);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cq* azd(std.cr* self, std.cq* position);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cs* aze(std.cs* self, int flags);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool azf(std.cs* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azg(std.cs* self, sbyte* fileName, int mode, int protection);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azh(std.cs* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int azi(std.ios_base* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern unsafe bool azj(std.ios_base* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azk(std.bw* self, int state, [MarshalAs(UnmanagedType.U1)] bool reraise);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azl(std.cs* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int strncmp(sbyte* first, sbyte* second, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* CreateEventW(_SECURITY_ATTRIBUTES* attributes, int manualReset, int initialState, char* name);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int toupper(int ch);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ferror(_iobuf* file);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _stat64i32(sbyte* fileName, _stat64i32* status);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azm(std.bv* self, short value);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azm(std.bv* self, ushort value);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azm(std.bv* self, int value);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azm(std.bv* self, uint value);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azm(std.bv* self, float value);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.eh* azn(std.eh* self, int flags);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azo(std.eh* self, sbyte* fileName, int mode, int protection);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azp(std.eh* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.ei* azq(std.ei* self, int flags);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azr(std.ei* self, sbyte* fileName, int mode, int protection);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azs(std.ei* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern double log10(double value);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azt(std.ei* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void azu(std.eh* self);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern double atan2(double y, double x);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern int _purecall();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cr* azv(std.cr* self, sbyte* buffer, int count);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.cr* azv(std.cr* self, sbyte* buffer, int count, sbyte delimiter);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int azw(std.cr* self);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* azx(std.bv* self, sbyte ch);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* strncpy(sbyte* destination, sbyte* source, uint count);

    /// <summary>
    /// These Win32 handle calls return nonzero on success, and WaitForSingleObject returns 0 when
    /// the object was signalled. The queue, mutex, semaphore and thread wrappers test for exactly
    /// those values.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ReleaseMutex(void* handle);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint WaitForSingleObject(void* handle, uint milliseconds);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CloseHandle(void* handle);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* CreateMutexW(_SECURITY_ATTRIBUTES* attributes, int initialOwner, char* name);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ReleaseSemaphore(void* handle, int releaseCount, int* previousCount);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* CreateSemaphoreW(_SECURITY_ATTRIBUTES* attributes, int initialCount, int maximumCount, char* name);

    /// <summary>
    /// The serial helpers call these on the handle at byte 8 of a MeSerial object, and when a call
    /// returns 0 they record GetLastError in the int at byte 4.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetCommModemStatus(void* handle, uint* status);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ClearCommBreak(void* handle);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetCommBreak(void* handle);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FlushFileBuffers(void* handle);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int PurgeComm(void* handle, uint flags);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ClearCommError(void* handle, uint* errors, _COMSTAT* status);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ReadFile(void* handle, void* buffer, uint count, uint* read, _OVERLAPPED* overlapped);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WriteFile(void* handle, void* buffer, uint count, uint* written, _OVERLAPPED* overlapped);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetCommTimeouts(void* handle, _COMMTIMEOUTS* timeouts);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetCommTimeouts(void* handle, _COMMTIMEOUTS* timeouts);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WaitCommEvent(void* handle, uint* eventMask, _OVERLAPPED* overlapped);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetCommMask(void* handle, uint mask);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetCommState(void* handle, _DCB* dcb);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetCommState(void* handle, _DCB* dcb);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetupComm(void* handle, uint inQueue, uint outQueue);

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint GetLastError();

    /// <summary>
    /// SerialCheckPort is the caller here. It compares the result against -1
    /// (INVALID_HANDLE_VALUE), not null, because that is the failure value of CreateFileW.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* CreateFileW(char* fileName, uint access, uint shareMode, _SECURITY_ATTRIBUTES* attributes, uint creation, uint flags, void* templateFile);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.ax* azy(std.ax* self, std.ax* other);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.ao* azz(std.ao* self, std.ao* other);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern void exit(int code);

    /// <summary>
    /// bal, bam and ban back the strrchr, strstr and strchr wrappers further down and the MeString
    /// search methods.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* bal(sbyte* text, int ch);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* bam(sbyte* text, sbyte* pattern);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* ban(sbyte* text, int ch);

    /// <summary>
    /// ThreadTerminate is the caller. It passes exit code 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int TerminateThread(void* handle, uint exitCode);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int wcsncmp(char* first, char* second, uint count);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int atol(sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged), DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, SetLastError=true), SuppressUnmanagedCodeSecurity]
    public static extern uint GetTickCount();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* _ltoa(int value, sbyte* buffer, int radix);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainReasonKnown()
    {
        // uint.MaxValue serves as the 'no reason recorded' value for both reason fields. The
        // checks below treat any other value as known.
        return (__native_dllmain_reason != uint.MaxValue);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessAttach()
    {
        // Reason 1 is the Win32 DLL_PROCESS_ATTACH code. The 0 tested in IsProcessDetach is
        // DLL_PROCESS_DETACH.
        return (__native_dllmain_reason == 1);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessDetach()
    {
        return (__native_dllmain_reason == 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritReasonKnown()
    {
        return (__native_vcclrit_reason != uint.MaxValue);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeToInitialize()
    {
        // True when no DllMain reason is known, when a vcclrit reason is known, or when the
        // DllMain reason is neither attach (1) nor detach (0). It is false only inside process
        // attach or detach with no vcclrit reason: reason 1 with vcclrit reason uint.MaxValue
        // gives false, while reason 2 gives true.
        return ((__native_dllmain_reason == uint.MaxValue) || ((__native_vcclrit_reason != uint.MaxValue) || ((__native_dllmain_reason != 1) && (__native_dllmain_reason != 0))));
    }

    internal static unsafe int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // Two cases need initialization: acr() holds while hk is still false, or acs() holds while
        // hm is false and the native startup state is __uninitialized. NativeExitCallback clears
        // hk and hm, and when hv was set it resets that state, so this can report true again
        // afterwards.
        return ((acr() && !hk) || ((acs() && !hm) && (__native_startup_state == __enative_startup_state.__uninitialized)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return hl;
    }

    internal static void ResetUnloadEnabled()
    {
        unloadEnabled = 0;
    }

    internal static void ResetUnloadHandled()
    {
        // Clearing this flag re-arms DomainUnload, so its body can run once more the next time
        // unloadEnabled is nonzero.
        unloadHandled = 0;
    }

    internal static void ResetModuleFlag()
    {
        moduleFlag = false;
    }

    internal static void ResetThirdProgressState()
    {
        // default(b.Progress.State) is the all-zero value of that struct. The three sibling Reset
        // methods do the same for their own fields.
        thirdProgressState = default(b.Progress.State);
    }

    internal static void ResetSecondProgressState()
    {
        secondProgressState = default(b.Progress.State);
    }

    internal static void ResetFourthProgressState()
    {
        fourthProgressState = default(b.Progress.State);
    }

    internal static void ResetFirstProgressState()
    {
        firstProgressState = default(b.Progress.State);
    }

    internal static unsafe void InitializeDefaultDomain(b.LanguageSupport* i)
    {
        // The message is assigned before acv() runs, so while this phase executes, the root of
        // this LanguageSupport holds text that names it. Initialize's catch block reads text from
        // the same root through GcRootGetString.
        GcRootAssign((e*) i, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        acv();
    }

    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadHandler(b.LanguageSupport* i)
    {
        GcRootAssign((e*) i, "The C++ module failed to load during registration for the unload events.\n");
        // The message is set first so the root names the registration step while axx runs. axx
        // receives an EventHandler bound to DomainUnload.
        axx(new EventHandler(Module1.DomainUnload));
    }

    internal static void InvokeAppExitCallback()
    {
        _app_exit_callback();
    }

    internal static unsafe int NativeExitCallback(void* cookie)
    {
        // _exit_callback runs first, and the flags are cleared afterwards. _cexit runs only when
        // hv is set, and the startup state goes back to __uninitialized only after _cexit, which
        // lets NeedsInitialization report true for a later load. The result is always 0.
        _exit_callback();
        hk = false;
        if (hv)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            hv = false;
        }
        hm = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), PrePrepareMethod]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // Both conditions are needed. unloadEnabled must be nonzero, and Interlocked.Exchange
        // returns the old unloadHandled value, so only the first caller that sees 0 proceeds;
        // later calls on any thread return without doing anything.
        if ((unloadEnabled != 0) && (Interlocked.Exchange(ref unloadHandled, 1) == 0))
        {
            // The decrement happens before _app_exit_callback, and adn() follows only when that
            // decrement brought the count to zero. The final step therefore runs once, for the
            // last reference, after the exit callback.
            bool isLastReference = Interlocked.Decrement(ref hn) == 0;
            _app_exit_callback();
            if (isLastReference)
            {
                adn();
            }
        }
    }

    [DebuggerStepThrough, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Cleanup(b.LanguageSupport* i, Exception innerException)
    {
        try
        {
            // Same shape as DomainUnload but without the once-only guard. InvokeAppExitCallback
            // always runs, and adn() is added only when the decrement reaches zero. Any exception
            // goes to axw together with the exception that triggered the cleanup, instead of
            // propagating.
            if (Interlocked.Decrement(ref hn) == 0)
            {
                InvokeAppExitCallback();
                adn();
            }
            else
            {
                InvokeAppExitCallback();
            }
        }
        catch (Exception exception)
        {
            axw(innerException, exception);
        }
    }

    [DebuggerStepThrough, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(b.LanguageSupport* i)
    {
        // counted records whether the increment below has happened, so the catch block undoes it
        // through Cleanup only in that case. If GcRootAssign throws first, Cleanup is skipped.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GcRootAssign((e*) i, "The C++ module failed to load.\n");
            // The increment sits in the finally block of an empty try inside a constrained region.
            // The runtime does not interrupt a finally with a thread abort, so the increment and
            // counted = true happen together or not at all.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref hn);
                counted = true;
            }
            // adk(i) runs with the generic load-failure text already in the root. If it throws,
            // the catch reports the root's text together with the exception through axu.
            adk(i);
        }
        catch (Exception exception)
        {
            if (counted)
            {
                Cleanup(i, exception);
            }
            // GcRootGetString returns whatever text was last assigned to this root, so a phase
            // that replaced the message during adk is the one reported.
            axu(GcRootGetString((e*) i), exception);
        }
    }

    internal static unsafe b.LanguageSupport* LanguageSupportConstruct(b.LanguageSupport* i)
    {
        // Construct and Destruct must be paired. Construct allocates the GC handle that the assign
        // and read helpers depend on, and Destruct frees it and zeroes the slot.
        GcRootConstruct((e*) i);
        return i;
    }

    internal static unsafe void LanguageSupportDestruct(b.LanguageSupport* i)
    {
        GcRootDestruct((e*) i);
    }

    [DebuggerStepThrough]
    internal static unsafe e* GcRootConstruct(e* i)
    {
        // GCHandle.Alloc(null) creates a normal, strong handle with no target yet. Only the
        // handle's integer value is kept, in the first 4 bytes of the object, which is where every
        // GcRoot helper reads it back.
        IntPtr handle = (IntPtr) GCHandle.Alloc(null);
        *((int*) i) = (int) handle.ToPointer();
        return i;
    }

    [DebuggerStepThrough]
    internal static unsafe void GcRootDestruct(e* i)
    {
        GCHandle handle = (GCHandle) new IntPtr(*((int*) i));
        // Free releases the handle. Zeroing the slot afterwards leaves no stale handle value in
        // the native object.
        handle.Free();
        *((int*) i) = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe e* GcRootAssign(e* i, string value)
    {
        GCHandle handle = (GCHandle) new IntPtr(*((int*) i));
        // Setting the target keeps the string reachable through the handle, so the native object
        // can refer to a managed string without the string being collected. Each assignment drops
        // the previous string.
        handle.Target = value;
        return i;
    }

    internal static unsafe string GcRootGetString(e* i)
    {
        GCHandle handle = (GCHandle) new IntPtr(*((int*) i));
        // The cast expects the target to be a string or null. A fresh root from GcRootConstruct
        // yields null.
        return (string) handle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle()
    {
        // Returns a boxed GCHandle when a lock handle is stored, otherwise null. The ValueType
        // return type is what lets null stand for 'no handle'.
        if (lockHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(lockHandle));
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static unsafe void SetLock(object value)
    {
        // Clears the stored handle, then passes value to aea. lockCount is not changed, so the
        // existing reference count carries over to the new object.
        lockHandle = null;
        aea(value);
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLock()
    {
        return (aeb() != null);
    }

    [DebuggerStepThrough]
    internal static unsafe void AcquireLockReference()
    {
        // The first reference creates a fresh lock object and resets lockCount to 0 before the
        // increment, so a first call leaves lockCount at 1. Each later call adds one without
        // creating another object.
        if (!HasLock())
        {
            object lockObject = new object();
            lockHandle = null;
            aea(lockObject);
            lockCount = 0;
        }
        lockCount++;
    }

    [DebuggerStepThrough]
    internal static void ReleaseLockReference()
    {
        // Each release undoes one AcquireLockReference, and aec() runs when the count reaches
        // exactly 0. Calling this with lockCount already 0 takes it to -1, and aec is not called.
        lockCount--;
        if (lockCount == 0)
        {
            aec();
        }
    }

    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        // A lock must exist: Monitor.Enter throws ArgumentNullException when aeb() returns null.
        // Call InitializeLock first, or use TryEnterLock.
        Monitor.Enter(aeb());
    }

    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        Monitor.Exit(aeb());
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool entered = false;
        // Enters only when a lock exists and reports whether it did. Pair a true result with
        // TryExitLock or ExitLock.
        if (HasLock())
        {
            Monitor.Enter(aeb());
            entered = true;
        }
        return entered;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool exited = false;
        if (HasLock())
        {
            Monitor.Exit(aeb());
            exited = true;
        }
        return exited;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        // Adds a reference, creating the lock if none exists, and reports whether a lock object is
        // now present. _initatexit_m and _initatexit_app_domain build their exit tables only when
        // this returns true.
        AcquireLockReference();
        return HasLock();
    }

    [DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        // Same steps as ReleaseLockReference: decrement, then call aec() when the count reaches
        // zero.
        lockCount--;
        if (lockCount == 0)
        {
            aec();
        }
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (InitializeLock())
        {
            // 0x80 bytes with a capacity of 0x20 entries gives 4 bytes per entry. The block from
            // Marshal.AllocHGlobal is kept only in encoded form: ia and ib receive the same
            // encoded pointer and hz gets 0x20. The result is 1 on success and 0 when
            // InitializeLock fails.
            IntPtr memory = Marshal.AllocHGlobal(0x80);
            ia = (delegate*<void>*) _encode_pointer(memory.ToPointer());
            ib = ia;
            hz = 0x20;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when InitializeLock fails. In that case no
        // block is allocated and the three list fields keep their previous values.
        if (!InitializeLock())
        {
            return 1;
        }
        // Setting end equal to begin means no entries yet, and the size 0x20 is the capacity in
        // 4-byte slots of the 0x80-byte block.
        IntPtr memory = Marshal.AllocHGlobal(0x80);
        __onexitbegin_app_domain = (delegate*<void>*) _encode_pointer(memory.ToPointer());
        __onexitend_app_domain = __onexitbegin_app_domain;
        __exit_list_size_app_domain = 0x20;
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // typeof(b.ThisModule).Module is the module that contains this code, so metadata tokens
        // resolved through this handle refer to this assembly.
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The function-pointer value is reinterpreted as an int metadata token, resolved to a
        // method in this module, and the method's native entry address is returned. A value that
        // is not a valid method token for this module makes ResolveMethodHandle throw.
        RuntimeMethodHandle method = GetThisModuleHandle().ResolveMethodHandle((int) methodToken);
        return (delegate*<void*>) method.GetFunctionPointer().ToPointer();
    }

    internal static unsafe sbyte* RuntimeErrorWhat(std.runtime_error* i)
    {
        // The object 12 bytes into the runtime_error is passed to aye, and the resulting char
        // pointer is returned unchanged. LogicErrorWhat does the same for logic_error.
        return aye((std.av*) (((int) i) + 12));
    }

    internal static unsafe void CharQueueClear(MeCharQ* i)
    {
        // Runs under the mutex whose handle is at byte 8, waiting with no timeout. It zeroes the
        // ints at bytes 32, 36 and 44 (CharQueueCount reads 44), then releases the semaphore at
        // 0x10 by one; only when that release succeeds is the counter at 0x18 raised to match.
        WaitForSingleObject(*((void**) (((int) i) + 8)), uint.MaxValue);
        *((int*) (((int) i) + 32)) = 0;
        *((int*) (((int) i) + 0x24)) = 0;
        *((int*) (((int) i) + 0x2c)) = 0;
        if (ReleaseSemaphore(*((void**) (((int) i) + 0x10)), 1, null) != 0)
        {
            *((int*) (((int) i) + 0x18)) = *((int*) (((int) i) + 0x18)) + 1;
        }
        ReleaseMutex(*((void**) (((int) i) + 8)));
    }

    internal static unsafe ushort Crc16Msb(byte* ch, short len, ushort poly, ushort init, byte* pad, short pad_len)
    {
        // Data bytes and then pad bytes pass through the same register, so the result equals a CRC
        // over the data followed by the pad, with no final XOR; a len or pad_len of 0 or less
        // skips that loop. Example with init 0, poly 0x1021 and the single byte 0x01: the register
        // becomes 0x0100, seven shifts move the bit to 0x8000, and the eighth shifts it out and
        // applies poly, giving 0x1021.
        ushort crc = init;
        for (int index = 0; index < len; index++)
        {
            // The byte is XORed into bits 15..8 of the register. The cast keeps only 16 bits.
            crc = (ushort) ((ch[index] << 8) ^ crc);
            // Each of these eight lines is one bit step: if bit 15 is set, shift left and XOR
            // poly, otherwise just shift. The ushort cast drops the bit pushed out of the top.
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
        }
        for (int index = 0; index < pad_len; index++)
        {
            // pad is read only while index < pad_len, so it may be null when pad_len is 0.
            crc = (ushort) ((pad[index] << 8) ^ crc);
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
            crc = (ushort) (((crc & 0x8000) != 0) ? ((crc << 1) ^ poly) : (crc << 1));
        }
        return crc;
    }

    /// <summary>
    /// CRC-32 over len bytes starting from 0, with each input byte XORed into the top eight bits
    /// before eight shift steps.
    /// </summary>
    internal static unsafe uint Crc32Msb(byte* ch, short len, uint poly)
    {
        uint crc = 0;
        for (int index = 0; index < len; index++)
        {
            // Example with poly 0x04C11DB7 and the single byte 0x01: the register becomes
            // 0x01000000, seven shifts bring the bit to 0x80000000, and the eighth shifts it out
            // and applies poly, giving 0x04C11DB7.
            crc = (((uint) ch[index]) << 0x18) ^ crc;
            // uint arithmetic discards the bit shifted out of bit 31, so no mask is needed at each
            // step.
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
            crc = ((crc & 0x80000000) != 0) ? ((crc << 1) ^ poly) : (crc << 1);
        }
        return crc;
    }

    internal static unsafe ushort Crc16Lsb(byte* ch, short len, ushort poly, ushort init, byte* pad, short pad_len)
    {
        // This is the reflected form. Each byte is XORed into the low 8 bits, the register shifts
        // right, and poly is applied whenever the bit shifted out was 1. Data then pad bytes pass
        // through, with no final XOR. Example with init 0, poly 0xA001 and the byte 0x01: the
        // steps give 0xA001, 0xF001, 0xD801, 0xCC01, 0xC601, 0xC301, 0xC181 and finally 0xC0C1.
        ushort crc = init;
        for (int index = 0; index < len; index++)
        {
            crc = (ushort) (ch[index] ^ crc);
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
        }
        for (int index = 0; index < pad_len; index++)
        {
            crc = (ushort) (pad[index] ^ crc);
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
            crc = (ushort) (((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
        }
        return crc;
    }

    internal static unsafe uint Crc32Lsb(byte* ch, short len, uint poly)
    {
        // This is the reflected 32-bit form, starting from 0, with no pad and no final XOR.
        // Example with poly 0xEDB88320 and the single byte 0x01: the eight steps end at
        // 0x77073096, so the result for one byte equals the register after its eight steps.
        uint crc = 0;
        for (int index = 0; index < len; index++)
        {
            crc = crc ^ ch[index];
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
            crc = ((crc & 1) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
        }
        return crc;
    }

    internal static unsafe tm* LocalTime(long* _Time)
    {
        // The pointer goes straight to _localtime64. The tm it returns belongs to the C runtime,
        // not to caller memory, so it should be copied before the next call if it must be kept.
        return _localtime64(_Time);
    }

    internal static unsafe long GetTime(long* _Time)
    {
        return _time64(_Time);
    }

    internal static unsafe void DistoSetDevice(MeDisto* i, char* lpszDevice)
    {
        // Copies the wide string into the device-name field at byte 0x1c of the MeDisto object.
        // The terminator is copied too, because the test follows the store. No length is passed,
        // so the caller's string must fit the space reserved there.
        char* source = lpszDevice;
        char* target = (char*) (((int) i) + 0x1c);
        char ch;
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
    }

    /// <summary>
    /// Records the four settings in consecutive ints at bytes 100 (0x64), 0x68, 0x6c and 0x70.
    /// Nothing is sent to a port here, and the result is always 0.
    /// </summary>
    internal static unsafe int DistoSetSerialParameters(MeDisto* i, MeSerial.EBaudrate eBaudrate, MeSerial.EDataBits eDataBits, MeSerial.EParity eParity, MeSerial.EStopBits eStopBits)
    {
        *((int*) (((int) i) + 100)) = (int) eBaudrate;
        *((int*) (((int) i) + 0x68)) = (int) eDataBits;
        *((int*) (((int) i) + 0x6c)) = (int) eParity;
        *((int*) (((int) i) + 0x70)) = (int) eStopBits;
        return 0;
    }

    internal static unsafe int DistoIsOpen(MeDisto* i)
    {
        // Open state comes from the int at byte 8, the same offset SerialIsOpen tests on a
        // MeSerial.
        return (*((int*) (((int) i) + 8)) != 0) ? 1 : 0;
    }

    /// <summary>
    /// Both result fields of pData are set to -1 first, so a caller can tell they were not filled
    /// when a step fails. agd, age and agj then run in that order, and the first nonzero result is
    /// returned at once, skipping the remaining steps.
    /// </summary>
    internal static unsafe int DistoMeasure(MeDisto* i, _DistoMeasurementData* pData)
    {
        *((int*) (((int) pData) + 4)) = -1;
        *((int*) pData) = -1;
        int result = agd(i);
        if (result != 0)
        {
            return result;
        }
        result = age(i);
        if (result != 0)
        {
            return result;
        }
        result = agj(i, pData);
        if (result != 0)
        {
            return result;
        }
        // A nonzero int at byte 20 of the MeDisto object adds a final agn(i, 1) call, whose
        // result, cast to int, becomes the return value.
        if (*((int*) (((int) i) + 20)) != 0)
        {
            return (int) agn(i, 1);
        }
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SerialIsOpen(MeSerial* i)
    {
        return ((*((int*) (((int) i) + 8))) != 0);
    }

    internal static unsafe int DspWriteMessage(MeDSP* i, _DSP_HEADER* pHeader, byte* pData, uint suspend)
    {
        // The header is written first. The payload length comes from the ushort at byte 4 of the
        // header, so pData must hold at least that many bytes. The first nonzero result is
        // returned, and the payload is not sent when the header write fails.
        int result = agw(i, pHeader, suspend);
        if (result == 0)
        {
            result = agx(i, pData, *((ushort*) (((int) pHeader) + 4)), suspend);
            if (result == 0)
            {
                return 0;
            }
        }
        return result;
    }

    internal static unsafe ushort DspChecksum(MeDSP* i, byte* pData, ushort wLen)
    {
        // Plain 16-bit sum with wraparound. For example, 300 bytes of 0xFF add up to 76500, which
        // the ushort cast reduces to 76500 - 65536 = 10964. wLen 0 returns 0.
        ushort sum = 0;
        for (int index = 0; index < wLen; index++)
        {
            sum = (ushort) (pData[index] + sum);
        }
        return sum;
    }

    internal static unsafe int DspTransact(MeDSP* i, _DSP_HEADER* pReqHeader, byte* pData, byte* pConfData, ushort wCnfLength, ushort* pwRead, uint suspend)
    {
        int result;
        // The test reads previous, the value before the decrement, so the body runs once and then
        // again for previous = 3, 2 and 1: four attempts in total. Each attempt is a write
        // followed, when the write succeeds, by a confirmation read through ahc.
        byte retries = 3;
        byte previous;
        do
        {
            result = DspWriteMessage(i, pReqHeader, pData, suspend);
            if (result == 0)
            {
                result = ahc(i, pReqHeader, pConfData, wCnfLength, pwRead, suspend);
                if (result == 0)
                {
                    break;
                }
            }
            previous = retries;
            retries--;
        }
        while (previous > 0);
        // Returns 0 from the first attempt whose write and read both succeed, otherwise the result
        // of the last failing step.
        return result;
    }

    internal static unsafe int DspIdle(MeDSP* i)
    {
        return 0;
    }

    internal static unsafe int DspSendCommandR(MeDSP* i, uint suspend)
    {
        return agt(i, 0x52, 0x3e8, suspend);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SentryIsOk(std.bv.sentry* i)
    {
        // The byte at offset 4 of the sentry object decides the result, and any nonzero value
        // counts as OK.
        return (*((byte*) (((int) i) + 4)) != 0);
    }

    internal static unsafe int FileExists(sbyte* path)
    {
        // uint.MaxValue is INVALID_FILE_ATTRIBUTES, so any other result counts as existing,
        // whether the path names a file or a directory.
        return ((GetFileAttributesW((char*) path) == uint.MaxValue) ? 0 : 1);
    }

    internal static unsafe int DirectoryExists(sbyte* path)
    {
        uint attributes = GetFileAttributesW((char*) path);
        // Bit 0x10 is FILE_ATTRIBUTE_DIRECTORY. The failure value is excluded first because it has
        // every bit set, including this one.
        if ((attributes != uint.MaxValue) && ((attributes & 0x10) != 0))
        {
            return 1;
        }
        return 0;
    }

    internal static unsafe int FileOpen(MeFile* i, sbyte* name, sbyte* mode)
    {
        // The name is copied to byte 8 and the mode to byte 0x108, which leaves 0x100 (256) bytes
        // for the name including its terminator. fopen then opens the stored copy with the
        // caller's mode, and the FILE pointer goes to byte 4, where every other MeFile helper
        // reads it.
        sbyte* fileName = (sbyte*) (((int) i) + 8);
        sbyte* source = name;
        sbyte* target = fileName;
        sbyte ch;
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
        source = mode;
        target = (sbyte*) (((int) i) + 0x108);
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
        _iobuf* file = fopen(fileName, mode);
        *((int*) (((int) i) + 4)) = (int) file;
        // Returns 1 when fopen succeeded. On failure the stored pointer is null, so FileIsOpen
        // reports 0.
        return (file != null) ? 1 : 0;
    }

    internal static unsafe int FileClose(MeFile* i)
    {
        // The pointer is zeroed even when fclose reports an error, so FileIsClosed becomes 1
        // either way. The fclose result is returned: 0 on success, EOF on failure.
        int result = fclose(*((_iobuf**) (((int) i) + 4)));
        *((int*) (((int) i) + 4)) = 0;
        return result;
    }

    internal static unsafe int FileIsOpen(MeFile* i)
    {
        return (*((int*) (((int) i) + 4)) != 0) ? 1 : 0;
    }

    internal static unsafe int FileIsClosed(MeFile* i)
    {
        return (*((int*) (((int) i) + 4)) == 0) ? 1 : 0;
    }

    internal static unsafe uint FileWrite(MeFile* i, void* lpBuffer, uint dwBytesToWrite)
    {
        // With element size 1, fwrite's count equals the number of bytes written. The flush after
        // every write pushes the data out of the stdio buffer at once, at the cost of one flush
        // per call.
        uint written = fwrite(lpBuffer, 1, dwBytesToWrite, *((_iobuf**) (((int) i) + 4)));
        fflush(*((_iobuf**) (((int) i) + 4)));
        return written;
    }

    internal static unsafe uint FileReadFirstLine(MeFile* i, void* lpBuffer, uint dwBufferSize)
    {
        uint count = 0;
        // Rewinds first, so it always reads the first line whatever the current position.
        // Characters are copied until a '\n', end of file or dwBufferSize bytes. The newline is
        // consumed but not stored, a '\r' before it is kept, and no terminating zero is written.
        // Example: for "ab\r\ncd" it returns 3 ('a', 'b', '\r'), and a following FileReadLine
        // returns 2 ('c', 'd').
        fseek(*((_iobuf**) (((int) i) + 4)), 0, 0);
        sbyte ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
        if (feof(*((_iobuf**) (((int) i) + 4))) == 0)
        {
            // When the buffer fills, the character just fetched has already left the stream and is
            // not stored. With dwBufferSize 1 and "ab\n", 'a' is returned and 'b' is consumed.
            while ((count < dwBufferSize) && (ch != '\n'))
            {
                ((sbyte*) lpBuffer)[count] = ch;
                count += 1;
                ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
                // feof is tested after each fgetc, so the EOF value, which is -1 after the sbyte
                // cast, is never copied into the buffer.
                if (feof(*((_iobuf**) (((int) i) + 4))) != 0)
                {
                    break;
                }
            }
        }
        return count;
    }

    internal static unsafe uint FileReadLine(MeFile* i, void* lpBuffer, uint dwBufferSize)
    {
        uint count = 0;
        // Same loop as FileReadFirstLine without the rewind, so it continues from the current
        // position and successive calls return successive lines. A result of 0 can mean an empty
        // line or end of file; FileHasMore tells them apart.
        sbyte ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
        if (feof(*((_iobuf**) (((int) i) + 4))) == 0)
        {
            while ((count < dwBufferSize) && (ch != '\n'))
            {
                ((sbyte*) lpBuffer)[count] = ch;
                count += 1;
                ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
                if (feof(*((_iobuf**) (((int) i) + 4))) != 0)
                {
                    break;
                }
            }
        }
        return count;
    }

    internal static unsafe int FileSkipLine(MeFile* i)
    {
        // Reads up to and including the next '\n' and returns 1, or returns 0 when end of file
        // comes first.
        sbyte ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
        while (feof(*((_iobuf**) (((int) i) + 4))) == 0)
        {
            if (ch == '\n')
            {
                return 1;
            }
            ch = (sbyte) fgetc(*((_iobuf**) (((int) i) + 4)));
        }
        return (ch == '\n') ? 1 : 0;
    }

    internal static unsafe int FileHasMore(MeFile* i)
    {
        // feof becomes true only after a read has tried to go past the end. So this still returns
        // 1 right after the last character is read, and returns 0 only once a further read hit end
        // of file.
        return (feof(*((_iobuf**) (((int) i) + 4))) == 0) ? 1 : 0;
    }

    internal static unsafe void FileSeek(MeFile* i, int offset, int origin)
    {
        fseek(*((_iobuf**) (((int) i) + 4)), offset, origin);
    }

    internal static unsafe void FileRewind(MeFile* i)
    {
        // Origin 0 is SEEK_SET, so this moves to the first byte and clears the end-of-file
        // indicator. Unlike rewind, it leaves the error indicator as it was.
        fseek(*((_iobuf**) (((int) i) + 4)), 0, 0);
    }

    internal static unsafe usb_device* device_init(uint vendorid, uint productid)
    {
        // Rescans busses and devices on every call, so devices attached since the last call are
        // seen. The walk uses raw offsets into the libusb structures: the bus's device list at
        // byte 520, each next pointer at byte 0, and the vendor and product IDs as ushorts at
        // bytes 532 and 534. The first match is returned, or null when none matches.
        usb_find_busses();
        usb_find_devices();
        usb_bus* bus = usb_get_busses();
        while (bus != null)
        {
            usb_device* device = *((usb_device**) (((int) bus) + 520));
            while (device != null)
            {
                // The IDs are read as ushort and compared with uint parameters, so an argument
                // above 0xFFFF can never match.
                if ((*((ushort*) (((int) device) + 532)) == vendorid) && (*((ushort*) (((int) device) + 534)) == productid))
                {
                    return device;
                }
                device = *((usb_device**) device);
            }
            bus = *((usb_bus**) bus);
        }
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UsbOpen()
    {
        // Debug output is set to level 0 and usb_init runs before any scan. The first
        // vendor/product pair is tried, then the second, and the handle from usb_open goes into
        // usb_handle. The result is true only when that handle is non-null. When neither device is
        // found, usb_dev is null, usb_handle keeps its old value, and false is returned.
        usb_set_debug(0);
        usb_init();
        usb_dev = device_init(0x2038, 0x1004);
        if (usb_dev == null)
        {
            usb_dev = device_init(0x4b0, 0x1004);
            if (usb_dev == null)
            {
                return false;
            }
            usb_handle = usb_open(usb_dev);
        }
        else
        {
            usb_handle = usb_open(usb_dev);
        }
        return usb_handle != null;
    }

    internal static unsafe char* ToWideString(string input)
    {
        int length = input.Length;
        uint count = (uint) (length + 1);
        // Allocates length + 1 UTF-16 units at 2 bytes each: "abc" gives count 4 and 8 bytes. When
        // count exceeds 0x7fffffff the byte size is clamped to uint.MaxValue, so doubling cannot
        // wrap around to a small value.
        uint size = (count <= 0x7fffffff) ? (count << 1) : uint.MaxValue;
        char* result = (char*) ayg(size);
        int index;
        for (index = 0; index < length; index++)
        {
            result[index] = input[index];
        }
        // The terminating zero goes at index length, which is the last slot allocated.
        result[index] = '\0';
        return result;
    }

    internal static unsafe sbyte* ToAnsiString(string input)
    {
        int length = input.Length;
        // Allocates one byte per char plus a terminator. Each UTF-16 unit is cut to its low 8
        // bits: 'é' (U+00E9) becomes byte 0xE9, and a char such as U+0100 becomes 0, which ends
        // the string early for C readers.
        sbyte* result = (sbyte*) ayg((uint) (length + 1));
        int index;
        for (index = 0; index < length; index++)
        {
            result[index] = (sbyte) input[index];
        }
        result[index] = 0;
        return result;
    }

    internal static unsafe int ZModemSeek(MMSInterop.MMSZModem* i, zmodem_meminfo* pmem, int method, int offset)
    {
        // Both stream objects, at bytes 1688 and 1696, are positioned at offset from the start
        // (origin 0), and that same offset is returned as the new position.
        azc((std.cr*) (((int) i) + 1688), offset, 0);
        ayz((std.bv*) (((int) i) + 1696), offset, 0);
        return offset;
    }

    internal static unsafe sbyte* StringGetBuffer(MeString* i)
    {
        return *((sbyte**) (((int) i) + 4));
    }

    internal static unsafe int PositionToOffset(std.cq* i)
    {
        // The int at byte 0 and the int at byte 8 of the position object are added to form a
        // single offset.
        return (*((int*) i) + *((int*) (((int) i) + 8)));
    }

    internal static unsafe int ModemCompare(MeModem* i, sbyte* str1, sbyte* str2, int len)
    {
        // Both strings are measured first, and if either is shorter than len the result is 0
        // before any character is compared. len 0 returns 1, and a negative len becomes a huge
        // uint in the length tests and returns 0. Example: "OK\r" and "OK" give 1 with len 2 and 0
        // with len 3.
        sbyte* end1 = str1;
        while (*end1 != 0)
        {
            end1++;
        }
        if ((uint) (end1 - str1) < (uint) len)
        {
            return 0;
        }
        sbyte* end2 = str2;
        while (*end2 != 0)
        {
            end2++;
        }
        if ((uint) (end2 - str2) < (uint) len)
        {
            return 0;
        }
        for (int index = 0; index < len; index++)
        {
            if (str1[index] != str2[index])
            {
                return 0;
            }
        }
        return 1;
    }

    internal static unsafe int CommanderParse(MTCommander* i, sbyte* buf, int* argc, sbyte* argv)
    {
        // Expects "$fields*HH": the XOR of every character between '$' and '*', followed by
        // exactly two uppercase hex digits. Returns -2 when the first character is not '$', -3 on
        // a framing or checksum error, and 0 on success. Example "$A,B*2F": 0x41 ^ 0x2C ^ 0x42 =
        // 0x2F matches, giving argc 2 with "A" and "B". argv is used as consecutive 0x1000-byte
        // slots, so it must hold 0x20 of them (128 KiB).
        byte checksum = 0;
        ushort position = 0;
        *argc = 0;
        sbyte* cursor = buf + 1;
        if (*buf != '$')
        {
            return -2;
        }
        sbyte ch = *cursor;
        if (ch != '*')
        {
            while (true)
            {
                checksum = (byte) (ch ^ checksum);
                cursor++;
                ch = *cursor;
                if (ch == 0)
                {
                    // On every -3 path the computed checksum is written as lowercase hex into the
                    // first slot. Only the mismatch path further down also writes the received
                    // value, into the second slot.
                    _itoa(checksum, argv, 0x10);
                    return -3;
                }
                if (ch == '*')
                {
                    break;
                }
            }
        }
        cursor++;
        ch = *cursor;
        if (ch == 0)
        {
            _itoa(checksum, argv, 0x10);
            return -3;
        }
        sbyte high = ch;
        cursor++;
        ch = *cursor;
        if (ch == 0)
        {
            _itoa(checksum, argv, 0x10);
            return -3;
        }
        sbyte low = ch;
        // A character that is not a hex digit maps to 0 through CommanderHexValue, so "*zz" yields
        // an expected value of 0.
        byte expected = (byte) ((CommanderHexValue(i, high) << 4) | CommanderHexValue(i, low));
        // cursor[1] must be the terminator, so anything after the two digits is a framing error.
        if (cursor[1] != 0)
        {
            _itoa(checksum, argv, 0x10);
            return -3;
        }
        // An expected value of 0 turns off the comparison, so "*00", or any pair of non-hex
        // digits, accepts every checksum.
        if ((expected != 0) && (expected != checksum))
        {
            _itoa(checksum, argv, 0x10);
            _itoa(expected, argv + 0x1000, 0x10);
            return -3;
        }
        // Second pass: restart just after '$' and split on commas. The '*' ends the scan and is
        // never copied into a field.
        cursor = buf + 1;
        ch = *cursor;
        if (ch != '*')
        {
            while (ch != 0)
            {
                if (ch == ',')
                {
                    argv[position] = 0;
                    int count = *argc;
                    // On the last of the 0x20 slots the pointer stops advancing. Later commas then
                    // restart that slot at position 0, so extra fields overwrite it.
                    position = 0;
                    if (count < 0x1f)
                    {
                        *argc = count + 1;
                        argv += 0x1000;
                    }
                }
                else if (position < 0xfff)
                {
                    // Each field keeps at most 0xfff characters, so its terminator still fits in
                    // the 0x1000-byte slot. Any further characters of that field are dropped.
                    argv[position] = ch;
                    position = (ushort) (position + 1);
                }
                cursor++;
                ch = *cursor;
                if (ch == '*')
                {
                    break;
                }
            }
        }
        // The last field is terminated and counted here because no comma follows it, and argc
        // stops at 0x20. A body with no fields, as in "$*00", still yields argc 1 with an empty
        // first field.
        argv[position] = 0;
        int total = *argc;
        if (total < 0x20)
        {
            *argc = total + 1;
        }
        return 0;
    }

    /// <summary>
    /// Accepts only '0'-'9' and uppercase 'A'-'F'. The unsigned byte subtraction makes any smaller
    /// character wrap to a large value and fail the range test.
    /// </summary>
    internal static unsafe ushort CommanderHexValue(MTCommander* i, sbyte ch)
    {
        if (((byte) (ch - '0')) <= 9)
        {
            return (ushort) (((byte) ch) - '0');
        }
        if (((byte) (ch - 'A')) <= 5)
        {
            return (ushort) (((byte) ch) - 'A' + 10);
        }
        // Any other character, lowercase hex included, returns 0, which cannot be told apart from
        // the result for '0'.
        return 0;
    }

    internal static unsafe void CommanderToUpper(MTCommander* i, sbyte* str)
    {
        // The length is measured again before every character, so the loop stops at the terminator
        // and its cost grows with the square of the string length. Each byte goes through the C
        // toupper.
        for (int index = 0; ; index++)
        {
            sbyte* end = str;
            while (*end != 0)
            {
                end++;
            }
            if (index >= (int) (end - str))
            {
                break;
            }
            str[index] = (sbyte) toupper(str[index]);
        }
    }

    internal static unsafe int GetFileStatus(sbyte* _Filename, stat* _Stat)
    {
        // The stat buffer is reinterpreted as _stat64i32. The call returns 0 on success and -1
        // when the file cannot be examined.
        return _stat64i32(_Filename, ((_stat64i32*) _Stat));
    }

    internal static unsafe sbyte* DosFileGetName(MtDosFile* i)
    {
        // Returns the name pointer stored at byte 24 without copying it, so the text stays owned
        // by the MtDosFile.
        return *((sbyte**) (((int) i) + 24));
    }

    internal static unsafe int DosFileClose(MtDosFile* i)
    {
        // The FILE pointer at byte 36 is the one used by every MtDosFile helper. It is zeroed
        // after fclose, and 0 is returned whatever fclose reported.
        fclose(*((_iobuf**) (((int) i) + 36)));
        *((int*) (((int) i) + 36)) = 0;
        return 0;
    }

    /// <summary>
    /// Returns 0 when no stream error is set and -1 when ferror reports one. pReadCount is set
    /// either way.
    /// </summary>
    internal static unsafe int DosFileRead(MtDosFile* i, byte* bufptr, int count, int* pReadCount)
    {
        *pReadCount = (int) fread(bufptr, 1, (uint) count, *((_iobuf**) (((int) i) + 36)));
        int result = -1;
        if (ferror(*((_iobuf**) (((int) i) + 36))) == 0)
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe int DosFileWrite(MtDosFile* i, byte* bufptr, int count)
    {
        int result = 0;
        // Returns -1 on a short write and 0 when every byte was written.
        if (((int) fwrite(bufptr, 1, (uint) count, *((_iobuf**) (((int) i) + 36)))) != count)
        {
            result = -1;
        }
        return result;
    }

    internal static unsafe int DosFileNotSupported(MtDosFile* i)
    {
        // A fixed -1 result, used for operations this file type does not provide.
        return -1;
    }

    internal static unsafe int BaseFileInitialize(MtFile* i)
    {
        // In the base versions, Initialize returns 0, and read, write, skip and the numbered
        // operations below all return -1, so a base MtFile reports failure for them.
        return 0;
    }

    internal static unsafe int BaseFileNotSupported1(MtFile* i)
    {
        return -1;
    }

    internal static unsafe int BaseFileNotSupported2(MtFile* i)
    {
        return -1;
    }

    internal static unsafe int BaseFileRead(MtFile* i, byte* bufptr, int count, int* pReadCount)
    {
        return -1;
    }

    internal static unsafe int BaseFileWrite(MtFile* i, byte* bufptr, int count)
    {
        return -1;
    }

    internal static unsafe int BaseFileSkip(MtFile* i, int count)
    {
        return -1;
    }

    internal static unsafe int BaseFileNotSupported3(MtFile* i)
    {
        return -1;
    }

    internal static unsafe int BaseFileNotSupported4(MtFile* i)
    {
        return -1;
    }

    internal static unsafe int BaseFileNotSupported5(MtFile* i)
    {
        return -1;
    }

    /// <summary>
    /// Stores dwSize in the int at byte 16 and returns 0. No file is resized or touched.
    /// </summary>
    internal static unsafe int BaseFileSetSize(MtFile* i, uint dwSize)
    {
        *((int*) (((int) i) + 16)) = (int) dwSize;
        return 0;
    }

    internal static unsafe ushort LogHeaderChecksum(MTLog* i, HDREntry* pHDR)
    {
        // cursor starts one byte in, so each pass reads cursor[-1] through cursor[4], which is six
        // bytes, and three passes cover bytes 0 to 17 of the header. The largest possible sum, 18
        // × 255 = 4590, fits in a ushort, so nothing wraps.
        byte* cursor = ((byte*) pHDR) + 1;
        ushort sum = 0;
        uint remaining = 3;
        do
        {
            sum = (ushort) (sum + cursor[-1] + cursor[0] + cursor[1] + cursor[2] + cursor[3] + cursor[4]);
            cursor += 6;
            remaining--;
        }
        while (remaining > 0);
        return sum;
    }

    internal static unsafe std.bv* StreamWriteBytes(std.bv* _Ostr, byte* _Val)
    {
        // The byte pointer is only reinterpreted as sbyte* before being handed to ahn. No data is
        // copied or converted here.
        return ahn(_Ostr, ((sbyte*) _Val));
    }

    internal static float atan2(float _Y, float _X)
    {
        // Computes in double with Math.Atan2 and narrows the result to float. For example, (1, 1)
        // gives about 0.7853982, which is π/4. atan2f below does the same.
        return (float) Math.Atan2(_Y, _X);
    }

    internal static float atan2f(float _Y, float _X)
    {
        return (float) Math.Atan2(_Y, _X);
    }

    internal static unsafe int MemoryTransfer(MtMem* i, int addr, void* buf, int len)
    {
        return 0;
    }

    internal static unsafe int RspWriteEntry(MTRSP* i, RSPEntry* pEntry)
    {
        // Writes exactly 172 bytes of the raw RSPEntry, one byte at a time through azx on the
        // stream object at byte 4, with an ayt call after each byte. The count is fixed, so the
        // entry's in-memory layout, padding included, is what reaches the stream. The result is
        // always 0.
        sbyte* source = (sbyte*) pEntry;
        std.bv* stream = (std.bv*) (((int) i) + 4);
        uint remaining = 172;
        do
        {
            azx(stream, *source);
            source++;
            ayt(stream);
            remaining--;
        }
        while (remaining > 0);
        return 0;
    }

    internal static unsafe int RspWriteMarker(MTRSP* i, MRKEntry* pEntry)
    {
        sbyte* source = (sbyte*) pEntry;
        std.bv* stream = (std.bv*) (((int) i) + 4);
        // Same byte-by-byte loop as RspWriteEntry, here for 36 bytes of an MRKEntry.
        uint remaining = 36;
        do
        {
            azx(stream, *source);
            source++;
            ayt(stream);
            remaining--;
        }
        while (remaining > 0);
        return 0;
    }

    /// <summary>
    /// Zeroes eight ints: the one at byte 8 and those at bytes 16 through 40. The int at byte 12
    /// keeps its value.
    /// </summary>
    internal static unsafe void SpiReset(MtSPI* i)
    {
        *((int*) (((int) i) + 16)) = 0;
        *((int*) (((int) i) + 8)) = 0;
        *((int*) (((int) i) + 20)) = 0;
        *((int*) (((int) i) + 24)) = 0;
        *((int*) (((int) i) + 28)) = 0;
        *((int*) (((int) i) + 32)) = 0;
        *((int*) (((int) i) + 36)) = 0;
        *((int*) (((int) i) + 40)) = 0;
    }

    internal static unsafe int TicketWriteEntry(MTTicket* i, TCKEntry* pEntry)
    {
        sbyte* source = (sbyte*) pEntry;
        std.bv* stream = (std.bv*) (((int) i) + 4);
        // Same loop again, here for 436 bytes of a TCKEntry on the stream at byte 4.
        uint remaining = 436;
        do
        {
            azx(stream, *source);
            source++;
            ayt(stream);
            remaining--;
        }
        while (remaining > 0);
        return 0;
    }

    internal static unsafe int MutexLock(MeMutex* i, uint dwMilliSeconds)
    {
        // Returns 1 only when the wait result is 0 (WAIT_OBJECT_0). A timeout, any other wait
        // status or a failed wait gives 0. A dwMilliSeconds of uint.MaxValue waits with no limit.
        return ((WaitForSingleObject(*((void**) (((int) i) + 4)), dwMilliSeconds) == 0) ? 1 : 0);
    }

    internal static unsafe int MutexUnlock(MeMutex* i)
    {
        // Returns 1 when ReleaseMutex succeeds. The call fails, and this returns 0, when the
        // calling thread does not own the mutex.
        return ((ReleaseMutex(*((void**) (((int) i) + 4))) == 0) ? 0 : 1);
    }

    internal static unsafe int QueueCount(MeQ* i)
    {
        // Reads the element count at byte 0x24 while holding the queue mutex at byte 8. The value
        // is exact at that moment but may change as soon as the mutex is released.
        WaitForSingleObject(*((void**) (((int) i) + 8)), uint.MaxValue);
        int count = *((int*) (((int) i) + 0x24));
        ReleaseMutex(*((void**) (((int) i) + 8)));
        return count;
    }

    internal static unsafe void* QueuePop(MeQ* i, uint dwMilliSeconds)
    {
        // Layout used here: mutex at byte 8, semaphore at 0x10, a flag at 20, a counter for the
        // semaphore at 0x18, head pointer at 32 and element count at 36. The mutex is taken with
        // no timeout; dwMilliSeconds applies only to waiting for an item when the head is null.
        WaitForSingleObject(*((void**) (((int) i) + 8)), uint.MaxValue);
        if (*((int*) (((int) i) + 32)) == 0)
        {
            // The mutex is released before waiting on the semaphore, so other threads can add
            // items in the meantime. Any wait result other than 0, such as a timeout or a failure,
            // returns null.
            ReleaseMutex(*((void**) (((int) i) + 8)));
            if (WaitForSingleObject(*((void**) (((int) i) + 0x10)), dwMilliSeconds) != 0)
            {
                return null;
            }
            *((int*) (((int) i) + 0x18)) = *((int*) (((int) i) + 0x18)) - 1;
            // After a successful wait, a zero flag at byte 20 makes the call return null without
            // taking the mutex again.
            if (*((int*) (((int) i) + 20)) == 0)
            {
                return null;
            }
            // The mutex is taken again before the list is read. Count and head are then checked
            // anew, because the list may have changed while the mutex was free, and either being
            // zero returns null.
            WaitForSingleObject(*((void**) (((int) i) + 8)), uint.MaxValue);
        }
        int count = *((int*) (((int) i) + 36));
        if (count == 0)
        {
            ReleaseMutex(*((void**) (((int) i) + 8)));
            return null;
        }
        uint head = (uint) *((int*) (((int) i) + 32));
        if (head == 0)
        {
            ReleaseMutex(*((void**) (((int) i) + 8)));
            return null;
        }
        *((int*) (((int) i) + 36)) = count - 1;
        // The head element's next pointer at byte 4 becomes the new head. Its data word at byte 0
        // is returned after the element is freed with delete. A stored value of zero comes back as
        // null, the same result as a timeout or an empty queue.
        MeQElement* element = (MeQElement*) head;
        *((int*) (((int) i) + 32)) = *((int*) (((int) element) + 4));
        int data = *((int*) element);
        delete(element);
        ReleaseMutex(*((void**) (((int) i) + 8)));
        return (void*) data;
    }

    /// <summary>
    /// Zeroes the data word at 0, the next pointer at 4 and the int at 8, so a new element starts
    /// with no link.
    /// </summary>
    internal static unsafe MeQElement* QueueElementInit(MeQElement* i)
    {
        *((int*) (((int) i) + 4)) = 0;
        *((int*) (((int) i) + 8)) = 0;
        *((int*) i) = 0;
        return i;
    }

    internal static unsafe int SemaphoreWait(MeSemaphore* i, uint dwMilliSeconds)
    {
        // On a successful wait the counter at byte 12 drops by one and the int at byte 8 is
        // returned. A timeout or failure returns 0 and leaves the counter alone.
        uint result = WaitForSingleObject(*((void**) (((int) i) + 4)), dwMilliSeconds);
        if (result == 0)
        {
            *((int*) (((int) i) + 12)) = *((int*) (((int) i) + 12)) - 1;
            return *((int*) (((int) i) + 8));
        }
        return 0;
    }

    internal static unsafe int SemaphoreRelease(MeSemaphore* i, int count)
    {
        // The counter at byte 12 grows by count only when ReleaseSemaphore succeeds. A release
        // that would exceed the semaphore's maximum fails, and then 0 is returned.
        if (ReleaseSemaphore(*((void**) (((int) i) + 4)), count, null) != 0)
        {
            *((int*) (((int) i) + 12)) = *((int*) (((int) i) + 12)) + count;
            return 1;
        }
        return 0;
    }

    internal static unsafe MeSerial.EPort SerialCheckPort(char* lpszDevice)
    {
        // Probes the port by opening it with read and write access (0xC0000000), no sharing and
        // OPEN_EXISTING (3). On success the handle is closed at once, so the port stays free for
        // the real open.
        void* handle = CreateFileW(lpszDevice, 0xC0000000, 0, null, 3, 0, null);
        if (handle != ((void*) -1))
        {
            CloseHandle(handle);
            return MeSerial.EPort.EPortAvailable;
        }
        uint error = GetLastError();
        // Error 2 (ERROR_FILE_NOT_FOUND) maps to not available, 5 (ERROR_ACCESS_DENIED) to in use,
        // and 0x57 (ERROR_INVALID_PARAMETER) to invalid. Every other error maps to EPortUnknown.
        switch (error)
        {
            case 2:
                return MeSerial.EPort.EPortNotAvailable;

            case 5:
                return MeSerial.EPort.EPortInUse;

            case 0x57:
                return MeSerial.EPort.EPortInvalid;
        }
        return MeSerial.EPort.EPortUnknown;
    }

    /// <summary>
    /// The serial helpers share this layout: last error at byte 4, handle at 8, event word at 12
    /// and cached mask at 16. Closing an already closed port returns 0. Otherwise the handle field
    /// is cleared even when CloseHandle fails, and the result is that call's error code, or 0.
    /// </summary>
    internal static unsafe int SerialClose(MeSerial* i)
    {
        *((int*) (((int) i) + 4)) = 0;
        void* handle = *((void**) (((int) i) + 8));
        if (handle == null)
        {
            return 0;
        }
        if (CloseHandle(handle) == 0)
        {
            *((int*) (((int) i) + 4)) = (int) GetLastError();
        }
        *((int*) (((int) i) + 8)) = 0;
        return *((int*) (((int) i) + 4));
    }

    /// <summary>
    /// 6 is ERROR_INVALID_HANDLE, stored and returned when no port is open. The mask is cached at
    /// byte 16 only after SetCommMask succeeds, and SerialGetMask and SerialGetEvents read that
    /// cached copy instead of asking the driver.
    /// </summary>
    internal static unsafe int SerialSetMask(MeSerial* i, uint dwMask)
    {
        uint error;
        *((int*) (((int) i) + 4)) = 0;
        void* handle = *((void**) (((int) i) + 8));
        if (handle == null)
        {
            *((int*) (((int) i) + 4)) = 6;
            return 6;
        }
        if (SetCommMask(handle, dwMask) == 0)
        {
            error = GetLastError();
            *((int*) (((int) i) + 4)) = (int) error;
            return (int) error;
        }
        *((int*) (((int) i) + 16)) = (int) dwMask;
        return *((int*) (((int) i) + 4));
    }

    internal static unsafe int SerialWaitEvent(MeSerial* i, _OVERLAPPED* lpOverlapped, uint dwTimeout)
    {
        uint error;
        *((int*) (((int) i) + 4)) = 0;
        void* handle = *((void**) (((int) i) + 8));
        if (handle == null)
        {
            *((int*) (((int) i) + 4)) = 6;
            return 6;
        }
        // The event bits reported by WaitCommEvent are written into the int at byte 12, where
        // SerialGetEvents later reads and clears them.
        if (WaitCommEvent(handle, (uint*) (((int) i) + 12), null) == 0)
        {
            error = GetLastError();
            *((int*) (((int) i) + 4)) = (int) error;
            return (int) error;
        }
        return *((int*) (((int) i) + 4));
    }

    internal static unsafe int SerialGetTimeouts(MeSerial* i, _COMMTIMEOUTS* timeouts)
    {
        // Returns GetCommTimeouts' own nonzero-on-success result. Unlike the other serial helpers,
        // it neither checks for a null handle nor updates the error field.
        return GetCommTimeouts(*((void**) (((int) i) + 8)), timeouts);
    }

    internal static unsafe uint SerialGetMask(MeSerial* i)
    {
        *((int*) (((int) i) + 4)) = 0;
        // Returns the mask cached by the last successful SerialSetMask. With no port open, it
        // stores 6 in the error field and returns 0.
        if (*((int*) (((int) i) + 8)) == 0)
        {
            *((int*) (((int) i) + 4)) = 6;
            return 0;
        }
        return (uint) *((int*) (((int) i) + 16));
    }

    internal static unsafe int SerialPurge(MeSerial* i, int bTX, int bRX)
    {
        *((int*) (((int) i) + 4)) = 0;
        void* handle = *((void**) (((int) i) + 8));
        if (handle == null)
        {
            *((int*) (((int) i) + 4)) = 6;
            return 6;
        }
        // TX selects flags 5 (PURGE_TXABORT 1 | PURGE_TXCLEAR 4) and RX adds 10 (PURGE_RXABORT 2 |
        // PURGE_RXCLEAR 8), so both together give 15. With neither set, PurgeComm still runs, with
        // flags 0.
        uint dwFlags = 0;
        if (bTX != 0)
        {
            dwFlags = 5;
        }
        if (bRX != 0)
        {
            dwFlags = dwFlags | 10;
        }
        if (PurgeComm(handle, dwFlags) == 0)
        {
            *((int*) (((int) i) + 4)) = (int) GetLastError();
        }
        return *((int*) (((int) i) + 4));
    }

    internal static unsafe int SerialFlush(MeSerial* i)
    {
        *((int*) (((int) i) + 4)) = 0;
        // FlushFileBuffers waits until buffered output has been sent. There is no null-handle test
        // here, so on a closed port the error recorded is the one from that call.
        if (FlushFileBuffers(*((void**) (((int) i) + 8))) == 0)
        {
            *((int*) (((int) i) + 4)) = (int) GetLastError();
        }
        return *((int*) (((int) i) + 4));
    }

    internal static unsafe int SerialSendBreak(MeSerial* i)
    {
        *((int*) (((int) i) + 4)) = 0;
        void* handle = *((void**) (((int) i) + 8));
        if (handle == null)
        {
            *((int*) (((int) i) + 4)) = 6;
            return 6;
        }
        // The line is held in the break state for 100 ms with Sleep and then cleared. The results
        // of SetCommBreak and ClearCommBreak are not recorded, so with an open handle this returns
        // 0.
        SetCommBreak(handle);
        Sleep(100);
        ClearCommBreak(*((void**) (((int) i) + 8)));
        return *((int*) (((int) i) + 4));
    }

    internal static unsafe MeSerial.EEvent SerialGetEvents(MeSerial* i)
    {
        // Only events that are also in the cached mask are returned, and the event word is cleared
        // so each event is reported once. For example, mask 0x05 with events 0x0C gives 0x04.
        int events = *((int*) (((int) i) + 16)) & *((int*) (((int) i) + 12));
        *((int*) (((int) i) + 12)) = 0;
        return (MeSerial.EEvent) events;
    }

    /// <summary>
    /// Stores 0x1c, which is 28, in the first int. 28 is the byte size of the Win32 DCB, whose
    /// first field holds the structure's own length.
    /// </summary>
    internal static unsafe MeSerial.CDCB* DcbInitialize(MeSerial.CDCB* i)
    {
        *((int*) i) = 0x1c;
        return i;
    }

    internal static unsafe int InSerialClear(MeInSerial* i)
    {
        // Clears the character queue whose pointer is at byte 24, and always returns 0.
        // OutSerialClear below does the same with the same offset on its own object.
        CharQueueClear(*((MeCharQ**) (((int) i) + 24)));
        return 0;
    }

    internal static unsafe int OutSerialClear(MeOutSerial* i)
    {
        CharQueueClear(*((MeCharQ**) (((int) i) + 24)));
        return 0;
    }

    internal static unsafe int SerialThreadWrite(MeSerialThread* i, void* pData, uint iLen, uint* pdwWritten, _OVERLAPPED* lpOverlapped, uint dwTimeout)
    {
        // The output object at byte 20 receives the data, with dwTimeout as its limit.
        // SerialThreadRead uses the input object at byte 24 in the same way.
        return arb(*((MeOutSerial**) (((int) i) + 20)), pData, iLen, pdwWritten, dwTimeout);
    }

    internal static unsafe int SerialThreadRead(MeSerialThread* i, void* pData, uint iLen, uint* pdwRead, _OVERLAPPED* lpOverlapped, uint dwTimeout)
    {
        return aqv(*((MeInSerial**) (((int) i) + 24)), pData, iLen, pdwRead, dwTimeout);
    }

    internal static unsafe int CharQueueCount(MeCharQ* i)
    {
        // Reads the count at byte 44, the field that CharQueueClear resets to 0.
        return *((int*) (((int) i) + 44));
    }

    internal static unsafe void CharQueueFlush(MeCharQ* i)
    {
        CharQueueClear(i);
    }

    internal static unsafe int At25PageSize(spi_At25df081* i)
    {
        // A page is 256 bytes, and At25Write passes the same 0x100 to anw.
        return 0x100;
    }

    internal static unsafe int At25Write(spi_At25df081* i, int addr, void* buf, int len)
    {
        return anw(((MtMem*) i), addr, buf, len, 0x100);
    }

    /// <summary>
    /// Stores dev_sel at byte 8, clkmode at 9, lsbf at 10 and size at 11, and baudrate as an int at
    /// 12.
    /// </summary>
    internal static unsafe void SpiDevConfigure(spi_dev* i, sbyte clkmode, sbyte lsbf, sbyte size, uint baudrate, byte dev_sel)
    {
        *((sbyte*) (((int) i) + 9)) = clkmode;
        *((sbyte*) (((int) i) + 10)) = lsbf;
        *((sbyte*) (((int) i) + 11)) = size;
        *((int*) (((int) i) + 12)) = (int) baudrate;
        *((byte*) (((int) i) + 8)) = dev_sel;
    }

    internal static unsafe int M25SectorSize(spi_M25P16* i, int addr)
    {
        // Returns a fixed 0x10000 (65536) bytes whatever the address.
        return 0x10000;
    }

    internal static unsafe int M25PageSize(spi_M25P16* i)
    {
        return 0x100;
    }

    internal static unsafe int M25Write(spi_M25P16* i, int addr, void* buf, int len)
    {
        // All three flash writers hand their object to anw as an MtMem with a 0x100 page size,
        // matching their PageSize methods.
        return anw(((MtMem*) i), addr, buf, len, 0x100);
    }

    internal static unsafe void MiniBoardSelect(spi_MiniBrd* i)
    {
        // The test means the byte is written only when it changes. The end state is 1 either way,
        // and MiniBoardDeselect mirrors this with 0.
        if (*((byte*) (((int) i) + 12)) == 0)
        {
            *((sbyte*) (((int) i) + 12)) = 1;
        }
    }

    internal static unsafe void MiniBoardDeselect(spi_MiniBrd* i)
    {
        if (*((byte*) (((int) i) + 12)) != 0)
        {
            *((sbyte*) (((int) i) + 12)) = 0;
        }
    }

    internal static unsafe void MiniBoardNoOp(spi_MiniBrd* i)
    {
    }

    internal static unsafe int Sst25PageSize(spi_SST25VF010* i)
    {
        return 0x100;
    }

    internal static unsafe int Sst25Write(spi_SST25VF010* i, int addr, void* buf, int len)
    {
        return anw(((MtMem*) i), addr, buf, len, 0x100);
    }

    internal static unsafe sbyte* LogicErrorWhat(std.logic_error* i)
    {
        return aye((std.av*) (((int) i) + 12));
    }

    internal static unsafe MeString* StringAssign(MeString* i, MeString* mestr)
    {
        return aug(i, mestr);
    }

    internal static unsafe sbyte* StringCharAt(MeString* i, int Index)
    {
        // MeString layout used throughout: buffer pointer at byte 4, capacity at 8 and length at
        // 12. An index outside 0..length-1 ends the whole process through exit(1), so the null
        // return after it is never reached.
        if ((Index >= 0) && (Index < *((int*) (((int) i) + 12))))
        {
            return *((sbyte**) (((int) i) + 4)) + Index;
        }
        exit(1);
        return null;
    }

    internal static unsafe int StringIndexOf(MeString* i, sbyte ch)
    {
        sbyte* found;
        int index;
        // An empty string returns -1 without searching. Otherwise the index is the distance from
        // the buffer start to the pointer that ban returns: for example, 2 for 'c' in "abc".
        if ((0 < *((int*) (((int) i) + 12))) && ((found = ban(*((sbyte**) (((int) i) + 4)), ch)) != null))
        {
            index = (int) (found - *((sbyte**) (((int) i) + 4)));
        }
        else
        {
            index = -1;
        }
        return index;
    }

    internal static unsafe int StringIndexOf(MeString* i, sbyte ch, int fromIndex)
    {
        // A fromIndex at or past the length returns -1. The search starts fromIndex bytes into the
        // buffer, but the returned index still counts from the start: 'a' in "abca" searched from
        // 1 gives 3.
        if (fromIndex >= *((int*) (((int) i) + 12)))
        {
            return -1;
        }
        sbyte* found = ban(fromIndex + *((sbyte**) (((int) i) + 4)), ch);
        if (found == null)
        {
            return -1;
        }
        return (int) (found - *((sbyte**) (((int) i) + 4)));
    }

    internal static unsafe int StringIndexOf(MeString* i, MeString* mestr)
    {
        sbyte* found;
        int index;
        // Searches for the other MeString's buffer with bam. As in the char version, an empty
        // string returns -1 before any search.
        if ((0 < *((int*) (((int) i) + 12))) && ((found = bam(*((sbyte**) (((int) i) + 4)), *((sbyte**) (((int) mestr) + 4)))) != null))
        {
            index = (int) (found - *((sbyte**) (((int) i) + 4)));
        }
        else
        {
            index = -1;
        }
        return index;
    }

    internal static unsafe int StringIndexOf(MeString* i, MeString* mestr, int fromIndex)
    {
        sbyte* found;
        if (fromIndex >= *((int*) (((int) i) + 12)))
        {
            return -1;
        }
        // The result counts from the buffer start, not from fromIndex: "xy" in "xyxy" searched
        // from 1 gives 2.
        sbyte* pattern = *((sbyte**) (((int) mestr) + 4));
        found = bam(*((sbyte**) (((int) i) + 4)) + fromIndex, pattern);
        if (found == null)
        {
            return -1;
        }
        return (int) (found - *((sbyte**) (((int) i) + 4)));
    }

    internal static unsafe int StringLastIndexOf(MeString* i, MeString* mestr)
    {
        // Passes length minus the other string's length to aut as the start index. Lengths 10 and
        // 3 give 7, the last position where the other string could begin.
        return aut(i, mestr, *((int*) (((int) i) + 12)) - *((int*) (((int) mestr) + 12)));
    }

    internal static unsafe int StringStartsWith(MeString* i, MeString* mestr)
    {
        // Returns 0 when the other string is longer. Otherwise strncmp compares the other string's
        // full length, so an empty other string always gives 1.
        int length = *((int*) (((int) i) + 12));
        int otherLength = *((int*) (((int) mestr) + 12));
        if (length < otherLength)
        {
            return 0;
        }
        sbyte* other = *((sbyte**) (((int) mestr) + 4));
        return ((0 > (length - otherLength)) ? 0 : ((strncmp(*((sbyte**) (((int) i) + 4)), other, (uint) otherLength) != 0) ? 0 : 1));
    }

    internal static unsafe int StringStartsWith(MeString* i, MeString* mestr, int toffset)
    {
        int otherLength = *((int*) (((int) mestr) + 12));
        // toffset may be at most length minus the other length. For lengths 10 and 3, toffset 7
        // compares characters 7 to 9, while toffset 8 returns 0.
        if (toffset > (*((int*) (((int) i) + 12)) - otherLength))
        {
            return 0;
        }
        sbyte* other = *((sbyte**) (((int) mestr) + 4));
        return ((strncmp(*((sbyte**) (((int) i) + 4)) + toffset, other, (uint) otherLength) != 0) ? 0 : 1);
    }

    internal static unsafe int StringToInt(MeString* i)
    {
        // atoi skips leading whitespace and returns 0 when no digits follow.
        return atoi(*((sbyte**) (((int) i) + 4)));
    }

    /// <summary>
    /// Returns ch unchanged for tab, newline, vertical tab, form feed, carriage return and space
    /// (9..13 and 0x20), otherwise 0.
    /// </summary>
    internal static int SpaceCharOrZero(int ch)
    {
        if (((ch < 9) || (ch > 13)) && (ch != 0x20))
        {
            return 0;
        }
        return ch;
    }

    internal static unsafe sbyte* strrchr(sbyte* _Str, int _Ch)
    {
        // These three keep the C names for callers while forwarding to bal, bam and ban.
        return bal(_Str, _Ch);
    }

    internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
    {
        return bam(_Str, _SubStr);
    }

    internal static unsafe sbyte* strchr(sbyte* _Str, int _Ch)
    {
        return ban(_Str, _Ch);
    }

    internal static unsafe void StringCheckIndex(MeString* i, int number)
    {
        // Any index outside 0..length-1 ends the process with exit code 1 instead of returning an
        // error.
        if ((number < 0) || (number >= *((int*) (((int) i) + 12))))
        {
            exit(1);
        }
    }

    internal static unsafe int StringLength(MeString* i)
    {
        return *((int*) (((int) i) + 12));
    }

    internal static unsafe void StringGrow(MeString* i)
    {
        sbyte* oldBuffer = *((sbyte**) (((int) i) + 4));
        // Capacity becomes old * 2 + 2, and the new block has one extra byte for the terminator:
        // capacity 10 becomes 22, in a 23-byte block. The old text is copied up to and including
        // its terminator, so it must be zero-terminated, and the old block is freed with ayd only
        // after the copy. The length field is unchanged.
        int capacity = (*((int*) (((int) i) + 8)) * 2) + 2;
        *((int*) (((int) i) + 8)) = capacity;
        sbyte* newBuffer = (sbyte*) ayg((uint) (capacity + 1));
        *((sbyte**) (((int) i) + 4)) = newBuffer;
        sbyte* source = oldBuffer;
        sbyte* target = newBuffer;
        sbyte ch;
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
        ayd(oldBuffer);
    }

    /// <summary>
    /// Records MaxStrLen as the capacity and allocates one byte more for the terminator. The new
    /// bytes are not initialised and the length field is not set, so a terminator must be written
    /// before the buffer is read or grown.
    /// </summary>
    internal static unsafe void StringAllocate(MeString* i, int MaxStrLen)
    {
        *((int*) (((int) i) + 8)) = MaxStrLen;
        *((int*) (((int) i) + 4)) = (int) ayg((uint) (MaxStrLen + 1));
    }

    internal static unsafe int TokenizerHasMoreTokens(MeStringTokenizer* i)
    {
        // A nonzero int at byte 0x10 gives 1; zero gives 0.
        return (*((int*) (((int) i) + 0x10)) != 0) ? 1 : 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ThreadJoin(MeThread* i)
    {
        // Waits with no timeout on the thread handle at byte 4 and returns true whatever the wait
        // reports.
        WaitForSingleObject(*((void**) (((int) i) + 4)), uint.MaxValue);
        return true;
    }

    internal static unsafe void ThreadTerminate(MeThread* i)
    {
        // TerminateThread stops the thread at once with exit code 0, without running the thread's
        // own cleanup. ThreadStop instead sets a flag and waits for the thread.
        TerminateThread(*((void**) (((int) i) + 4)), 0);
    }

    internal static unsafe void ThreadStop(MeThread* i, uint suspend)
    {
        // Takes the mutex at byte 0x10 with no timeout and sets the byte flag at 8 to 1. When
        // suspend is nonzero, it then waits up to that many milliseconds for the thread handle at
        // byte 4 before releasing the mutex. The mutex stays held during that wait, so other
        // ThreadStop calls on the same object wait behind it.
        WaitForSingleObject(*((void**) (((int) i) + 0x10)), uint.MaxValue);
        *((sbyte*) (((int) i) + 8)) = 1;
        if (suspend != 0)
        {
            WaitForSingleObject(*((void**) (((int) i) + 4)), suspend);
        }
        ReleaseMutex(*((void**) (((int) i) + 0x10)));
    }

    internal static unsafe uint YModemGetTotal(MtYModem* i)
    {
        // The total at byte 56 and the transferred count at byte 52 are stored as ints and
        // returned as uint.
        return (uint) *((int*) (((int) i) + 56));
    }

    internal static unsafe uint YModemGetTransferred(MtYModem* i)
    {
        return (uint) *((int*) (((int) i) + 52));
    }

    /// <summary>
    /// Allocates a 0x400-byte (1024) buffer, keeping its pointer at byte 532 and its size at 0x218.
    /// It copies the name into the block at 0x10 that ZModemReceive and ZModemRunReceive pass on,
    /// and sets byte 560 to 4, the status those two methods return. The other values match the
    /// defaults ZModemSetSerial writes. ZModemReleaseReceiveBuffer frees this buffer, so each setup
    /// needs exactly one release.
    /// </summary>
    internal static unsafe int ZModemSetupReceive(MeZModem* i, sbyte* name)
    {
        *((int*) (((int) i) + 532)) = (int) ayg(0x400);
        sbyte* source = name;
        sbyte* target = (sbyte*) (((int) i) + 0x10);
        sbyte ch;
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
        *((int*) (((int) i) + 0x218)) = 0x400;
        *((int*) (((int) i) + 560)) = 4;
        *((int*) (((int) i) + 0x210)) = 0;
        *((int*) (((int) i) + 0x264)) = 0x200000;
        *((int*) (((int) i) + 540)) = 20;
        *((int*) (((int) i) + 0x2e8)) = 100;
        *((int*) (((int) i) + 0x2ec)) = 350;
        *((int*) (((int) i) + 0x2f4)) = 500;
        *((int*) (((int) i) + 0x2f0)) = 500;
        return 0;
    }

    /// <summary>
    /// The send side mirrors the receive setup at higher offsets: buffer pointer at 0x558 with size
    /// 0x400 at 0x55c, the name in the block at 0x354 that ZModemSend passes to axr, and status 4
    /// at 0x57c. cdrvxfer_xmtflag is copied into 0x5a8 at setup time, so later changes to that
    /// static do not reach this object.
    /// </summary>
    internal static unsafe int ZModemSetupSend(MeZModem* i, sbyte* name)
    {
        *((int*) (((int) i) + 0x558)) = (int) ayg(0x400);
        sbyte* source = name;
        sbyte* target = (sbyte*) (((int) i) + 0x354);
        sbyte ch;
        do
        {
            ch = *source;
            *target = ch;
            source++;
            target++;
        }
        while (ch != 0);
        *((int*) (((int) i) + 0x55c)) = 0x400;
        *((int*) (((int) i) + 0x57c)) = 4;
        *((int*) (((int) i) + 0x554)) = 40;
        *((int*) (((int) i) + 0x5a8)) = (int) cdrvxfer_xmtflag;
        *((int*) (((int) i) + 0x560)) = 20;
        *((int*) (((int) i) + 0x62c)) = 0x3e8;
        *((int*) (((int) i) + 0x630)) = 500;
        *((int*) (((int) i) + 0x638)) = 10;
        *((int*) (((int) i) + 0x634)) = 10;
        return 0;
    }

    /// <summary>
    /// Stores the port pointer at byte 8 and writes the same receive defaults as
    /// ZModemSetupReceive, without touching the buffer or the name. It also resets the position at
    /// 0x228 to 0, which is the value the position getters read.
    /// </summary>
    internal static unsafe int ZModemSetSerial(MeZModem* i, MeSerial* pSerial)
    {
        *((MeSerial**) (((int) i) + 8)) = pSerial;
        *((int*) (((int) i) + 0x218)) = 0x400;
        *((int*) (((int) i) + 560)) = 4;
        *((int*) (((int) i) + 0x210)) = 0;
        *((int*) (((int) i) + 0x264)) = 0x200000;
        *((int*) (((int) i) + 540)) = 20;
        *((int*) (((int) i) + 0x2e8)) = 100;
        *((int*) (((int) i) + 0x2ec)) = 350;
        *((int*) (((int) i) + 0x2f4)) = 500;
        *((int*) (((int) i) + 0x2f0)) = 500;
        *((int*) (((int) i) + 0x228)) = 0;
        return 0;
    }

    internal static unsafe uint ZModemGetPosition(MeZModem* i)
    {
        // ZModemGetPosition and ZModemGetCurrentPosition read the same int at 0x228, and the two
        // length getters likewise share 0x338.
        return (uint) *((int*) (((int) i) + 0x228));
    }

    internal static unsafe uint ZModemGetLength(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x338));
    }

    internal static unsafe int ZModemReceive(MeZModem* i)
    {
        // axs gets the block at 0x10 that holds the name. The status at 560 is read after axs
        // returns, so it reflects that run.
        axs(i, (zmodem_ftcs*) (((int) i) + 0x10));
        return *((int*) (((int) i) + 560));
    }

    internal static unsafe uint ZModemGetCurrentPosition(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x228));
    }

    internal static unsafe uint ZModemGetCurrentLength(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x338));
    }

    internal static unsafe int ZModemSend(MeZModem* i)
    {
        // Same pattern for sending: axr gets the block at 0x354, and the status at 0x57c is read
        // after it returns.
        axr(i, (zmodem_ftcs*) (((int) i) + 0x354));
        return *((int*) (((int) i) + 0x57c));
    }

    internal static unsafe uint ZModemGetSendCounter(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x598));
    }

    internal static unsafe uint ZModemGetReceiveStatus(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x254));
    }

    internal static unsafe uint ZModemGetSendStatus(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x56c));
    }

    internal static unsafe uint ZModemGetSendResult(MeZModem* i)
    {
        return (uint) *((int*) (((int) i) + 0x67c));
    }

    internal static unsafe int ZModemRunReceive(MeZModem* i)
    {
        // Like ZModemReceive but through axt. Both return the status at 560.
        axt(i, (zmodem_ftcs*) (((int) i) + 0x10));
        return *((int*) (((int) i) + 560));
    }

    internal static unsafe int ZModemIdle(MeZModem* i)
    {
        return 0;
    }

    internal static unsafe int ZModemReleaseReceiveBuffer(MeZModem* i)
    {
        // Frees the buffer from ZModemSetupReceive. The pointer field keeps its value, so it must
        // not be freed a second time without a new setup.
        ayd(*((sbyte**) (((int) i) + 532)));
        return 0;
    }

    internal static unsafe int ZModemReleaseSendBuffer(MeZModem* i)
    {
        // Frees the buffer from ZModemSetupSend. The pointer at 0x558 likewise keeps its value.
        ayd(*((sbyte**) (((int) i) + 0x558)));
        return 0;
    }

    /// <summary>
    /// The progress hook has an empty body, so progress reports routed here have no effect.
    /// </summary>
    internal static unsafe void ZModemOnProgress(MeZModem* i, zmodem_ftcs* p, int flg)
    {
    }
}
