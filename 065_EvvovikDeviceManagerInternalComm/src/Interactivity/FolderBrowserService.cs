/*
 * Shows a WinForms FolderBrowserDialog and reports the chosen folder. The shorter overloads fill
 * in defaults in a chain: no description, the Desktop as root and a visible new-folder button. The
 * method returns true with the selected path only when the dialog ends with OK; otherwise it
 * returns false and an empty path.
 */
using System;
using System.Windows.Forms;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity;

public class FolderBrowserService : IFolderBrowserService
{
    public bool ShowDialog(out string folderPath)
    {
        return ShowDialog(string.Empty, out folderPath);
    }

    public bool ShowDialog(string description, out string folderPath)
    {
        return ShowDialog(description, Environment.SpecialFolder.Desktop, out folderPath);
    }

    public bool ShowDialog(string description, Environment.SpecialFolder rootFolder, out string folderPath)
    {
        return ShowDialog(description, rootFolder, true, out folderPath);
    }

    public bool ShowDialog(string description, Environment.SpecialFolder rootFolder, bool showNewFolderButton,
        out string folderPath)
    {
        // The out value is set first, so cancelled or closed dialogs leave it as an empty string.
        folderPath = string.Empty;
        // The dialog is disposed when the method returns, after SelectedPath has been read.
        using var dialog = CreateDialog(description, rootFolder, showNewFolderButton);
        var dialogResult = dialog.ShowDialog();
        var showDialog = dialogResult == DialogResult.OK;
        if (showDialog)
        {
            folderPath = dialog.SelectedPath;
        }

        return showDialog;
    }

    private FolderBrowserDialog CreateDialog(string description, Environment.SpecialFolder rootFolder,
        bool showNewFolderButton)
    {
        var getFolderDialog = new FolderBrowserDialog();
        // Null or empty descriptions are not assigned, so the dialog keeps its own default text.
        if (!string.IsNullOrEmpty(description))
        {
            getFolderDialog.Description = description;
        }

        getFolderDialog.RootFolder = rootFolder;
        getFolderDialog.ShowNewFolderButton = showNewFolderButton;

        return getFolderDialog;
    }
}
