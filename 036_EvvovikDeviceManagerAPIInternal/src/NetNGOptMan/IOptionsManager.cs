#pragma warning disable 649

using System.Runtime.InteropServices;

namespace NetNGOptMan
{
    /// <summary>
    /// Legacy API from SIDEXISng, activated via COM interop to read some SIDEXIS options.
    /// </summary>
    [Guid("FC3E676D-0835-4821-AEE9-B29DDA0C127D")]
    [ComImport]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface IOptionsManager
    {
        /// <summary>
        /// Get an option from SIDEXIS database through options manager
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(1)]
        string GetOption([MarshalAs(UnmanagedType.BStr)] string strOption, [MarshalAs(UnmanagedType.BStr)] string strDefault);
    }
}
