/*
 * Declares the module's static state and native entry points, plus three helpers that keep one
 * object reachable through a GCHandle. Every field carries FixedAddressValueType, so its address
 * stays the same for the field's lifetime and a pointer taken to it does not go stale. The externs
 * call MSVCR80.dll with Cdecl or MMSInterop.dll with ThisCall, where self is passed as the native
 * this pointer. aea stores a handle in lockHandle, aeb reads its target and aec frees it; aec
 * needs a handle that aea stored, while aeb copes with none.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// The globals and functions that Module1.cs uses without declaring. The functions, but for the
/// lock helpers aea, aeb and aec, live in the module's native half (MMSInterop.dll) or in the C and
/// C++ runtime (MSVCR80.dll).
/// </summary>
internal partial class Module1 {
    // Fields
    [FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;
    /// <summary>
    /// Starts at uint.MaxValue, like __native_dllmain_reason, rather than at the zero a static
    /// field would otherwise hold.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value, __uninitialized.
    /// </summary>
    [FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;
    /// <summary>
    /// This field and the ones after it have no initializer, so each starts at false, zero or a
    /// null pointer until something sets it.
    /// </summary>
    [FixedAddressValueType]
    internal static bool hk;
    [FixedAddressValueType]
    internal static bool hl;
    [FixedAddressValueType]
    internal static bool hm;
    [FixedAddressValueType]
    internal static int hn;
    [FixedAddressValueType]
    internal static bool hv;
    [FixedAddressValueType]
    internal static uint hz;
    /// <summary>
    /// Typed as a pointer to function pointers, not as a function pointer, so a call through it
    /// must dereference once first.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* ia;
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* ib;
    [FixedAddressValueType]
    internal static unsafe usb_device* usb_dev;
    [FixedAddressValueType]
    internal static unsafe usb_dev_handle* usb_handle;
    [FixedAddressValueType]
    internal static uint cdrvxfer_xmtflag;

    // Methods
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="free"), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void free(void* memory);

    /// <summary>
    /// SetLastError makes the runtime save the thread's last error right after each call, where
    /// Marshal.GetLastWin32Error can read it before another call replaces it.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _app_exit_callback();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _exit_callback();

    /// <summary>
    /// U1 marshals the result as one byte: zero reads as false and any other value as true.
    /// </summary>
    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool acr();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool acs();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void acv();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void adk(b.LanguageSupport* i);

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void adn();

    [DllImport("MSVCR80.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.bv* ahn(std.bv* stream, sbyte* text);

    /// <summary>
    /// With ThisCall, self goes to the native side as its this pointer, so it must point at a live
    /// native MeDisto; the fieldless managed struct holds none of its data.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int agd(MeDisto* self);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int age(MeDisto* self);

    /// <summary>
    /// pData is passed through as given; the managed _DistoMeasurementData has no fields and sizeof
    /// reports 1 for it, so a buffer for it cannot be sized from the managed type.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int agj(MeDisto* self, _DistoMeasurementData* pData);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint agn(MeDisto* self, int value);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int agt(MeDSP* self, byte command, uint timeout, uint suspend);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int agw(MeDSP* self, _DSP_HEADER* pHeader, uint suspend);

    /// <summary>
    /// wLen is a ushort, so one call passes at most 65535 bytes of pData.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int agx(MeDSP* self, byte* pData, ushort wLen, uint suspend);

    /// <summary>
    /// pwRead is passed by address so the callee can write to it; wCnfLength, like wLen above, caps
    /// the length at 65535.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ahc(MeDSP* self, _DSP_HEADER* pReqHeader, byte* pConfData, ushort wCnfLength, ushort* pwRead, uint suspend);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int anw(MtMem* self, int addr, void* buf, int len, int pageSize);

    /// <summary>
    /// iLen is a uint, and pdwRead, like pdwWritten in arb, is passed by address for the callee to
    /// fill.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int aqv(MeInSerial* self, void* pData, uint iLen, uint* pdwRead, uint dwTimeout);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int arb(MeOutSerial* self, void* pData, uint iLen, uint* pdwWritten, uint dwTimeout);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe MeString* aug(MeString* self, MeString* mestr);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe int aut(MeString* self, MeString* mestr, int fromIndex);

    /// <summary>
    /// axr, axs and axt share one signature and return nothing.
    /// </summary>
    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void axr(MeZModem* self, zmodem_ftcs* transfer);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void axs(MeZModem* self, zmodem_ftcs* transfer);

    [DllImport("MMSInterop.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void axt(MeZModem* self, zmodem_ftcs* transfer);

    /// <summary>
    /// Stores a GCHandle to value in lockHandle, where GetLockHandle reads it back.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void aea(object value)
    {
        // GCHandle.Alloc makes a Normal handle that keeps value reachable until aec frees it;
        // ToIntPtr and ToPointer turn the handle into the raw pointer that lockHandle holds.
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// The lock object held by lockHandle, or null when there is none.
    /// </summary>
    [DebuggerStepThrough]
    internal static object aeb()
    {
        // The result is typed ValueType so it can be null when no handle is held, and a boxed
        // GCHandle otherwise; the null case gives aeb its null result.
        ValueType handle = GetLockHandle();
        // The cast unboxes the GCHandle, and Target returns the object that aea stored.
        return (handle != null) ? ((GCHandle) handle).Target : null;
    }

    /// <summary>
    /// Frees the handle in lockHandle and clears it.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void aec()
    {
        ((GCHandle) GetLockHandle()).Free();
        // Free must come before the clear, since it needs the handle that lockHandle still holds;
        // a null GetLockHandle result would make the unboxing cast throw NullReferenceException,
        // which is why aea must run first.
        lockHandle = null;
    }
}
