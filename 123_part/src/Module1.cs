/*
 * Holds native entry points and small helpers for a module that mixes managed and native code. The
 * entry points cover image ROI extraction and statistics, and the C++ runtime pieces for
 * allocation, strings, streams and exceptions. Managed objects such as pixel accessors, locked
 * images and error messages stay reachable from native structs through a GCHandle kept in the
 * struct's first pointer-sized slot, with paired init, get and free helpers. Startup runs through
 * Initialize, which counts the load in adk, calls ask, and on failure runs Cleanup and throws
 * ModuleLoadException with the last staged message. Unload runs through UninitializeAppDomain,
 * hooked up by InitializeUninitializer. A reference-counted lock object and pointer-encoded exit
 * lists are prepared by InitializeLock and the _initatexit methods.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Evvovik.DataProcessing.Base.Interfaces;
using b;

internal unsafe partial class Module1 {
    /// <summary>
    /// FixedAddressValueType keeps each of these static fields at one address for its whole
    /// lifetime. This flag is set to 1 by the first UninitializeAppDomain call through
    /// Interlocked.Exchange, so that teardown body runs at most once until ResetUninitializeStarted
    /// clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitializeStarted;
    /// <summary>
    /// Within this file the Progress fields are only written by the Reset methods below, which put
    /// them back to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress perAppDomainProgress;
    [FixedAddressValueType]
    internal static Progress perProcessProgress;
    /// <summary>
    /// Must be non-zero for UninitializeAppDomain to do any work; ResetInitialized sets it back to
    /// 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int isInitialized;
    [FixedAddressValueType]
    internal static bool nativeInitialized;
    [FixedAddressValueType]
    internal static Progress nativeProgress;
    [FixedAddressValueType]
    internal static Progress vtablesProgress;
    /// <summary>
    /// End of the app-domain exit list. _initatexit_app_domain sets it equal to the begin pointer,
    /// which means the list starts out empty.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value. GetLockHandle turns a non-null value back into a boxed GCHandle, and
    /// SetLockObject clears it before calling asz.
    /// </summary>
    [FixedAddressValueType]
    internal static void* lockHandle;
    /// <summary>
    /// Counted up by AddLockRef and down by RemoveLockRef. It restarts at 0 whenever a new lock
    /// object is created, and atb runs when it falls back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;
    /// <summary>
    /// Capacity of the app-domain exit list in entries; it is 32 after _initatexit_app_domain runs.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    /// <summary>
    /// Start of the app-domain exit list, stored in the form returned by EncodePointer, so it has
    /// to pass through DecodePointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// Windows API that turns a value produced by EncodePointer back into the real address; it
    /// pairs with the exit-list pointers stored by the _initatexit methods.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer"), SuppressUnmanagedCodeSecurity, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical]
    public static extern void* DecodePointer(void* _Ptr);
    /// <summary>
    /// Windows API that encodes a pointer with a per-process value, so the stored form is not the
    /// raw address until DecodePointer reverses it.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer"), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity, SecurityCritical]
    public static extern void* EncodePointer(void* _Ptr);
    /// <summary>
    /// Declarations marked MethodImplOptions.Unmanaged are called directly as native code; their
    /// behaviour and ownership rules live on the native side.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.logic_error* LogicErrorCopy(std.logic_error* p0, std.logic_error* p1);
    /// <summary>
    /// SetLastError = true records the Win32 error after each of these cdecl calls, for
    /// Marshal.GetLastWin32Error to read.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern double round(double p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ImageRoiDestroy(Evvovik.ImageROI* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetFloatImageRoi(Evvovik.df* p0, Evvovik.ImageROI* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double VectorAccumulate(std.dd* p0, double p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double VectorAccumulateFloat(std.dd* p0, float p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeMean(Evvovik.dc* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeStdDev(Evvovik.dc* p0);
    /// <summary>
    /// ComputeOptimalCnr returns its result struct by value. ComputeOptimalMtf and ComputeMtf
    /// instead take a caller-supplied result pointer as their first argument and return a pointer
    /// of that type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Evvovik.DPEvaluation.PhantomDIN.Native.OptimalCnrResult ComputeOptimalCnr(Evvovik.dc* p0, Evvovik.ImageROI* p1, Evvovik.ImageROI* p2);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Evvovik.DPEvaluation.PhantomDIN.Native.OptimalMtfResult* ComputeOptimalMtf(Evvovik.DPEvaluation.PhantomDIN.Native.OptimalMtfResult* p0, Evvovik.dc* p1, Evvovik.ImageROI* p2, Evvovik.ImageROI* p3, double p4);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __ExceptionPtrDestroy(void* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, ulong p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RaiseLengthError(sbyte* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(ulong p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeallocateAligned(void* p0, ulong p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* ConstStrToChars(conststr p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyStream(std.ih* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.cs* StreamGetString(std.ig* p0, std.cs* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StreamDestroy(std.ig* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.ig* StreamConstruct(std.ig* p0, int p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void IosClear(std.dp* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe conststr* MakeConstStr(conststr* p0, a.ib* p1);
    /// <summary>
    /// Takes a Rois pointer among its arguments and also returns a Rois by value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Evvovik.DPEvaluation.EvvovikFda.RoiOpt.Rois OptimizeRois(Evvovik.dc* p0, float p1, double p2, Evvovik.DPEvaluation.EvvovikFda.RoiOpt.Rois* p3, Evvovik.ImageROI* p4);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeRatio(Evvovik.dc* p0, double p1, Evvovik.dc* p2, double p3);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeValueInRange(Evvovik.dc* p0, double p1, double p2);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Evvovik.DPEvaluation.Common.Native.MtfResult* ComputeMtf(Evvovik.DPEvaluation.Common.Native.MtfResult* p0, Evvovik.dc* p1, double p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool UncaughtException();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CopyChars(sbyte* p0, sbyte* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IosGood(std.ios_base* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IosFlags(std.ios_base* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long IosWidth(std.ios_base* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long IosWidth(std.ios_base* p0, long p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void IosSetState(std.dp* p0, int p1, [param: MarshalAs(UnmanagedType.U1)] bool p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int StreamBufPutChar(std.eb* p0, sbyte p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe conststr* MakeConstStr(conststr* p0, a.iq* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte IosFill(std.dp* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.eb* IosRdbuf(std.dp* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long StreamBufPutN(std.eb* p0, sbyte* p1, long p2);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.dm* StreamLockInit(std.dm* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StreamLockRelease(std.dm* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.dm* IosGetLock(std.dp* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeNoise(Evvovik.dc* p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double ComputeDifference(Evvovik.dc* p0, Evvovik.dc* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool QueryStartupState();
    /// <summary>
    /// The five-argument overloads of FloatImageFromFile and UShortImageFromFile take one extra
    /// value of the pixel type, float or ushort, beyond the string and two ints.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FloatImageFromFile(Evvovik.df* p0, std.cs* p1, int p2, int p3, float p4);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void UShortImageFromFile(Evvovik.iu* p0, std.cs* p1, int p2, int p3, ushort p4);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FloatImageFromFile(Evvovik.df* p0, std.cs* p1, int p2, int p3);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void UShortImageFromFile(Evvovik.iu* p0, std.cs* p1, int p2, int p3);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void UShortImageCopy(Evvovik.iv* p0, Evvovik.iu* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FloatImageCopy(Evvovik.dc* p0, Evvovik.df* p1);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetUShortImageRoi(Evvovik.iu* p0, Evvovik.ImageROI* p1);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void** __current_exception_context();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void abort();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, f.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Same value as the literal in StringMaxSize, long.MaxValue.
    /// </summary>
    internal static long MaxStreamSize() {
        return long.MaxValue;
    }
    /// <summary>
    /// Two-argument placement new: the size is ignored and _Where comes back unchanged.
    /// </summary>
    internal static unsafe void* @new(ulong _Size, void* _Where) {
        return _Where;
    }
    internal static unsafe void ExceptionPtrDestroy(std.exception_ptr* s) {
        __ExceptionPtrDestroy(s);
    }
    [SpecialName]
    internal static unsafe std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* s, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy(s, _Rhs);
        return s;
    }
    internal static unsafe void* AllocateBytes(ulong _Bytes) {
        return @new(_Bytes);
    }
    internal static ulong ConvertSize(ulong _Len) {
        ulong num = _Len;
        return num;
    }
    /// <summary>
    /// These container-base hooks have empty bodies, so constructing, swapping or re-allocating the
    /// base keeps no bookkeeping.
    /// </summary>
    internal static unsafe void ContainerBaseInit(std._Container_base0* s) {
    }
    internal static unsafe void ContainerBaseSwap(std._Container_base0* s, std._Container_base0* A_0) {
    }
    internal static unsafe void ContainerBaseAlloc(std._Container_base0* s, std._Fake_allocator* A_0) {
    }
    /// <summary>
    /// Copies the first 8 bytes of _Right, its pointer-sized first slot, into s and returns s.
    /// </summary>
    internal static unsafe std._Iterator_base12* IteratorBaseAssign(std._Iterator_base12* s, std._Iterator_base12* _Right) {
        *(long*)s = *(long*)_Right;
        return s;
    }
    /// <summary>
    /// Returns s without reading either argument; FakeProxyRelease is likewise empty.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* FakeProxyInit(std._Fake_proxy_ptr_impl* s, std._Fake_allocator* A_0, std._Container_base0* A_1) {
        return s;
    }
    internal static unsafe void FakeProxyRelease(std._Fake_proxy_ptr_impl* s) {
    }
    [SpecialName]
    internal static unsafe std.cr* AllocatorAssign(std.cr* s, std.cr* A_0) {
        return s;
    }
    /// <summary>
    /// Reinterprets the ROI pointer as an ImagePosition pointer, which relies on the position
    /// sitting at offset 0 of ImageROI. RoiX reads the first int at that same offset.
    /// </summary>
    internal static unsafe Evvovik.ImagePosition* RoiPosition(Evvovik.ImageROI* s) {
        return (Evvovik.ImagePosition*)s;
    }
    internal static unsafe int RoiX(Evvovik.ImageROI* s) {
        return *(int*)s;
    }
    /// <summary>
    /// Wraps the pointer and reads an ANSI string up to its terminating zero byte with
    /// Marshal.PtrToStringAnsi; the native buffer stays owned by the caller.
    /// </summary>
    internal static unsafe string CharToStringAnsi(sbyte* pszString) {
        nint s = new IntPtr(pszString);
        return Marshal.PtrToStringAnsi(s);
    }
    /// <summary>
    /// Hands the lock struct to ajb as an msclr.dg pointer. FloatImageLockInit writes a GCHandle
    /// into the first slot of the same memory.
    /// </summary>
    internal static unsafe void FloatImageLockRelease(Evvovik.DPEvaluation.Conversion.db* s) {
        ajb((msclr.dg*)s);
    }
    internal static unsafe void VectorDestroy(std.dd* s) {
        ajm(s);
    }
    internal static unsafe std.de* VectorAllocator(std.de* s) {
        return s;
    }
    /// <summary>
    /// Reads the accessor from the handle stored by FloatImageLockInit, then passes it with 0 to
    /// amg to fill t. The cast in GetFloatAccessor throws InvalidCastException if image.Lock()
    /// returned something that is not an IPixelAccessor&lt;float&gt;.
    /// </summary>
    internal static unsafe Evvovik.df* GetFloatImage(Evvovik.DPEvaluation.Conversion.db* s, Evvovik.df* t) {
        IPixelAccessor<float> x = GetFloatAccessor((ey*)s);
        amg(t, x, 0);
        return t;
    }
    /// <summary>
    /// Calls image.Lock() and keeps the result reachable through a GCHandle written into the first
    /// slot of s. GCHandle.Alloc without a type makes a Normal handle, which keeps the object alive
    /// without pinning it, until the handle is freed.
    /// </summary>
    internal static unsafe Evvovik.DPEvaluation.Conversion.db* FloatImageLockInit(Evvovik.DPEvaluation.Conversion.db* s, IImage<float> image) {
        IntPtr t = (IntPtr)GCHandle.Alloc(image.Lock());
        *(void**)s = t.ToPointer();
        return s;
    }
    internal static unsafe void DoubleVectorDestroy(std.ei* s) {
        ajv(s);
    }
    internal static unsafe void StringValDestroy(std.es* s) {
    }
    internal static unsafe void StringBxtyDestroy(std.ew* s) {
    }
    /// <summary>
    /// Reads the first pointer stored in the bh struct, the address of its first dc element.
    /// </summary>
    internal static unsafe Evvovik.dc* FirstElement(std.bh* s) {
        return *(Evvovik.dc**)s;
    }
    [SecuritySafeCritical]
    internal static unsafe IPixelAccessor<float> GetFloatAccessor(ey* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        return (IPixelAccessor<float>)x.Target;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void FreeFloatAccessor(ey* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        x.Free();
        *(long*)s = 0L;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasFloatAccessor(msclr.dg* s) {
        int t;
        if (((object)GetFloatAccessor((ey*)s)) == null) {
            t = 0;
        }
        else {
            t = 1;
        }
        return (byte)t != 0;
    }
    internal static unsafe IPixelAccessor<float> FloatAccessor(msclr.dg* s) {
        return GetFloatAccessor((ey*)s);
    }
    /// <summary>
    /// FloatAccessorRootInit and FloatAccessorHandleInit write the same kind of handle, and
    /// HasFloatAccessor and FloatAccessor read msclr.dg and ey interchangeably through their casts.
    /// </summary>
    internal static unsafe msclr.dg* FloatAccessorRootInit(msclr.dg* s, IPixelAccessor<float> _ptr) {
        IntPtr t = (IntPtr)GCHandle.Alloc(_ptr);
        *(void**)s = t.ToPointer();
        return s;
    }
    internal static unsafe std.fa* DoubleVectorAllocator(std.ei* s) {
        return (std.fa*)s;
    }
    internal static unsafe std.fc* StringAllocator(std.cs* s) {
        return (std.fc*)s;
    }
    internal static unsafe std.fc* StringAllocatorConst(std.cs* s) {
        return (std.fc*)s;
    }
    internal static unsafe void BxtyDestroy(std.ew._Bxty* s) {
    }
    internal static unsafe std.fc* AllocatorCopy(std.fc* s, std.fc* _Al) {
        return s;
    }
    internal static unsafe std.de* VectorGetAllocator(std.dd* s) {
        return (std.de*)s;
    }
    internal static unsafe void VectorOrphanRange(std.dd* s, Evvovik.dc* _First, Evvovik.dc* _Last) {
    }
    /// <summary>
    /// Returns a pointer to the larger of the two values, compared as unsigned, and keeps _Left on
    /// ties. For example, 7 and 7 gives _Left, while 3 and 9 gives _Right.
    /// </summary>
    internal static unsafe ulong* MaxSize(ulong* _Left, ulong* _Right) {
        ulong* s;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right)) {
            s = _Left;
        }
        else {
            s = _Right;
        }
        return s;
    }
    internal static unsafe ey* FloatAccessorHandleInit(ey* s, IPixelAccessor<float> t) {
        IntPtr x = (IntPtr)GCHandle.Alloc(t);
        *(void**)s = x.ToPointer();
        return s;
    }
    internal static unsafe std.fa* DoubleAllocatorFrom(std.fi* s) {
        return (std.fa*)s;
    }
    internal static unsafe void DoubleVectorOrphanRange(std.ei* s, double* _First, double* _Last) {
    }
    internal static unsafe std.fc* StringValAllocator(std.es* s) {
        return (std.fc*)s;
    }
    internal static unsafe std.fc* StringValAllocatorConst(std.es* s) {
        return (std.fc*)s;
    }
    internal static unsafe void StringSwapProxy(std.cs* s, std.cs* _Right) {
    }
    /// <summary>
    /// The literal equals long.MaxValue, 9223372036854775807.
    /// </summary>
    internal static unsafe ulong StringMaxSize(std.cs* s) {
        return (ulong)9223372036854775807L;
    }
    internal static unsafe sbyte* AllocateChars(std.fc* s, ulong _Count) {
        return (_Count < 4096ul) ? ((_Count == 0uL) ? ((sbyte*)(void*)0L) : ((sbyte*)@new(_Count))) : ((sbyte*)amm(_Count));
    }
    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right) {
        *_Left = *_Right;
    }
    internal static unsafe std.de* CompressedAllocator(std.fo* s) {
        return (std.de*)s;
    }
    /// <summary>
    /// Reports ulong.MaxValue, larger than the limit the element allocator reports.
    /// </summary>
    internal static unsafe ulong AllocatorMaxSize(std.fc* A_0) {
        return ulong.MaxValue;
    }
    /// <summary>
    /// Same fill step as GetFloatImage, but the accessor is passed in directly instead of being
    /// read from a handle.
    /// </summary>
    internal static unsafe Evvovik.df* FloatImageInit(Evvovik.df* s, IPixelAccessor<float> accessor) {
        amg(s, accessor, 0);
        return s;
    }
    /// <summary>
    /// Returns _Left unless _Right is strictly smaller, so ties keep _Left. For example, 4 and 4
    /// gives _Left, while 9 and 2 gives _Right.
    /// </summary>
    internal static unsafe ulong* MinSize(ulong* _Left, ulong* _Right) {
        ulong* s;
        if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left)) {
            s = _Left;
        }
        else {
            s = _Right;
        }
        return s;
    }
    internal static unsafe std.fc* ForwardAllocator(std.fc* _Arg) {
        return _Arg;
    }
    internal static unsafe void DestroyCharPtr(sbyte** _Obj) {
    }
    /// <summary>
    /// Copies the pointer value held at s into _Obj; ConstructCharPtrCopy does the same.
    /// </summary>
    internal static unsafe void ConstructCharPtr(sbyte** _Obj, sbyte** s) {
        *(long*)_Obj = *(long*)s;
    }
    internal static unsafe sbyte* UnfancyChars(sbyte* _Ptr) {
        return _Ptr;
    }
    internal static unsafe void ConstructCharPtrCopy(sbyte** _Obj, sbyte** s) {
        *(long*)_Obj = *(long*)s;
    }
    /// <summary>
    /// Empty body, so the elements in the range are not destroyed one by one; DestroyDoubleRange is
    /// empty in the same way.
    /// </summary>
    internal static unsafe void DestroyElementRange(Evvovik.dc* _First, Evvovik.dc* _Last, std.de* _Al) {
    }
    internal static unsafe void DestroyDoubleRange(double* _First, double* _Last, std.fa* _Al) {
    }
    internal static unsafe std.ew* ForwardString(std.ew* _Val) {
        return _Val;
    }
    internal static unsafe std.ew* MoveString(std.ew* _Val) {
        return _Val;
    }
    internal static ulong ElementCount(ulong _Count) {
        return _Count;
    }
    internal static unsafe void* AllocateAligned(ulong _Bytes) {
        return (_Bytes < 4096ul) ? ((_Bytes == 0uL) ? ((void*)0L) : @new(_Bytes)) : amm(_Bytes);
    }
    /// <summary>
    /// Reads the guarded pointer from the first slot and hands it to ajm only when it is non-zero,
    /// so an empty guard does nothing.
    /// </summary>
    internal static unsafe void TidyGuardRelease(std.fv* s) {
        ulong num = (ulong)(*(long*)s);
        if (num != 0uL) {
            ajm(num);
        }
    }
    /// <summary>
    /// Requests above the limit that VectorMaxSize reports go to alx first; aly is then called with
    /// the requested capacity.
    /// </summary>
    internal static unsafe void VectorReserve(std.dd* s, ulong _Newcapacity) {
        if (_Newcapacity > 768614336404564650ul) {
            alx();
        }
        aly(s, _Newcapacity);
    }
    /// <summary>
    /// AllocateElements counts 24 bytes per element. This limit times 24 is 18446744073709551600,
    /// which still fits in a ulong.
    /// </summary>
    internal static unsafe ulong VectorMaxSize(std.dd* s) {
        return 768614336404564650ul;
    }
    /// <summary>
    /// Zeroes the first 8 bytes of the union and returns it.
    /// </summary>
    internal static unsafe std.ew._Bxty* BxtyInit(std.ew._Bxty* s) {
        *(long*)s = 0L;
        return s;
    }
    internal static unsafe std.de* VectorGetAllocatorConst(std.dd* s) {
        return (std.de*)s;
    }
    internal static unsafe ulong AllocatorMaxElements(std.de* A_0) {
        return 768614336404564650ul;
    }
    internal static unsafe Evvovik.dc* AllocateElements(std.de* s, ulong _Count) {
        if (_Count > 768614336404564650ul) {
            ahe();
        }
        ulong num = _Count * 24ul;
        return (Evvovik.dc*)((num < 4096ul) ? ((num == 0uL) ? ((void*)0L) : @new(num)) : amm(num));
    }
    internal static unsafe std.de* CompressedAllocatorConst(std.fo* s) {
        return (std.de*)s;
    }
    internal static unsafe std.de* ForwardElementAllocator(std.de* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Forwards to amo, passing the vector itself reinterpreted as its allocator, the same cast
    /// VectorGetAllocator uses.
    /// </summary>
    internal static unsafe Evvovik.dc* VectorMoveRange(std.dd* s, Evvovik.dc* _First, Evvovik.dc* _Last, Evvovik.dc* _Dest) {
        return amo(_First, _Last, _Dest, (std.de*)s);
    }
    internal static unsafe std.fc* ForwardCharAllocator(std.fc* _Arg) {
        return _Arg;
    }
    internal static unsafe sbyte** ForwardCharPtr(sbyte** _Val) {
        return _Val;
    }
    internal static unsafe void* VoidifyCharPtr(sbyte** _It) {
        return _It;
    }
    internal static unsafe sbyte** MoveCharPtr(sbyte** _Arg) {
        return _Arg;
    }
    internal static unsafe sbyte** ForwardCharPtrRef(sbyte** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Same limit check as AllocateElements, but it returns the byte count instead of allocating;
    /// for example, 10 gives 240.
    /// </summary>
    internal static ulong ElementBytes(ulong _Count) {
        if (_Count > 768614336404564650ul) {
            ahe();
        }
        return _Count * 24ul;
    }
    internal static unsafe Evvovik.dc* DereferenceElement(Evvovik.dc** _It) {
        return *_It;
    }
    internal static unsafe void UninitializedBackoutDestroy(std.gj* s) {
    }
    internal static unsafe Evvovik.dc* UnfancyElement(Evvovik.dc* _Ptr) {
        return _Ptr;
    }
    internal static unsafe Evvovik.dc* ForwardElement(Evvovik.dc* _Arg) {
        return _Arg;
    }
    internal static unsafe void* VoidifyElement(Evvovik.dc* _It) {
        return _It;
    }
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, e.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Reads the data pointer from the first slot and steps _Pos doubles, _Pos × 8 bytes; for
    /// example, _Pos 3 lands 24 bytes past the start.
    /// </summary>
    internal static unsafe double* DoubleAt(std.ei* s, ulong _Pos) {
        return *(double**)s + _Pos;
    }
    internal static unsafe sbyte* ForwardChar(sbyte* _Val) {
        return _Val;
    }
    /// <summary>
    /// -1 is the end-of-file marker that NotEndOfFile checks for.
    /// </summary>
    internal static int EndOfFile() {
        return -1;
    }
    /// <summary>
    /// Maps the end-of-file value -1 to 0 and passes any other value through; for example, 65 stays
    /// 65.
    /// </summary>
    internal static unsafe int NotEndOfFile(int* _Meta) {
        int num = *_Meta;
        int result;
        if (num == -1) {
            result = 0;
            return result;
        }
        result = num;
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualIntTypes(int* _Left, int* _Right) {
        return (byte)((*_Left == *_Right) ? 1 : 0) != 0;
    }
    /// <summary>
    /// Goes through byte so the result lies in 0..255. A char of -1 becomes 255 and so cannot
    /// collide with EndOfFile's -1.
    /// </summary>
    internal static unsafe int ToIntType(sbyte* _Ch) {
        return (byte)(*_Ch);
    }
    /// <summary>
    /// Keeps only the low 8 bits; for example, 255 becomes -1 and 321 becomes 65.
    /// </summary>
    internal static unsafe sbyte ToCharType(int* _Meta) {
        return (sbyte)(*_Meta);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualChars(sbyte* _Left, sbyte* _Right) {
        return (byte)((*_Left == *_Right) ? 1 : 0) != 0;
    }
    internal static unsafe std.fc* StringGetAllocator(std.fc* s) {
        return s;
    }
    /// <summary>
    /// Uses memmove, so overlapping source and destination ranges still copy correctly, and returns
    /// the destination.
    /// </summary>
    internal static unsafe sbyte* MoveChars(sbyte* _First1, sbyte* _First2, ulong _Count) {
        memmove(_First1, _First2, _Count);
        return _First1;
    }
    /// <summary>
    /// Same rule as MaxSize applied to pointer values: the larger address wins, and _Left is kept
    /// on ties.
    /// </summary>
    internal static unsafe sbyte** MaxCharPtr(sbyte** _Left, sbyte** _Right) {
        sbyte** s;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right)) {
            s = _Left;
        }
        else {
            s = _Right;
        }
        return s;
    }
    internal static unsafe std.ih* ForwardStream(std.ih* _Val) {
        return _Val;
    }
    internal static unsafe sbyte* ForwardCharValue(sbyte* _Val) {
        return _Val;
    }
    /// <summary>
    /// ElementBegin and ElementEnd fill the caller's iterator t through aoe and aof and return it.
    /// </summary>
    internal static unsafe Evvovik.ic* ElementBegin(Evvovik.dc* s, Evvovik.ic* t) {
        aoe(s, t);
        return t;
    }
    internal static unsafe Evvovik.ic* ElementEnd(Evvovik.dc* s, Evvovik.ic* t) {
        aof(s, t);
        return t;
    }
    internal static unsafe std.fc* ForwardAllocatorRef(std.fc* _Arg) {
        return _Arg;
    }
    internal static unsafe Evvovik.ic* UnwrapIterator(Evvovik.ic* _It) {
        return _It;
    }
    internal static unsafe void VerifyRange(Evvovik.ic* _First, Evvovik.ic* _Last) {
    }
    /// <summary>
    /// One step of summing floats into a double: the float is widened before the add.
    /// </summary>
    internal static unsafe double AddFloat(std.ie* s, double* _Left, float* _Right) {
        return *_Right + *_Left;
    }
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, g.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Ushort counterpart of FloatImageLockRelease; it hands the slot to apm.
    /// </summary>
    internal static unsafe void UShortImageLockRelease(Evvovik.DPEvaluation.Conversion.it* s) {
        apm((msclr.iw*)s);
    }
    /// <summary>
    /// Same handle-in-first-slot pattern as FloatImageLockInit, for ushort images.
    /// </summary>
    internal static unsafe Evvovik.DPEvaluation.Conversion.it* UShortImageLockInit(Evvovik.DPEvaluation.Conversion.it* s, IImage<ushort> image) {
        IntPtr t = (IntPtr)GCHandle.Alloc(image.Lock());
        *(void**)s = t.ToPointer();
        return s;
    }
    [SecuritySafeCritical]
    internal static unsafe IPixelAccessor<ushort> GetUShortAccessor(ix* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        return (IPixelAccessor<ushort>)x.Target;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void FreeUShortAccessor(ix* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        x.Free();
        *(long*)s = 0L;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasUShortAccessor(msclr.iw* s) {
        int t;
        if (((object)GetUShortAccessor((ix*)s)) == null) {
            t = 0;
        }
        else {
            t = 1;
        }
        return (byte)t != 0;
    }
    internal static unsafe msclr.iw* UShortAccessorRootInit(msclr.iw* s, IPixelAccessor<ushort> _ptr) {
        IntPtr t = (IntPtr)GCHandle.Alloc(_ptr);
        *(void**)s = t.ToPointer();
        return s;
    }
    /// <summary>
    /// Reads the accessor from the handle stored by UShortImageLockInit and fills t through aqq
    /// with 0.
    /// </summary>
    internal static unsafe Evvovik.iu* GetUShortImage(Evvovik.DPEvaluation.Conversion.it* s, Evvovik.iu* t) {
        IPixelAccessor<ushort> x = GetUShortAccessor((ix*)s);
        aqq(t, x, 0);
        return t;
    }
    internal static unsafe ix* UShortAccessorHandleInit(ix* s, IPixelAccessor<ushort> t) {
        IntPtr x = (IntPtr)GCHandle.Alloc(t);
        *(void**)s = x.ToPointer();
        return s;
    }
    internal static unsafe IPixelAccessor<ushort> UShortAccessor(msclr.iw* s) {
        return GetUShortAccessor((ix*)s);
    }
    internal static unsafe Evvovik.iu* UShortImageInit(Evvovik.iu* s, IPixelAccessor<ushort> accessor) {
        aqq(s, accessor, 0);
        return s;
    }
    /// <summary>
    /// UShortRangeBegin and UShortRangeEnd fill the caller's iterator through aqm and aqn and
    /// return it.
    /// </summary>
    internal static unsafe Evvovik.ir* UShortRangeBegin(Evvovik.iv* s, Evvovik.ir* t) {
        aqm(s, t);
        return t;
    }
    internal static unsafe Evvovik.ir* UShortRangeEnd(Evvovik.iv* s, Evvovik.ir* t) {
        aqn(s, t);
        return t;
    }
    internal static unsafe Evvovik.ir* UnwrapUShortIterator(Evvovik.ir* _It) {
        return _It;
    }
    internal static unsafe void VerifyUShortRange(Evvovik.ir* _First, Evvovik.ir* _Last) {
    }
    /// <summary>
    /// Widens the ushort through uint before adding it to the running double sum; for example,
    /// 65535 plus 0.5 gives 65535.5.
    /// </summary>
    internal static unsafe double AddUShort(std.ie* s, double* _Left, ushort* _Right) {
        return (uint)(*_Right) + *_Left;
    }
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, j.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Copies the managed string into unmanaged memory as ANSI with Marshal.StringToHGlobalAnsi and
    /// stores the pointer in the first slot. Each call must be matched by StringConvFree, which
    /// releases that memory with Marshal.FreeHGlobal.
    /// </summary>
    internal static unsafe StringConvA* StringConvInit(StringConvA* t, string s) {
        IntPtr x = Marshal.StringToHGlobalAnsi(s);
        *(void**)t = x.ToPointer();
        return t;
    }
    internal static unsafe void StringConvFree(StringConvA* s) {
        nint t = new IntPtr(*(long*)s);
        Marshal.FreeHGlobal(t);
    }
    /// <summary>
    /// Returns the ANSI pointer stored by StringConvInit; it stays valid only until StringConvFree
    /// runs.
    /// </summary>
    internal static unsafe sbyte* StringConvChars(StringConvA* s) {
        return *(sbyte**)s;
    }
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, m.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Returns the data pointer held in the first slot of the vector.
    /// </summary>
    internal static unsafe double* DoubleData(std.ei* s) {
        return *(double**)s;
    }
    internal static unsafe void* @new(ulong __unnamed000, void* _Where, h.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    [SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor) {
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }
    /// <summary>
    /// Used when cleanup itself fails after a load failure; the thrown exception keeps both the
    /// first and the later exception.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException) {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowModuleLoadException(string errorMessage) {
        throw new ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) {
        throw new ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// Adds the handler to ModuleUninitializer; InitializeUninitializer uses this to hook up
    /// UninitializeAppDomain.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler) {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code() {
        return __scrt_native_dllmain_reason switch {
            0U or 1U => false, 
            _ => true, 
        };
    }
    [SecuritySafeCritical]
    internal static unsafe int DefaultDomainCallback(void* cookie) {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization() {
        // True when ars() holds and adj is false, or when art() holds, adp is false and native
        // startup is still uninitialized.
        return (byte)(((ars() && !adj) || (art() && !adp && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)) ? 1 : 0) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetInitializedFlag() {
        // Reads adh, not the isInitialized field.
        return adh;
    }
    /// <summary>
    /// The Reset methods return module state to its pre-start values, so a later start finds no
    /// step marked as done.
    /// </summary>
    internal static void ResetInitialized() {
        isInitialized = 0;
    }
    internal static void ResetUninitializeStarted() {
        uninitializeStarted = 0;
    }
    internal static void ResetNativeInitialized() {
        nativeInitialized = false;
    }
    internal static void ResetNativeProgress() {
        nativeProgress = Progress.NotStarted;
    }
    internal static void ResetPerAppDomainProgress() {
        perAppDomainProgress = Progress.NotStarted;
    }
    internal static void ResetVtablesProgress() {
        vtablesProgress = Progress.NotStarted;
    }
    internal static void ResetPerProcessProgress() {
        perProcessProgress = Progress.NotStarted;
    }
    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* s) {
        SetErrorMessage((kd*)s, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        arw();
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void InitializeUninitializer(LanguageSupport* s) {
        SetErrorMessage((kd*)s, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(UninitializeAppDomain);
    }
    [SecurityCritical]
    internal static void ProcessExitCallback() {
        _app_exit_callback();
    }
    [SecurityCritical]
    internal static unsafe int DomainUnloadCallback(void* cookie) {
        _exit_callback();
        adj = false;
        if (adm) {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            adm = false;
        }
        adp = false;
        return 0;
    }
    [PrePrepareMethod, SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void UninitializeAppDomain(object A_0, EventArgs A_1) {
        if (isInitialized != 0 && Interlocked.Exchange(ref uninitializeStarted, 1) == 0) {
            bool state = Interlocked.Decrement(ref adk) == 0;
            ProcessExitCallback();
            if (state) {
                asn();
            }
        }
    }
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical, DebuggerStepThrough]
    internal static unsafe void Cleanup(LanguageSupport* s, Exception innerException) {
        try {
            bool state = Interlocked.Decrement(ref adk) == 0;
            ProcessExitCallback();
            if (state) {
                asn();
            }
        }
        catch (Exception nestedException) {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }
    [SecurityCritical]
    internal static unsafe LanguageSupport* LanguageSupportInit(LanguageSupport* s) {
        ErrorMessageInit((kd*)s);
        return s;
    }
    [SecurityCritical]
    internal static unsafe void LanguageSupportDestroy(LanguageSupport* s) {
        FreeErrorMessage((kd*)s);
    }
    [DebuggerStepThrough, SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(LanguageSupport* s) {
        bool canDecrement = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            SetErrorMessage((kd*)s, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
            }
            finally
            {
                Interlocked.Increment(ref adk);
                canDecrement = true;
            }
            ask(s);
        }
        catch (Exception innerException) {
            if (canDecrement) {
                Cleanup(s, innerException);
            }
            ThrowModuleLoadException(GetErrorMessage((kd*)s), innerException);
        }
        catch {
            if (canDecrement) {
                Cleanup(s, null);
            }
            ThrowModuleLoadException(GetErrorMessage((kd*)s), null);
        }
    }
    [SecuritySafeCritical]
    internal static unsafe string GetErrorMessage(kd* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        return (string)x.Target;
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe kd* SetErrorMessage(kd* s, string t) {
        IntPtr x = new IntPtr(*(long*)s);
        GCHandle y = (GCHandle)x;
        y.Target = t;
        return s;
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void FreeErrorMessage(kd* s) {
        IntPtr t = new IntPtr(*(long*)s);
        GCHandle x = (GCHandle)t;
        x.Free();
        *(long*)s = 0L;
    }
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe kd* ErrorMessageInit(kd* s) {
        IntPtr t = (IntPtr)GCHandle.Alloc(null);
        *(void**)s = t.ToPointer();
        return s;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle() {
        if (lockHandle != null) {
            IntPtr s = new IntPtr(lockHandle);
            return (ValueType)GCHandle.FromIntPtr(s);
        }
        return null;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void SetLockObject(object value) {
        lockHandle = null;
        asz(value);
    }
    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized() {
        int num;
        if (ata() == null) {
            num = 0;
        }
        else {
            num = 1;
        }
        return (byte)num != 0;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void AddLockRef() {
        if (!IsLockInitialized()) {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void RemoveLockRef() {
        lockRefCount--;
        if (lockRefCount == 0) {
            atb();
        }
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void EnterLock() {
        // Monitor.Enter on the object from ata(); as Monitor requires, it must be paired with
        // ExitLock on the same thread.
        Monitor.Enter(ata());
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void ExitLock() {
        Monitor.Exit(ata());
    }
    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock() {
        bool flag = false;
        if (IsLockInitialized()) {
            EnterLock();
            flag = true;
        }
        return flag;
    }
    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock() {
        bool flag = false;
        if (IsLockInitialized()) {
            ExitLock();
            flag = true;
        }
        return flag;
    }
    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock() {
        AddLockRef();
        return IsLockInitialized();
    }
    [SecurityCritical, DebuggerStepThrough]
    internal static void ReleaseLock() {
        RemoveLockRef();
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe int _initatexit_m() {
        bool flag = true;
        int num = 0;
        if (InitializeLock() == flag) {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            afj = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            afn = afj;
            afk = 32uL;
            num = 1;
        }
        return num;
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe int _initatexit_app_domain() {
        bool flag = true;
        if (InitializeLock() == flag) {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }
    [DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle() {
        return typeof(ThisModule).Module.ModuleHandle;
    }
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken) {
        IntPtr functionPointer = GetModuleHandle().ResolveMethodHandle((int)(long)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
