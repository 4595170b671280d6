/*
 * Refreshes the local DatFiles folder from a git repository and logs each step in a text box.
 * StartUpdate finds the Drabemex folder on a drive, clones the repository into a fresh
 * DatFiles_Repo folder, removes the .git data, copies the rest over DatFiles, merges the new
 * [DeviceInfoList] section into the KlaModInt.dat under Config\Config, and deletes the clone. The
 * helper methods do the copying, the section merge and the forced deletion, all on the calling
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibGit2Sharp;
using System.Threading.Tasks;

namespace ElroRel
{
    public partial class DatFilesUpdateForm : Form
    {
        public DatFilesUpdateForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Let the user know that progress is made
        /// </summary>
        public void ShowProgress(string message)
        {
            updateProgressTxt.AppendText(message + Environment.NewLine);
            // Focus on text -> scroll down
            updateProgressTxt.SelectionStart = updateProgressTxt.Text.Length;
            updateProgressTxt.ScrollToCaret();
        }

        /// <summary>
        /// Returns false only when no drive holds the Drabemex folder; clone and file errors
        /// propagate as exceptions.
        /// </summary>
        public bool StartUpdate()
        {
            var repositoryUrl = KlaSettings.GetInstance().DatFilesRepository;
            var datFiles_Repo = "\\Config\\DatFiles_Repo";
            var datFilesFolder = "\\Config\\DatFiles";
            var drabemexPath = "Users\\Public\\Documents\\Drabemex";
            var etcLocation = "\\Config\\Config\\KlaModInt.dat";
            var drive = "C:\\";
            var existsDrabemexPath = false;

            ShowProgress("Using libgit2sharp " + GlobalSettings.Version);

            // There is no break, so when several drives hold the folder the last one enumerated
            // wins; drive names end in a separator, e.g. D:\, so the paths below become
            // D:\Users\Public\Documents\Drabemex\Config\DatFiles_Repo.
            foreach (var d in DriveInfo.GetDrives())
            {
                if (Directory.Exists(Path.Combine(d.ToString(), drabemexPath)))
                {
                    ShowProgress("Drabemex folder in " + d.ToString() + " found.");
                    drive = d.ToString();
                    existsDrabemexPath = true;
                }
            }

            if (existsDrabemexPath)
            {
                // A clone left by an earlier run is removed so the new clone starts in an empty
                // folder.
                if (Directory.Exists(drive + drabemexPath + datFiles_Repo))
                    DeleteDirectory(drive + drabemexPath + datFiles_Repo);
                Directory.CreateDirectory(drive + drabemexPath + datFiles_Repo);

                ShowProgress("Clone repository " + repositoryUrl + " in DatFiles_Repo ...");

                // libgit2 takes the path as given, so its separators are those of this system.
                var clonePath = (drive + drabemexPath + datFiles_Repo).Replace('\\', Path.DirectorySeparatorChar);

                // The calling thread blocks in Wait until the clone ends; a clone failure surfaces
                // here wrapped in an AggregateException.
                Task.Run(() => Repository.Clone(repositoryUrl, clonePath)).Wait();

                // Only the top level of the clone is listed, as a record of what arrived.
                String[] subdirectoryEntries = Directory.GetDirectories(drive + drabemexPath + datFiles_Repo);
                foreach (string subdirectory in subdirectoryEntries)
                    ShowProgress(subdirectory);
                String[] fileEntries = Directory.GetFiles(drive + drabemexPath + datFiles_Repo);
                foreach (string fileName in fileEntries)
                    ShowProgress(fileName);

                // The .git folder is removed before copying so repository data does not reach
                // DatFiles.
                if (Directory.Exists(drive + drabemexPath + datFiles_Repo + "\\.git"))
                    DeleteDirectory(drive + drabemexPath + datFiles_Repo + "\\.git");
                ShowProgress("Move repository content into DatFiles folder...");
                // Files already in DatFiles are overwritten; files missing from the repository
                // stay.
                CopyFilesRecursively(drive + drabemexPath + datFiles_Repo, drive + drabemexPath + datFilesFolder);

                ShowProgress("Overwrite [deviceInfoList] content in KlaModInt.dat");
                // This reads the freshly copied KlaModInt.dat, so it must follow the copy.
                UpdateDeviceInfoList(drive + drabemexPath + datFilesFolder + "\\KlaModInt.dat", drive + drabemexPath + etcLocation);
                ShowProgress("Deleting DatFiles_Repo directory...");
                DeleteDirectory(drive + drabemexPath + datFiles_Repo);

                ShowProgress("\nUpdate done.\n");
                return true;
            }
            else
            {
                ShowProgress("\nError: Drabemex path does not exist!!!\n");
                return false;
            }
        }

        /// <summary>
        /// Replaces the DeviceInfoList section of destFile_ with the one from srcFile_. writetoFile
        /// marks being inside that section, and insertDifFile says whether dest lines are copied.
        /// Example: dest lines [A], x, [DeviceInfoList], old, [B] and source [DeviceInfoList], new
        /// give [A], x, [DeviceInfoList], new, [B]; the dest header is dropped because the cached
        /// list starts with the source header.
        /// </summary>
        private void UpdateDeviceInfoList(string srcFile_, string destFile_)
        {
            bool writetoFile = false;
            bool insertDifFile = true;
            int n = 0;
            int m = 0;
            //cache in deviceInfoList
            List<string> deviceInfoList = GetDeviceInfoList(srcFile_);
            // All lines are read before the StreamWriter opens, because opening it empties the
            // file.
            string[] lines = System.IO.File.ReadAllLines(destFile_);

            using (StreamWriter file = new StreamWriter(destFile_))
            {
                while (n < lines.Length)
                {
                    //overwrite when deviceInfoList exists
                    if (lines[n].Contains("[DeviceInfoList]"))
                        writetoFile = true;

                    if (writetoFile && lines[n].StartsWith("[") && !lines[n].Contains("[DeviceInfoList]"))
                    {
                        writetoFile = false;
                        insertDifFile = true;
                    }

                    // m is never reset, so the source lines are written once; a second
                    // DeviceInfoList header in dest writes nothing and its section is dropped.
                    // With no such section in dest the file is rewritten unchanged; with none in
                    // the source, the dest section vanishes along with its header.
                    if (insertDifFile)
                    {
                        if (writetoFile)
                        {
                            while (m < deviceInfoList.Count)
                            {
                                file.WriteLine(deviceInfoList[m]);
                                m++;
                            }
                            insertDifFile = false;
                        }
                        else
                            file.WriteLine(lines[n]);
                    }
                    n++;
                }
            }
        }

        /// <summary>
        /// Collects the first line containing [DeviceInfoList] and each following line up to the
        /// next line starting with [. Testing addContent before the header check keeps the header
        /// from being added twice; when the section is absent the list is empty.
        /// </summary>
        private static List<string> GetDeviceInfoList(string srcFile_)
        {
            List<string> deviceInfo = new List<string>();
            bool addContent = false;
            foreach (string line in System.IO.File.ReadLines(srcFile_))
            {
                if (addContent)
                {
                    if (line.StartsWith("["))
                        break;
                    deviceInfo.Add(line);
                }

                if (line.Contains("[DeviceInfoList]"))
                {
                    deviceInfo.Add(line);
                    addContent = true;
                }
            }
            return deviceInfo;
        }

        /// <summary>
        /// Copy all Files for new Updates
        /// </summary>
        private void CopyFilesRecursively(string srcPath, string destPath)
        {
            //Now Create all of the directories
            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);
            // Each target path is made by replacing srcPath with destPath, so the folder layout is
            // mirrored.
            foreach (string dirPath in Directory.GetDirectories(srcPath, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dirPath.Replace(srcPath, destPath));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(srcPath, "*.*", SearchOption.AllDirectories))
                System.IO.File.Copy(newPath, newPath.Replace(srcPath, destPath), true);
        }

        /// <summary>
        /// Deletes depth first because Directory.Delete without recursion needs an empty folder;
        /// read-only files must be made writable first or File.Delete throws. The XOR clears the
        /// flag only because it was just found to be set.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            foreach (string directory in Directory.GetDirectories(path))
            {
                DeleteDirectory(directory);
            }

            foreach (string file in Directory.GetFiles(path))
            {
                FileAttributes attributes = File.GetAttributes(file);

                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(file, attributes ^ FileAttributes.ReadOnly);
                }

                File.Delete(file);
            }

            Directory.Delete(path);
        }
    }
}
