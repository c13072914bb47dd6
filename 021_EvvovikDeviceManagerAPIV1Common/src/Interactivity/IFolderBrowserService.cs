namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System;

    /// <summary>
    /// Describes the interface for the folder browser service
    /// </summary>
    public interface IFolderBrowserService
    {
        /// <summary>
        /// Shows the folder browsing dialog environment and stores
        /// the user's choice in the specified parameters.
        /// </summary>
        /// <param name="folderPath">Folder path chosen callback</param>
        /// <returns>specifies whether the user has successfully chosen a folder</returns>
        /// <remarks>The root folder will be the My Computer folder.</remarks>
        bool ShowDialog(out string folderPath);

        /// <summary>
        /// Shows the folder browsing dialog environment and stores
        /// the user's choice in the specified parameters.
        /// </summary>
        /// <param name="description">The description the dialog shall show to the user</param>
        /// <param name="folderPath">Folder path chosen callback</param>
        /// <returns>specifies whether the user has successfully chosen a folder</returns>
        /// <remarks>The root folder will be the My Computer folder.</remarks>
        bool ShowDialog(string description, out string folderPath);

        /// <summary>
        /// Shows the folder browsing dialog environment and stores
        /// the user's choice in the specified parameters.
        /// </summary>
        /// <param name="description">The description the dialog shall show to the user</param>
        /// <param name="rootFolder">The root folder to use</param>
        /// <param name="folderPath">Folder path chosen callback</param>
        /// <returns>specifies whether the user has successfully chosen a folder</returns>
        bool ShowDialog(string description, Environment.SpecialFolder rootFolder, out string folderPath);

        /// <summary>
        /// Shows the folder browsing dialog environment and stores
        /// the user's choice in the specified parameters.
        /// </summary>
        /// <param name="description">The description the dialog shall show to the user</param>
        /// <param name="rootFolder">The root folder to use</param>
        /// <param name="showNewFolderButton">shows the new folder button, by default this should be disabled</param>
        /// <param name="folderPath">Folder path chosen callback</param>
        /// <returns>specifies whether the user has successfully chosen a folder</returns>
        bool ShowDialog(string description, Environment.SpecialFolder rootFolder, bool showNewFolderButton, out string folderPath);
    }
}
