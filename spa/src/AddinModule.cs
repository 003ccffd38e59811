/*
 * Adds a Microsoft Project command bar, also used for the ribbon, with Score, Return and Help
 * buttons, built through Add-in Express. Score checks the license and the active project, creates
 * one scorecard form bound to the host application if none exists, and asks it to score; Return
 * asks that form to switch back to its scorecard view. The scoreForm field is the shared state:
 * the form's close, its return event and the project-before-close event toggle which of the two
 * buttons is enabled. Most entry points catch exceptions and write them to the log instead of
 * letting them reach the host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using AddinExpress.MSO;
using MSProject = Microsoft.Office.Interop.MSProject;

using spalib;
using spalib.gui;
using spalib.gui.license;


namespace spa {
	[ProgId("spa.AddinModule")]
	[Guid("c0540bbf-20cc-4d76-b3be-cc2e9ebc8e59")]
	public class AddinModule : ADXAddinModule {
		private AddinExpress.MSO.ADXCommandBar spaCommandBar1;
		private ImageList imagesToolbar;
		private AddinExpress.MSO.ADXCommandBarButton adxcbScore;
		private AddinExpress.MSO.ADXCommandBarButton adxcbSwitch;
		private AddinExpress.MSO.ADXCommandBarButton adxcbHelp;
		private AddinExpress.MSO.ADXProjectAppEvents adxProjectEvents;
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// The one scorecard form reused across clicks; null means none is open, which is when
		/// Score should be enabled and Return disabled.
		/// </summary>
		spalib.gui.scorecard.ScorecardForm scoreForm = null;

		public AddinModule()  {

			spalib.TraceManager.SetupListeners();

			// Required for designer support - do not add any custom code to this method
			InitializeComponent();


			// Subscribed after InitializeComponent because adxProjectEvents is only created there;
			// doing it earlier would dereference null.
			adxProjectEvents.ProjectBeforeClose +=new ADXHostBeforeAction_EventHandler(adxProjectEvents_ProjectBeforeClose);
		}

		private void adxProjectEvents_ProjectBeforeClose(object sender, AddinExpress.MSO.ADXHostBeforeActionEventArgs e) {

			// Buttons are reset only when the event carries no host object; scoreForm itself is
			// left untouched here.
			if (e.HostObject == null) {
				adxcbScore.Enabled = true;
				adxcbSwitch.Enabled = false;
				Globals.Log.WriteLogLine(LogType.Warning, "In ProjectBeforeClose enabling the score button.");
			}
		}

		/// <summary>
		/// Each button's Image is an index into imagesToolbar, whose keys map 0 to score.bmp, 1 to
		/// switch.bmp and 2 to help.bmp.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
			this.spaCommandBar1 = new AddinExpress.MSO.ADXCommandBar(this.components);
			this.adxcbScore = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.imagesToolbar = new System.Windows.Forms.ImageList(this.components);
			this.adxcbSwitch = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.adxcbHelp = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.adxProjectEvents = new AddinExpress.MSO.ADXProjectAppEvents(this.components);
			// 
			// spaCommandBar1
			// 
			this.spaCommandBar1.CommandBarName = "Belrovel Project Analyzer";
			this.spaCommandBar1.CommandBarTag = "619a66b3-6b81-43ba-98c7-9aea79c11a38";
			this.spaCommandBar1.Controls.Add(this.adxcbScore);
			this.spaCommandBar1.Controls.Add(this.adxcbSwitch);
			this.spaCommandBar1.Controls.Add(this.adxcbHelp);
			this.spaCommandBar1.Position = AddinExpress.MSO.ADXMsoBarPosition.adxMsoBarTop;
			this.spaCommandBar1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaProject;
			this.spaCommandBar1.UpdateCounter = 7;
			this.spaCommandBar1.UseForRibbon = true;
			// 
			// adxcbScore
			// 
			this.adxcbScore.Caption = "Score";
			this.adxcbScore.ControlTag = "67846e36-fde2-4aab-bf91-5e6a29d7ffca";
			this.adxcbScore.Image = 0;
			this.adxcbScore.ImageList = this.imagesToolbar;
			this.adxcbScore.ImageTransparentColor = System.Drawing.Color.Black;
			this.adxcbScore.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
			this.adxcbScore.TooltipText = "Score the current project file";
			this.adxcbScore.UpdateCounter = 9;
			this.adxcbScore.Click += new ADXClick_EventHandler(this.adxcbScore_Click);
			// 
			// imagesToolbar
			// 
			this.imagesToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesToolbar.ImageStream")));
			this.imagesToolbar.TransparentColor = System.Drawing.Color.Transparent;
			this.imagesToolbar.Images.SetKeyName(0, "score.bmp");
			this.imagesToolbar.Images.SetKeyName(1, "switch.bmp");
			this.imagesToolbar.Images.SetKeyName(2, "help.bmp");
			// 
			// adxcbSwitch
			//
			this.adxcbSwitch.Caption = "Return";
			this.adxcbSwitch.ControlTag = "82f4a412-d8ed-409e-abaa-a0ca3f2db1d6";
			this.adxcbSwitch.Image = 1;
			this.adxcbSwitch.ImageList = this.imagesToolbar;
			this.adxcbSwitch.ImageTransparentColor = System.Drawing.Color.Black;
			this.adxcbSwitch.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
			this.adxcbSwitch.TooltipText = "Return to the project score";
			this.adxcbSwitch.UpdateCounter = 9;
			this.adxcbSwitch.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxcbSwitch_Click);
			// 
			// adxcbHelp
			// 
			this.adxcbHelp.Caption = "Help";
			this.adxcbHelp.ControlTag = "98e250ea-09f9-4482-8d17-796fde89108a";
			this.adxcbHelp.Image = 2;
			this.adxcbHelp.ImageList = this.imagesToolbar;
			this.adxcbHelp.ImageTransparentColor = System.Drawing.Color.Black;
			this.adxcbHelp.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
			this.adxcbHelp.TooltipText = "How to use Belrovel Project Analyzer";
			this.adxcbHelp.UpdateCounter = 9;
			this.adxcbHelp.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxcbHelp_Click);
			// 
			// AddinModule
			// 
			this.AddinName = "Belrovel Project Analyzer";
			this.Description = "Analyze and score a project schedule";
			this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaProject;
		}

		/// <summary>
		/// Returns the designer container, creating an empty one first if InitializeComponent has
		/// not yet filled the field.
		/// </summary>
		public override IContainer GetContainer() {

			try {
				if (components == null) {
					components = new System.ComponentModel.Container();

				}
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in GetContainer");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}

			return components;
		}

		/// <summary>
		/// Called during COM registration of the assembly; a failure is logged rather than thrown,
		/// so registration itself does not fail on it.
		/// </summary>
		[ComRegisterFunction()]
		public static void AddinRegister(Type t) {
			try {

				// Register only this AddIn
				ADXAddinModule.ADXRegister(t);
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in AddinRegister");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}

		[ComUnregisterFunction()]
		public static void AddinUnregister(Type t) {
			try {
				// Unregister only this AddIn
				ADXAddinModule.ADXUnregister(t);
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in AddinUnregister");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}

		/// <summary>
		/// Wraps the base uninstall with logging; any exception from it is swallowed after being
		/// logged.
		/// </summary>
		public override void UninstallControls() {
			try {
				Globals.Log.WriteLogLine(LogType.Warning, "Calling UninstallControls");
				base.UninstallControls();
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in UninstallControls");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}

		public MSProject._MSProject MSProjectApp {
			get {
				MSProject._MSProject msProject = null;
				try{
					// The as-cast yields null when the host is not a Project application, rather
					// than throwing.
					msProject = this.HostApplication as MSProject._MSProject;
				}
				catch (Exception ex) {
					Globals.Log.WriteLogLine(LogType.Warning, "Exception in get MSProjectApp");
					Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
					Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
				}

				return msProject;
			}
		}


		/// <summary>
		/// Clearing scoreForm lets the next Score click build a fresh form.
		/// </summary>
		private void scorecardFormClosed(object sender, FormClosedEventArgs e) {
			try {
				scoreForm = null;
				adxcbSwitch.Enabled = false;
				adxcbScore.Enabled = true;
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in scorecardFormClosed");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}


		// Check if Microsoft Project open
		private bool IsProjectOpen() {
			try {
				// Only a null ActiveProject yields false; if the check throws, the exception is
				// logged and the method still returns true.
				if (MSProjectApp.ActiveProject == null) {
					MessageBox.Show("Please open the project you wish to score", spaCommandBar1.CommandBarName);
					return false;
				}
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in IsProjectOpen");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}

			return true;
		}


 
		private void adxcbScore_Click(object sender) {
			try {
				// The license is checked before the project, so an unlicensed run shows only the
				// license message.
				if (!KeyManager.AllowRun()) {
					MessageBox.Show("Belrovel Project Analyzer will not run without a valid license key");
					return;
				}

				if (false == IsProjectOpen() ) {
					return;
				}

				// The form and its event handlers are set up once per form instance, so repeated
				// clicks rescore the same form without subscribing twice.
				if (scoreForm == null) {
					scoreForm = new spalib.gui.scorecard.ScorecardForm(this.MSProjectApp);
					scoreForm.FormClosed += new FormClosedEventHandler(scorecardFormClosed);
					scoreForm.ReturnHandler += new spalib.gui.scorecard.ScorecardForm.ReturnHandlerDelegate(scoreForm_ReturnHandler);

					adxcbSwitch.Enabled = true;
					adxcbScore.Enabled = false;
				}

				scoreForm.score();

			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in adxcbScore_Click");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}

		/// <summary>
		/// Raised by the form; puts the buttons into the same state as right after the form is
		/// created.
		/// </summary>
		private void scoreForm_ReturnHandler(EventArgs e) {
			adxcbScore.Enabled = false;
			adxcbSwitch.Enabled = true;

		}

		/// <summary>
		/// Switch the display to show the Score
		/// </summary>
		/// <param name="sender"></param>
		private void adxcbSwitch_Click(object sender) {

			try{ 
				// With no form there is nothing to return to, so Score is re-enabled and Return is
				// left as it is.
				if (scoreForm == null) {
					adxcbScore.Enabled = true;
					Globals.Log.WriteLogLine(LogType.Warning, "In adxcbSwitch_Click, enabling score button");
					return;
				}

				if (false == IsProjectOpen()) {
					return;
				}

				scoreForm.switchToScoreCard();
			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "Exception in adxcbSwitch_Click");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}

		}



		private void adxcbHelp_Click(object sender) {
			try {
				// The help page is located relative to the local path given by Win32Helper and
				// shown with no parent control.
				string fileName = Win32Helper.GetLocalPath("help\\default.htm");
				System.Windows.Forms.Help.ShowHelp(null, fileName);

			}
			catch (Exception ex) {
				Globals.Log.WriteLogLine(LogType.Warning, "adxcbHelp_Click");
				Globals.Log.WriteLogLine(LogType.Warning, ex.Message);
				Globals.Log.WriteLogLine(LogType.Warning, ex.StackTrace);
			}
		}



	}
}
