/*
 * Checks PCUtil's installation probes against registry keys that each test creates and deletes
 * again. WithEntry writes one value, runs the check and removes the key even when an assertion
 * fails. Nested calls stack entries, so a check sees all of the enclosing ones at once.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using pculib;
using Xunit;

namespace Tests
{
    /// <summary>The installation checks on registry entries that each test writes and removes
    /// again (Mono keeps a registry of its own).</summary>
    public class PculibTests
    {
        private const string Uninstall = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        private const string Addins = "Software\\Microsoft\\Office\\MS Project\\Addins";
        private readonly PCUtil util = new PCUtil();

        /// <summary>
        /// Disposing the created key before the check runs releases it. DeleteSubKeyTree sits in
        /// finally, so the key and everything below it is removed even when the check throws.
        /// </summary>
        private static void WithEntry(RegistryKey root, string key, string name, object value, Action check)
        {
            using (RegistryKey created = root.CreateSubKey(key))
                created.SetValue(name, value);
            try { check(); }
            finally { root.DeleteSubKeyTree(key); }
        }

        [Fact]
        public void ProjectVersionsAreFoundByTheirUninstallNames()
        {
            // Joins the three probe results so that one string comparison covers all of them.
            Func<string> versions = () => string.Join(",", util.checkForProj2003(), util.checkForProj2007(), util.checkForAtLeastProj2003());

            WithEntry(Registry.LocalMachine, Uninstall + "\\TestOther", "Publisher", "nobody", () =>
            {
                // An Uninstall key without a DisplayName matches no probe, so every result reads
                // 1. Each inner entry reuses the TestProject key, which is deleted after its
                // check, so only one DisplayName exists at a time.
                Assert.Equal("1,1,1", versions());
                WithEntry(Registry.LocalMachine, Uninstall + "\\TestProject", "DisplayName", "Microsoft Office Project Professional 2003",
                    () => Assert.Equal("0,1,0", versions()));
                WithEntry(Registry.LocalMachine, Uninstall + "\\TestProject", "DisplayName", "Microsoft Office Project Standard 2007",
                    () => Assert.Equal("1,0,0", versions()));
                WithEntry(Registry.LocalMachine, Uninstall + "\\TestProject", "DisplayName", "Microsoft Office Project Standard 2010",
                    () => Assert.Equal("1,1,1", versions()));
            });
        }

        [Fact]
        public void TheInteropAssemblysVersionIsReadFromTheInstallerEntries()
        {
            const string global = "Installer\\Assemblies\\Global";
            Func<string, int> pia = version =>
            {
                // The value name carries the assembly identity; only the version varies between
                // calls. The value data is left empty.
                string name = "Microsoft.Office.Interop.MSProject,version=\"" + version + "\",culture=\"neutral\",publicKeyToken=\"71E9BCE111E9429C\"";
                int found = 0;
                // The result is captured inside the check, because the entry is deleted once
                // WithEntry returns.
                WithEntry(Registry.ClassesRoot, global, name, "", () => found = util.checkForPIAinGAC());
                return found;
            };

            Assert.Equal(PCUtil.PIA_PROJECT_VERSION_11, pia("11.0.0.0"));
            Assert.Equal(PCUtil.PIA_PROJECT_VERSION_12, pia("12.0.0.0"));
            Assert.Equal(PCUtil.PIA_PROJECT_OTHER_VERSION, pia("14.0.0.0"));
            // The other version found by the previous call is kept on the instance.
            Assert.Equal("14.0.0.0", util.Project_other_version);
            // An entry carrying a policy part still counts as version 11.
            WithEntry(Registry.ClassesRoot, global, "Microsoft.Office.Interop.MSProject,policy.11.0.,version=\"11.0.0.0\",publicKeyToken=\"71E9BCE111E9429C\"", "",
                () => Assert.Equal(PCUtil.PIA_PROJECT_VERSION_11, util.checkForPIAinGAC()));
            // An entry for a different interop assembly yields RET_ERROR.
            WithEntry(Registry.ClassesRoot, global, "Microsoft.Office.Interop.Word,version=\"12.0.0.0\"", "",
                () => Assert.Equal(PCUtil.RET_ERROR, util.checkForPIAinGAC()));
        }

        [Fact]
        public void AddinRegistrationsAreReportedAndThePatchAddsCommandLineSafe()
        {
            const string clsid = "{2C3A0438-B93F-4819-B0DC-F22EB2748366}";
            try
            {
                // Registration spread over three keys: the add-in under Project's Addins with a
                // FriendlyName, the ProgID pointing to a CLSID, and that CLSID's InprocServer32
                // naming a DLL path that does not exist.
                using (RegistryKey addin = Registry.CurrentUser.CreateSubKey(Addins + "\\SPALoader.Connect"))
                    addin.SetValue("FriendlyName", "Belrovel Project Analyzer");
                using (RegistryKey progId = Registry.ClassesRoot.CreateSubKey("SPALoader.Connect\\CLSID"))
                    progId.SetValue("", clsid);
                using (RegistryKey server = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid + "\\InprocServer32"))
                    server.SetValue("", "/nowhere/SPALoader.dll");

                Assert.Equal("\r\nFound Addin: Belrovel Project Analyzer\r\n" +
                    "The Addin is not properly registered because it is missing the CommandLineSafe entry!\r\n" +
                    "Location: /nowhere/SPALoader.dll\r\n" +
                    "The Addin was not found on the disk and should be uninstalled!\r\n", util.checkAddins());

                // The patch writes CommandLineSafe = 0, which the assertions below read back.
                util.applySPACommandLineSafePatch();
                Assert.DoesNotContain("CommandLineSafe", util.checkAddins());
                using (RegistryKey addin = Registry.CurrentUser.OpenSubKey(Addins + "\\SPALoader.Connect"))
                    Assert.Equal(0, addin.GetValue("CommandLineSafe"));

                // An out-of-process add-in has no DLL to report.
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + clsid + "\\InprocServer32");
                // CreateSubKey returns an open key, so it is closed at once.
                Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid + "\\LocalServer32").Close();
                Assert.Equal("\r\nFound Addin: Belrovel Project Analyzer\r\n", util.checkAddins());
            }
            finally
            {
                // Cleanup runs even after a failed assertion, so later runs start without these
                // keys.
                Registry.CurrentUser.DeleteSubKeyTree(Addins + "\\SPALoader.Connect");
                Registry.ClassesRoot.DeleteSubKeyTree("SPALoader.Connect");
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + clsid);
            }
        }

        [Fact]
        public void LaunchingProjectGivesItsApplication()
        {
            Assert.IsAssignableFrom<Microsoft.Office.Interop.MSProject.Application>(util.launchProjectViaNew());
        }
    }
}
