/*
 * Declares the late-bound COM dispatch interface used to read a named option, returning the stored
 * string or the given default, with both strings marshalled as BSTRs.
 */
using System.Runtime.InteropServices;



namespace NetNGOptMan
{
    /// <summary>
    /// Definition of interface IOptionsManager
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("FC3E676D-0835-4821-AEE9-B29DDA0C127D")]
    [TypeIdentifier()]
    public interface IOptionsManager
    {
        [PreserveSig]
        [DispId(1)]
        [return:MarshalAs(UnmanagedType.BStr)]
        string GetOption(
            [MarshalAs(UnmanagedType.BStr)]
            string strOption, 
            [MarshalAs(UnmanagedType.BStr)]
            string strDefault);
    }
}
