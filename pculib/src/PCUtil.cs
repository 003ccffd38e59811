using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace pculib
{
    public class PCUtil
    {
        public const int RET_ERROR = -1;
        public const int RET_MATCH = 0;
        public const int RET_MISMATCH = 1;

        public const int PIA_PROJECT_NOT_FOUND = -1;
        public const int PIA_PROJECT_VERSION_11 = 11;
        public const int PIA_PROJECT_VERSION_12 = 12;
        public const int PIA_PROJECT_OTHER_VERSION = 1;

        private string version = "1.0";
        
        private string latestExceptionType = "";
        public string LatestExceptionType { get { return latestExceptionType; } set { latestExceptionType = value; } }
        private string latestException = "";
        public string LatestException { get { return latestException; } set { latestException = value; } }
        public string Version { get { return version; } }

        private string project_other_version = "";

        private Microsoft.Office.Interop.MSProject.Application app;

        public Microsoft.Office.Interop.MSProject.Application launchProjectViaNew()
        {
            //this is not proper way to do this,
            //because there is no zombie-proof for this scenario
            app = new Microsoft.Office.Interop.MSProject.ApplicationClass();

            return app;
        }

        public Microsoft.Office.Interop.MSProject.Application launchProjectViaProcess()
        {
            //this seems to create a zombie-proof Project instance
            Process wproc = Process.Start("winproj.exe"); //just put "winproj" if path is already set
            // Waits up to 10000 ms for the message loop; the app may still register its automation
            // object later, which the retry loop covers.
            wproc.WaitForInputIdle(10000);
            wproc.Dispose();
            int ctr = 0;
            // Up to 5 attempts with a 2000 ms sleep after each failure, about 10 s in total; if
            // all fail, app keeps whatever it held before, possibly null.
            while (ctr < 5)
            {
                try
                {
                    // Attaches to the running instance registered under this ProgID rather than
                    // creating one, so an already open copy can be picked up instead of the new
                    // process.
                    app = (Microsoft.Office.Interop.MSProject.Application)Marshal.GetActiveObject("MSProject.Application");
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(2000);
                    ctr = ctr + 1;
                    continue;
                }
                break;
            }

            return app;
        }

        public Microsoft.Office.Interop.MSProject.Application LaunchProject()
        {
            return launchProjectViaProcess();
        }

        public void applySPACommandLineSafePatch()
        {
            //This code can be used to temporarily work around the 
            //SPALoader bug (causes pops up dialog when launching Project) 
            //that affects Project Prof 2007 builds earlier than the 
            //Sept 2007 builds.  This hack can and should be backported 
            //to Pro 2003 clients since SPALoader is supported from that version.
            string regKey = "Software\\Microsoft\\Office\\MS Project\\Addins\\SPALoader.Connect";
            // CreateSubKey creates the add-in key when absent, so the value is written even if the
            // add-in is not registered for this user.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(regKey);
            if (key != null)
            {
                // Stored as an integer 0; checkAddins only tests that this value exists, not its
                // content.
                key.SetValue("CommandLineSafe", 0);
                key.Close();
            }
        }


        /// <summary>
        /// A registry error (-1) from either check is treated like not found, so the result is only
        /// RET_MATCH or RET_MISMATCH.
        /// </summary>
        public int checkForAtLeastProj2003()
        {
            //returns 0 if found, 1 if not

            bool isFound = (checkForProj2003() == RET_MATCH);
            if (isFound == true) return RET_MATCH;
            isFound = (checkForProj2007() == RET_MATCH);
            if (isFound == true) return RET_MATCH;

            return RET_MISMATCH;
        }

        public int checkForProj2003()
        {
            //returns 0 if found, 1 if not, -1 if error
            // current reasons for error:
            // cannot access registry
            try
            {
                // Only this view of the Uninstall key is searched; a missing key gives null and
                // the resulting exception maps to RET_ERROR.
                RegistryKey subkey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
                string[] keys = subkey.GetSubKeyNames();
                foreach (string key in keys)
                {
                    RegistryKey entry = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + key);
                    // Entries without DisplayName are skipped; a subkey that cannot be opened
                    // makes entry null and ends the whole scan with RET_ERROR.
                    object o = entry.GetValue("DisplayName");
                    if (o == null)
                    {
                        continue;
                    }
                    string s = o.ToString();
                    // Exact, case-sensitive match on the two edition names; any other spelling
                    // counts as a mismatch.
                    if ((s == "Microsoft Office Project Standard 2003") || (s == "Microsoft Office Project Professional 2003"))
                    {
                        return RET_MATCH;
                    }
                }
            }
            catch (Exception)
            {
                return RET_ERROR;
            }
            return RET_MISMATCH;
        }

        public int checkForProj2007()
        {
            //returns 0 if found, 1 if not, -1 if error
            // current reasons for error:
            // cannot access registry
            try
            {
                // Same scan as checkForProj2003 with the 2007 names; errors likewise end in
                // RET_ERROR.
                RegistryKey subkey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
                string[] keys = subkey.GetSubKeyNames();
                foreach (string key in keys)
                {
                    RegistryKey entry = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + key);
                    object o = entry.GetValue("DisplayName");
                    if (o == null)
                    {
                        continue;
                    }
                    string s = o.ToString();
                    if ((s == "Microsoft Office Project Standard 2007") || (s == "Microsoft Office Project Professional 2007"))
                    {
                        return RET_MATCH;
                    }
                }
            }
            catch
            {
                return RET_ERROR;
            }
            return RET_MISMATCH;
        }

        public int checkForPIAinGAC()
        {
            //get ClassesRoot's Installer\Assemblies\Global
            string key = "";
            RegistryKey subkey = Registry.ClassesRoot.OpenSubKey("Installer\\Assemblies\\Global");
            string[] valuenames = subkey.GetValueNames();
            foreach (string valuename in valuenames)
            {
                // Only the first value name with this prefix is used, so when several interop
                // versions are registered the result depends on the registry's enumeration order.
                if (valuename.StartsWith("Microsoft.Office.Interop.MSProject"))
                {
                    key = valuename;
                    break;
                }
            }
            // No interop entry yields RET_ERROR (-1), which has the same value as
            // PIA_PROJECT_NOT_FOUND; a missing Global key makes OpenSubKey return null and the
            // next call throws instead.
            if (key == "")
            {
                return RET_ERROR;
            }

            //parse the key, it should look like this
            //"Microsoft.Office.Interop.MSProject,policy.11.0.,version=\"11.0.0.0\",publicKeyToken=\"71E9BCE111E9429C\",culture=\"neutral\"="
            // see http://www.codeproject.com/dotnet/determine_fw_version.asp
            // this looks like info obtained from .net's Fusion (find library) API
            string[] parts = key.Split(',');
            string part1 = parts[0]; //Microsoft.Office.Interop.MSProject
            string part2 = parts[1]; //policy.11.0.;version
            if (part1 != "Microsoft.Office.Interop.MSProject")
            {
                return RET_ERROR;
            }
            //the 2nd subpart serves as both a part number and a version
            string[] quoted = key.Split('"');
            // Index 1 is the text between the first pair of double quotes in the key, the quoted
            // version in the sample above; a key with no quote makes this index throw, and so
            // does a key without a comma at index 1.
            if (quoted[1].StartsWith("11."))
            {
                return PIA_PROJECT_VERSION_11; //Microsoft.Office.Interop.MSProject version 11 in .NET GAC
            }
            else if (quoted[1].StartsWith("12."))
            {
                return PIA_PROJECT_VERSION_12; //Microsoft.Office.Interop.MSProject version 12 in .NET GAC
            }
            // Kept only for the "other version" result; earlier 11 or 12 results leave the
            // previous value in place.
            project_other_version = quoted[1];
            return PIA_PROJECT_OTHER_VERSION; //Microsoft.Office.Interop.MSProject version is neither 11 nor 12
        }

        public string Project_other_version
        {
            get { return project_other_version; }
        }

        /// <summary>
        /// Returns a text report, one block per add-in subkey, each starting with a blank line; an
        /// empty string means no add-ins. A missing Addins key or FriendlyName throws, since
        /// nothing here catches.
        /// </summary>
        public string checkAddins()
        {
            string retstr = "";

            RegistryKey subkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\MS Project\\Addins");
            string[] keys = subkey.GetSubKeyNames();
            foreach (string key in keys)
            {
                retstr = retstr + "\r\n";

                string subpath = "Software\\Microsoft\\Office\\MS Project\\Addins\\" + key;
                RegistryKey addinKey = Registry.CurrentUser.OpenSubKey(subpath);
                string addinname = addinKey.GetValue("FriendlyName").ToString();
                retstr = retstr + "Found Addin: " + addinname + "\r\n";

                object addInSafe = addinKey.GetValue("CommandLineSafe");
                if (addInSafe == null)
                {
                    retstr = retstr + "The Addin is not properly registered because it is missing the CommandLineSafe entry!\r\n";
                }

                // The add-in subkey name is used as a ProgID; without a CLSID mapping no location
                // is reported and no disk check is made.
                RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey(key + "\\CLSID");

                if (clsidKey != null)
                {
                    //lookup key
                    string clsid = clsidKey.GetValue("").ToString();

                    //get other side of lookup
                    // An out-of-process server has no InprocServer32 key, and no DLL to look for.
                    RegistryKey serverKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid + "\\InprocServer32");
                    if (serverKey != null)
                    {
                        string location = serverKey.GetValue("").ToString();

                        retstr = retstr + "Location: " + location + "\r\n";

                        // A relative path or one holding environment variables is checked as written,
                        // so it can be reported as missing.
                        if (!System.IO.File.Exists(location))
                        {
                            retstr = retstr + "The Addin was not found on the disk and should be uninstalled!\r\n";
                        }
                    }
                }
            }

            return retstr;
        }
    }
}
