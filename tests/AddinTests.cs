/*
 * Drives two add-ins, SPALoader.Connect and the Add-in Express module spa.AddinModule, through the
 * host's connection lifecycle against a Project application object, then inspects the command bars
 * they leave behind. Buttons are pressed through the Office CommandBar API. Any form a press opens
 * is answered by Dialogs.Answer, which runs on a timer while the press is still executing.
 * RefuseLicense scripts the license refusal that several tests share. Private members of both
 * add-ins are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.MSProject;
using spalib.gui.license;
using spalib.gui.scorecard;
using Xunit;

namespace Tests
{
    /// <summary>Both add-ins loaded into the stand-in host as Project loads them.</summary>
    public class AddinTests
    {
        /// <summary>
        /// Empty array passed by ref as the custom argument of every lifecycle call. The same
        /// instance is shared by all of them.
        /// </summary>
        private Array custom = new object[0];

        private static List<string> Buttons(CommandBar bar)
        {
            // Office control collections are 1-based, so Range(1, Count) visits every control. A
            // disabled control gets a suffix, so one list checks both caption and state, for
            // example "Return (disabled)".
            return Enumerable.Range(1, bar.Controls.Count).Select(i => bar.Controls[i])
                .Select(c => c.Caption + (c.Enabled ? "" : " (disabled)")).ToList();
        }

        private static CommandBarButton Button(_MSProject app, string bar, string caption)
        {
            CommandBar commandBar = app.CommandBars[bar];
            // Single throws when no button, or more than one, has the caption, so a missing or
            // duplicated button fails the test here.
            return Enumerable.Range(1, commandBar.Controls.Count).Select(i => (CommandBarButton)commandBar.Controls[i]).Single(b => b.Caption == caption);
        }

        /// <summary>Answers the license dialog with a key that cannot be valid, then cancels it,
        /// and returns what the user was told.</summary>
        private static List<string> RefuseLicense(Action click)
        {
            List<string> told = new List<string>();
            // The answer is offered every visible form on each tick. Returning false leaves a form
            // for a later tick.
            Dialogs.Answer(f =>
            {
                EnterLicenseKeyForm key = f as EnterLicenseKeyForm;
                if (key == null)
                {
                    // Only message boxes besides the license form are read and dismissed; any
                    // other form is left open.
                    if (f.GetType().Name != "MessageBoxForm")
                        return false;
                    told.Add(Dialogs.Message(f));
                    return Dialogs.Click(f, "OK");
                }
                told.Add(key.Prompt);
                TextBox box = Dialogs.All(key).OfType<TextBox>().Single();
                // An empty box means this is the first sight of the form: a key is typed and sent
                // with OK. When the form comes back after that key is refused, its box already
                // holds text, so it is cancelled instead.
                if (box.Text == "")
                {
                    box.Text = "ACME-1234";
                    return Dialogs.Click(key, "OK");
                }
                return Dialogs.Click(key, "Cancel");
            }, click);
            // Entries are in display order: the first prompt, the refusal prompt, then the final
            // message box.
            return told;
        }

        [Fact]
        public void SPALoaderAddsItsBarOnStartupAndRemovesItOnShutdown()
        {
            _MSProject app = Schedules.Sample();
            SPALoader.Connect connect = new SPALoader.Connect();

            // Started with Project, the add-in builds nothing until OnStartupComplete, which is
            // why the bar count is still zero before that call.
            connect.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Assert.Equal(0, app.CommandBars.Count);
            connect.OnStartupComplete(ref custom);

            CommandBar bar = app.CommandBars["Belrovel Project Analyzer Bar"];
            Assert.True(bar.Visible);
            // Return starts disabled, since there is no scorecard yet to return from.
            Assert.Equal(new[] { "Score", "Return (disabled)", "Help", "Longest Path" }, Buttons(bar));

            connect.OnBeginShutdown(ref custom);
            connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            Assert.Equal(0, app.CommandBars.Count);
            // Indexing a bar that no longer exists throws COMException, which proves the bar was
            // deleted and not merely hidden.
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => app.CommandBars["Belrovel Project Analyzer Bar"]);

            // Loaded after Project started, the add-in sets up its bar on connection.
            new SPALoader.Connect().OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            // Four controls show the full bar was built during OnConnection alone.
            Assert.Equal(4, app.CommandBars["Belrovel Project Analyzer Bar"].Controls.Count);
        }

        [Fact]
        public void ScoreAndLongestPathStopWithoutALicenseKey()
        {
            _MSProject app = Schedules.Sample();
            SPALoader.Connect connect = new SPALoader.Connect();
            connect.OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            // Baseline count, so the check after the loop proves that cancelling left no form
            // open.
            int forms = System.Windows.Forms.Application.OpenForms.Count;

            // The first prompt repeats why the last key was refused, if one was.
            foreach (string caption in new[] { "Score", "Longest Path" })
            {
                // RefuseLicense returns three entries. Skip(1) drops the opening prompt, which
                // differs between the two rounds.
                Assert.Equal(new[] { "The entered key is not valid", "Belrovel Project Analyzer will not run without a valid license key" },
                    RefuseLicense(() => Button(app, "Belrovel Project Analyzer Bar", caption).Execute()).Skip(1));
            }
            Assert.Equal(forms, System.Windows.Forms.Application.OpenForms.Count);
            // Refused runs open no scorecard, so Return stays disabled.
            Assert.False(Button(app, "Belrovel Project Analyzer Bar", "Return").Enabled);
        }

        [Fact]
        public void WithNoProjectOpenTheAddinAsksForOne()
        {
            SPALoader.Connect connect = new SPALoader.Connect();
            // A fresh application has no active project.
            connect.OnConnection(new ApplicationClass(), ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            // Starts true, so a final false proves the call ran and returned false.
            object open = true;

            string told = null;
            Dialogs.Answer(f => { told = Dialogs.Message(f); return Dialogs.Click(f, "OK"); },
                () => open = typeof(SPALoader.Connect).GetMethod("IsProjectOpen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(connect, null));

            Assert.Equal(false, open);
            Assert.Equal("Please open the project you wish to score", told);
        }

        [Fact]
        public void TheAddinExpressModuleKeepsItsButtonsInStep()
        {
            _MSProject app = new ApplicationClass();
            spa.AddinModule module = new spa.AddinModule();
            module.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            module.OnStartupComplete(ref custom);
            // Reads a private button field by name. Setting Enabled on that field shows up in the
            // host's bar, as the assertions below rely on.
            Func<string, ADXCommandBarButton> adx = name => (ADXCommandBarButton)typeof(spa.AddinModule).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
            Assert.Equal(new[] { "Score", "Return", "Help" }, Buttons(app.CommandBars["Belrovel Project Analyzer"]));

            Assert.Equal("Belrovel Project Analyzer will not run without a valid license key",
                RefuseLicense(() => Button(app, "Belrovel Project Analyzer", "Score").Execute()).Last());
            Assert.True(Button(app, "Belrovel Project Analyzer", "Score").Enabled);

            // Return with no scorecard open turns Score back on.
            adx("adxcbScore").Enabled = false;
            Button(app, "Belrovel Project Analyzer", "Return").Execute();
            Assert.True(Button(app, "Belrovel Project Analyzer", "Score").Enabled);

            // Closing with no project (a null HostObject) resets the buttons; closing a project
            // leaves them.
            adx("adxcbScore").Enabled = false;
            // Closing with no project open triggers the reset.
            app.FileClose();
            Assert.Equal(new[] { "Score", "Return (disabled)", "Help" }, Buttons(app.CommandBars["Belrovel Project Analyzer"]));
            app.FileOpen(System.IO.Path.Combine(Schedules.Root, "samples", "sample.xml"));
            adx("adxcbScore").Enabled = false;
            app.FileClose();
            // After a real project is closed, Score keeps the disabled state set just before.
            Assert.False(Button(app, "Belrovel Project Analyzer", "Score").Enabled);

            module.OnBeginShutdown(ref custom);
            // OnBeginShutdown alone removes the module's bar.
            Assert.Equal(0, app.CommandBars.Count);
        }

        [Fact]
        public void HelpOpensTheHelpPage()
        {
            _MSProject app = Schedules.Sample();
            new SPALoader.Connect().OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            spa.AddinModule module = new spa.AddinModule();
            module.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            module.OnStartupComplete(ref custom);

            string page = spalib.Win32Helper.GetLocalPath("help/default.htm");
            // The help viewer logs each request in order. Two equal entries mean each add-in's
            // Help button opened the same page once.
            Assert.Equal(new[] { page, page }, Dialogs.HelpPages(() =>
            {
                Button(app, "Belrovel Project Analyzer Bar", "Help").Execute();
                Button(app, "Belrovel Project Analyzer", "Help").Execute();
            }));
            Assert.True(System.IO.File.Exists(page));
        }
    }
}
