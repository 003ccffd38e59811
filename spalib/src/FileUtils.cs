/*
 * Finds the scorecard data file and creates folders, showing failures in message boxes instead of
 * throwing them. getDefaultPath tries, in order: the path held in the application settings, a
 * Belrovel.spa already in Globals.DataFolder, then a copy of a local Belrovel.spa or "Copy of
 * Belrovel.spa" into the data folder. When the result is the data-folder file, its path is written
 * back to the settings. An empty string signals failure. File.Copy fails if the data folder is
 * missing, so that folder must exist before the copy step.
 */
using System;
using spalib.gui;
using System.Windows.Forms;
using System.IO;

namespace spalib
{
    class FileUtils
    {

        /// <summary>
        /// Returns true when the folder already exists or was just created. Returns false only
        /// after CreateDirectory throws and the error has been shown.
        /// </summary>
        public static bool createFolderIfNotExisting(string folderName)
        {
            if (!Directory.Exists(folderName))
            {
                try
                {
                    Directory.CreateDirectory(folderName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        "Could not create folder <" + 
                        folderName +
                        ">.  Error: <" + 
                        ex + 
                        ">"
                        ,Globals.ApplicationTitle
                        ,MessageBoxButtons.OK
                        ,MessageBoxIcon.Error
                        );
                    return false;
                }
            }
            return true;
        }

        #region Automatically get correct path to data file

        public static String getDefaultPath()
        {
            // The length check skips File.Exists for an empty setting. A saved path whose file has
            // since gone falls through to the search below.
            if (Properties.Settings.Default.ScorecardFile.Length > 0 && 
                File.Exists(Properties.Settings.Default.ScorecardFile))
            {
                return Properties.Settings.Default.ScorecardFile;
            }
            if (File.Exists(Globals.DataFolder + "\\Belrovel.spa"))
            {
                Properties.Settings.Default.ScorecardFile = 
                    Globals.DataFolder + "\\Belrovel.spa";
                return (Properties.Settings.Default.ScorecardFile);
            }

            // Local files are used only when no Belrovel.spa exists in the data folder yet, so
            // this step seeds that folder.
            if (File.Exists(Win32Helper.GetLocalPath(@"Belrovel.spa")))
            {
                try
                {
                    // The setting is assigned only after the copy succeeds, so a failed copy
                    // leaves the previous setting unchanged.
                    File.Copy(Win32Helper.GetLocalPath(@"Belrovel.spa")
                        , Globals.DataFolder + "\\Belrovel.spa");
                    Properties.Settings.Default.ScorecardFile = 
                        Globals.DataFolder + "\\Belrovel.spa";
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        "Could not copy file <" +
                        Win32Helper.GetLocalPath(@"Belrovel.spa") +
                        " to file <" +
                        Globals.DataFolder + "\\Belrovel.spa" +
                        ">.  Error: <" +
                        ex +
                        ">"
                        ,Globals.ApplicationTitle
                        ,MessageBoxButtons.OK
                        ,MessageBoxIcon.Error
                        );
                    return "";
                }

                return Properties.Settings.Default.ScorecardFile;
            }
            else if (File.Exists(Win32Helper.GetLocalPath(@"Copy of Belrovel.spa")))
            {
                try
                {
                    File.Copy(Win32Helper.GetLocalPath(@"Copy of Belrovel.spa")
                        , Globals.DataFolder + "\\Belrovel.spa");
                    Properties.Settings.Default.ScorecardFile = 
                        Globals.DataFolder + "\\Belrovel.spa";
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        "Could not copy file <" +
                        Win32Helper.GetLocalPath(@"Copy of Belrovel.spa") +
                        " to file <" +
                        Globals.DataFolder + "\\Belrovel.spa" +
                        ">.  Error: <" +
                        ex +
                        ">"
                        ,Globals.ApplicationTitle
                        ,MessageBoxButtons.OK
                        ,MessageBoxIcon.Error
                        );
                    return "";
                }

                return Properties.Settings.Default.ScorecardFile;
            }

            // Reached when no candidate exists, so callers must treat an empty result as "no
            // file".
            return "";
        }

        #endregion

    }
}
