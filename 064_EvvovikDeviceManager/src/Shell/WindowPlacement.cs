/*
 * Saves and restores a window's position, size and show state as an XML string through the Win32
 * GetWindowPlacement and SetWindowPlacement calls. GetPlacement reads the native structure and
 * serializes it, and SetPlacement deserializes it, normalizes it and applies it. The Window
 * extension overloads resolve the native handle, so they need a window whose handle has been
 * created.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;

namespace Evvovik.DeviceManager.Shell
{
    public static class WindowPlacement
    {
        /// <summary>
        /// Built once and reused by every call.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(WINDOWPLACEMENT));

        #region The actual code that is going to set/get the WINDOWPLACEMENT structure

        [DllImport("user32.dll", EntryPoint = "SetWindowPlacement")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        public static void SetPlacement(IntPtr windowHandle, string placementXml)
        {
            // Null or empty input, such as a first run with no saved placement, leaves the window
            // untouched.
            if (string.IsNullOrEmpty(placementXml))
            {
                return;
            }

            var data = Encoding.UTF8.GetBytes(placementXml);
            WINDOWPLACEMENT placement;

            // XmlSerializer reports malformed XML as InvalidOperationException, which the catch
            // swallows, so a bad saved value leaves the window as it is.
            try
            {
                using (var memoryStream = new MemoryStream(data))
                {
                    placement = (WINDOWPLACEMENT) Serializer.Deserialize(memoryStream);
                }

                // Win32 expects length to hold the structure size, so it is reset rather than
                // taken from the XML.
                placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                placement.flags = 0;
                // A window saved while minimized (show command 2) is restored as normal (1), so it
                // does not start minimized.
                placement.showCmd = (placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd);

                SetWindowPlacement(windowHandle, ref placement);
            }
            catch (InvalidOperationException)
            {
                // Parsing placement XML failed. Fail silently.
            }
        }

        public static string GetPlacement(IntPtr windowHandle)
        {
            GetWindowPlacement(windowHandle, out var placement);
            using (var memoryStream = new MemoryStream())
            using (var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
            {
                Serializer.Serialize(xmlTextWriter, placement);

                var xmlBytes = memoryStream.ToArray();
                return Encoding.UTF8.GetString(xmlBytes);
            }
        }

        #endregion

        #region Save/load WINDOWPLACEMENT in/from Properties.Settings

        public static void SetPlacement(this Window window, string placementXml)
        {
            // WindowInteropHelper.Handle is zero until the window's source has been initialized.
            SetPlacement(new WindowInteropHelper(window).Handle, placementXml);
        }

        public static string GetPlacement(this Window window)
        {
            return GetPlacement(new WindowInteropHelper(window).Handle);
        }
        #endregion
    }
}
