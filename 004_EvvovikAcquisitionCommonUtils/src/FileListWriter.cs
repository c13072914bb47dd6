/*
 * Keeps an XML list of file entries: AddFileEntry appends one File element per DataPackage under a
 * FileList root, creating the list file if it does not exist yet. GetDataPackagesFromList and
 * GetFileListWithSpecificFileType read the same file back. Each stored Dest is written relative to
 * the list's folder and later joined back onto the folder passed in, so the writer and the readers
 * must be given the same folder. FileType is stored as its integer value, and both readers compare
 * against that integer.
 */
namespace Evvovik.Acquisition.Common.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Evvovik.Acquisition.Common.Defines;

    public static class FileListWriter
    {
        /// <summary>
        /// Loads the existing list or starts a new one in memory, appends a single File element,
        /// then saves the whole document back to the same path.
        /// </summary>
        public static void AddFileEntry(string filePath, string fileName, DataPackage package)
        {
            // Add the File to his FilesList.
            // If not exist, create it.
            try
            {
                var fileDoc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities named in the
                // file.
                fileDoc.XmlResolver = null;
                XmlElement el;

                // Path.Combine joins with one separator, with or without a trailing one on filePath.
                var fileFullName = Path.Combine(filePath, fileName);
                if (!File.Exists(fileFullName))
                {
                    // If not exist, create it
                    el = fileDoc.CreateElement("FileList");
                    fileDoc.AppendChild(el);
                }
                else
                {
                    // Wait FileList is not Written
                    Utils.WaitForFileAccessible(fileFullName);
                    fileDoc.Load(fileFullName);
                    // SelectSingleNode returns the first FileList element anywhere in the
                    // document. If there is none, el is null and the AppendChild below throws.
                    el = (XmlElement)fileDoc.SelectSingleNode("//FileList");
                }

                var file = fileDoc.CreateElement("File");
                el.AppendChild(file);

                // Dest is stored relative to filePath. The readers call Path.Combine(path, Dest)
                // to rebuild it.
                var destPars = Utils.GetRelativePath(package.Dest, filePath);

                var src = fileDoc.CreateAttribute("Src");
                src.Value = package.Src;

                var dest = fileDoc.CreateAttribute("Dest");
                dest.Value = destPars;

                var sender = fileDoc.CreateAttribute("Sender");
                sender.Value = package.Sender;

                var lFileName = fileDoc.CreateAttribute("FileName");
                lFileName.Value = package.FileName;

                var lFileType = fileDoc.CreateAttribute("FileType");
                // The enum is written as a culture-invariant integer, e.g. a member with value 3
                // becomes "3". The readers parse it back with Convert.ToInt32.
                lFileType.Value = Convert.ToInt32(package.FileType).ToString(CultureInfo.InvariantCulture);

                file.Attributes.Append(src);
                file.Attributes.Append(dest);
                file.Attributes.Append(sender);
                file.Attributes.Append(lFileName);
                file.Attributes.Append(lFileType);

                // Wait FileList is not Written
                if (File.Exists(fileFullName))
                {
                    Utils.WaitForFileAccessible(fileFullName);
                }

                // Save rewrites the entire file with the loaded entries plus the new one. A newly
                // created list is written for the first time here.
                fileDoc.Save(fileFullName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the data packages from list.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>DataPackage instance</returns>
        public static List<DataPackage> GetDataPackagesFromList(string path, string fileName, FileType filter = FileType.FILE_TYPE_UNKNOWN)
        {
            try
            {
                var fileDoc = new XmlDocument();
                fileDoc.XmlResolver = null;
                var list = new List<DataPackage>();

                var fileNameAll = Path.Combine(path, fileName);
                // Unlike AddFileEntry, a missing list file is not created; it raises
                // FileNotFoundException with the full path and filter in the message.
                if (!File.Exists(fileNameAll))
                {
                    var message = string.Format("unable to locate file: \"{0}\" (GetDataPackagesFromList filter={1})", fileNameAll, filter);
                    throw new FileNotFoundException(message);
                }

                fileDoc.Load(fileNameAll);
                // The XPath matches File elements under any FileList element, in document order,
                // so the result keeps that order.
                var entries = fileDoc.SelectNodes("//FileList/File");

                if (entries == null)
                {
                    return list;
                }

                foreach (var fileItem in entries)
                {
                    try
                    {
                        var el = (XmlElement)fileItem;

                        var lFileNameAttr = el.Attributes["FileName"];
                        var src = el.Attributes["Src"];
                        var dest = el.Attributes["Dest"];
                        var sender = el.Attributes["Sender"];
                        var lFileTypeAttr = el.Attributes["FileType"];

                        var packet = new DataPackage();

                        // packet.Dest is the list folder joined with Dest, without FileName, e.g.
                        // path "lists", Dest "in" gives "lists\in". A missing Dest or FileName
                        // attribute throws here and ends the whole call.
                        packet.Dest = Path.Combine(path, dest.Value);
                        packet.FileName = lFileNameAttr.Value;

                        // A non-numeric FileType value makes Convert.ToInt32 throw
                        // FormatException.
                        var lFileType = Convert.ToInt32(lFileTypeAttr.Value);

                        // Check request Filters
                        if (filter != FileType.FILE_TYPE_UNKNOWN)
                        {
                            // FILE_TYPE_UNKNOWN means no filtering. Any other value keeps only entries
                            // with the same integer type.
                            if ((int)filter != lFileType)
                            {
                                // Skipped entries never reach LoadDataIntoBlob below, so no data
                                // is loaded for them.
                                continue;
                            }
                        }
                        packet.FileType = (FileType)lFileType;
                        packet.Sender = sender.Value;
                        packet.Src = src.Value;
                        // Data is filled by Utils.LoadDataIntoBlob, given the combined Dest path
                        // built above.
                        packet.Data = Utils.LoadDataIntoBlob(packet.Dest);
                        list.Add(packet);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                return list;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the file list with specific file type.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>List of file paths</returns>
        public static List<string> GetFileListWithSpecificFileType(string path, string fileName, FileType filter)
        {
            try
            {
                var fileDoc = new XmlDocument();
                fileDoc.XmlResolver = null;

                var list = new List<string>();

                var fileNameAll = Path.Combine(path, fileName);
                if (!File.Exists(fileNameAll))
                {
                    var message = string.Format("unable to locate file: \"{0}\" (GetFileListWithSpecificFileType filter={1})", fileNameAll, filter);
                    throw new FileNotFoundException(message);
                }

                fileDoc.Load(fileNameAll);
                var entries = fileDoc.SelectNodes("//FileList/File");

                if (entries == null)
                {
                    return list;
                }

                foreach (var fileItem in entries)
                {
                    // Any exception while reading one entry is caught below and only that entry is
                    // left out, unlike GetDataPackagesFromList.
                    try
                    {
                        var el = (XmlElement)fileItem;

                        var lFileNameAttr = el.Attributes["FileName"];
                        var dest = el.Attributes["Dest"];
                        var lFileTypeAttr = el.Attributes["FileType"];

                        var fileType = Convert.ToInt32(lFileTypeAttr.Value);

                        // Check request Filters
                        if ((int)filter != fileType)
                        {
                            // There is no FILE_TYPE_UNKNOWN pass-through here: the filter is
                            // always compared, so FILE_TYPE_UNKNOWN returns only entries stored
                            // with that same integer.
                            continue;
                        }

                        // Unlike packet.Dest above, the result includes the file name, e.g. path
                        // "lists", Dest "in", FileName "a.bin" gives "lists\in\a.bin".
                        var path2File = Path.Combine(path, dest.Value, lFileNameAttr.Value);

                        list.Add(path2File);
                    }
                    catch (Exception)
                    {
                    }
                }

                return list;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
