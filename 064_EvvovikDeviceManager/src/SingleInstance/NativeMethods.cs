/*
 * Wraps the shell's command-line splitter so that a raw command-line string becomes a managed
 * argument array. Also declares a delegate for window message handlers that report whether they
 * handled a message.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Evvovik.DeviceManager.SingleInstance
{
    /// <summary>
    /// Native methods to support single instance application and global messages
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam,
            IntPtr lParam, out bool handled);

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW",
            CharSet = CharSet.Unicode)]
        private static extern IntPtr _CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr _LocalFree(IntPtr hMem);

        public static string[] CommandLineToArgvW(string cmdLine)
        {
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;

                // The native call returns one block holding an array of string pointers along with
                // their text. The finally block frees it with LocalFree after the strings are
                // copied.
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }
                var result = new string[numArgs];

                for (int i = 0; i < numArgs; i++)
                {
                    // Each entry is one pointer wide, so entry i sits i pointer sizes into the
                    // block: in a 64-bit process, entry 2 is at offset 16.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, i*Marshal.SizeOf(typeof(IntPtr)));
                    result[i] = Marshal.PtrToStringUni(currArg);
                }

                return result;
            }
            finally
            {
                _LocalFree(argv);
            }
        }
    }
}
