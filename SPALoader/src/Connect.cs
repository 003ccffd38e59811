using System;
using Extensibility;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using spalib;
using spalib.gui;
using spalib.gui.scorecard;
using spalib.gui.license;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace SPALoader
{

	/// <summary>
	///	  The object for implementing an Add-in.
	/// </summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("2C3A0438-B93F-4819-B0DC-F22EB2748366"), ProgId("SPALoader.Connect")]
	public partial class Connect : IDTExtensibility2
	{
		private Microsoft.Office.Core.CommandBarButton scoreButton;
		private Microsoft.Office.Core.CommandBarButton helpButton;
		private Microsoft.Office.Core.CommandBarButton returnButton;
		private Microsoft.Office.Core.CommandBarButton longpathButton;
		private MSProject._MSProject msp;
		private spalib.gui.scorecard.ScorecardForm scoreForm = null;
		private object applicationObject = null;
		private object addInInstance = null;
		private object omissing = Missing.Value;
		private object boolTrue = true;
		private object boolFalse = false;
		private ImageList imageList = new ImageList();
        

		/// <summary>
		///		Implements the constructor for the Add-in object.
		///		Place your initialization code within this method.
		/// </summary>
		public Connect()
		{
			Globals.Log.WriteLogLine (LogType.Info, "Connect()");
			// CreateProjectButtons reads these images by index, not by key, so the order of the
			// Add calls fixes which picture each button gets. Indexes 0 to 3 are the faces for
			// score, return, help and longest path. Indexes 4 to 7 are their masks.
			imageList.Images.Add("score",SPALoader.Properties.Resources.score);
			imageList.Images.Add("return",SPALoader.Properties.Resources._switch);
			imageList.Images.Add("help",SPALoader.Properties.Resources.help);
			imageList.Images.Add("longpath",SPALoader.Properties.Resources.longpath);

			imageList.Images.Add("mask", SPALoader.Properties.Resources.mask);
			imageList.Images.Add("returnmask",SPALoader.Properties.Resources.switchmask);
			imageList.Images.Add("helpmask",SPALoader.Properties.Resources.helpmask);
			imageList.Images.Add("mask", SPALoader.Properties.Resources.mask);
			// Black pixels are treated as transparent when the list hands out these images.
			imageList.TransparentColor = Color.Black;
		}

		/// <summary>
		///		Implements the OnConnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param term='application'>
		///		Root object of the host application.
		/// </param>
		/// <param term='connectMode'>
		///		Describes how the Add-in is being loaded.
		/// </param>
		/// <param term='addInInst'>
		///		Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			try
			{
				Globals.Log.WriteLogLine (LogType.Info, "OnConnection()");
				Globals.Log.WriteLogLine (LogType.Info, "Assigning application object");
				applicationObject = application;
				Globals.Log.WriteLogLine (LogType.Info, "Casting to type MSProject");
				// Every later call on the schedule goes through this cast reference via
				// MSProjectApp. If the host is not Project, the cast throws, the catch below logs
				// it, and msp stays null.
				msp = (MSProject._MSProject)application;
				Globals.Log.WriteLogLine (LogType.Info, "Setting add in instance");
				addInInstance = addInInst;
				Globals.Log.WriteLogLine (LogType.Info, "Evaluating connect mode");
				// When the add-in is loaded after the host has already started, the host does not
				// raise OnStartupComplete. It is called here so the startup work still runs.
				if (connectMode != ext_ConnectMode.ext_cm_Startup)
				{
					Globals.Log.WriteLogLine (LogType.Info, "Calling OnStartupComplete");
					OnStartupComplete(ref custom);
				}

			}
			catch (Exception e)
			{

				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		///		Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='disconnectMode'>
		///		Describes how the Add-in is being unloaded.
		/// </param>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			Globals.Log.WriteLogLine (LogType.Info, "OnDisconnection()");
			// Calling OnBeginShutdown here means the toolbar is removed even when the add-in is
			// unloaded without the host first raising that event.
			OnBeginShutdown(ref custom);
			applicationObject = null;
		}

		/// <summary>
		///		Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///		Receives notification when the collection of Add-ins has changed.
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}


		private void ThreadStartProjectAccess(object o)
		{
			MSProject._MSProject msp = (MSProject._MSProject)o;
			MSProject._Project proj = msp.ActiveProject;
		}
		private void CreateProjectButtons()
		{


			((Microsoft.Office.Core._CommandBarButton)scoreButton).Picture = ImageToPictureConverter.Convert(imageList.Images[0]);
			((Microsoft.Office.Core._CommandBarButton)returnButton).Picture = ImageToPictureConverter.Convert(imageList.Images[1]);
			((Microsoft.Office.Core._CommandBarButton)helpButton).Picture = ImageToPictureConverter.Convert(imageList.Images[2]);
			((Microsoft.Office.Core._CommandBarButton)longpathButton).Picture = ImageToPictureConverter.Convert(imageList.Images[3]);

			stdole.IPictureDisp mask  = ImageToPictureConverter.Convert(imageList.Images[4]);
			stdole.IPictureDisp returnMask = ImageToPictureConverter.Convert(imageList.Images[5]);
			stdole.IPictureDisp helpMask = ImageToPictureConverter.Convert(imageList.Images[6]);
			stdole.IPictureDisp longpathMask = ImageToPictureConverter.Convert(imageList.Images[7]);

			((Microsoft.Office.Core._CommandBarButton)scoreButton).Mask = mask;
			((Microsoft.Office.Core._CommandBarButton)returnButton).Mask = returnMask;
			((Microsoft.Office.Core._CommandBarButton)helpButton).Mask = helpMask;
			((Microsoft.Office.Core._CommandBarButton)longpathButton).Mask = longpathMask;
		

		}

		private void CreateProject2000Buttons()
		{
			// PasteFace takes the button picture from the clipboard, so each face below overwrites
			// it. Only text is saved and put back afterwards. Any other clipboard format held by
			// the user is lost.
			object clipboardContents = string.Empty;
			if (Clipboard.GetDataObject().GetDataPresent("System.String",true))
			{
				clipboardContents = Clipboard.GetDataObject().GetData("System.String", true);
			}
			Globals.Log.WriteLogLine(LogType.Info, "Setting button faces.");

			Globals.Log.WriteLogLine (LogType.Info, "Copying score face.");
			// The copy must come right before its PasteFace, because each copy replaces the image
			// the previous button used.
			Clipboard.SetImage(imageList.Images[0]);
			Globals.Log.WriteLogLine (LogType.Info, "Pasting score face.");
			((Microsoft.Office.Core._CommandBarButton)scoreButton).PasteFace();

			Globals.Log.WriteLogLine (LogType.Info, "Copying return face.");
			Clipboard.SetImage(imageList.Images[1]);
			Globals.Log.WriteLogLine (LogType.Info, "Pasting return face.");
			((Microsoft.Office.Core._CommandBarButton)returnButton).PasteFace();

			Globals.Log.WriteLogLine (LogType.Info, "Copying help face.");
			Clipboard.SetImage(imageList.Images[2]);
			Globals.Log.WriteLogLine (LogType.Info, "Pasting help face.");
			((Microsoft.Office.Core._CommandBarButton)helpButton).PasteFace();

			Globals.Log.WriteLogLine(LogType.Info, "Copying longest path face.");
			Clipboard.SetImage(imageList.Images[3]);
			Globals.Log.WriteLogLine(LogType.Info, "Pasting longest path face.");
			((Microsoft.Office.Core._CommandBarButton)longpathButton).PasteFace();

			if (clipboardContents != null)
			{
				Globals.Log.WriteLogLine(LogType.Info, "Restoring clipboard contents.");
				// The true argument keeps the restored text on the clipboard after this process
				// exits.
				Clipboard.SetDataObject(clipboardContents, true);
			}


		}

		/// <summary>
		///		Implements the 'Score' button for MS Project 2003+ versions
		/// </summary>
		/// <param term="Ctrl"></param>
		/// <param term="CancelDefault"></param>
		private void scoreButton_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			Globals.Log.WriteLogLine(LogType.Info, "Score button clicked.");
			try
			{
				Globals.Log.WriteLogLine(LogType.Info, "Calling KeyManager.AllowRun().");
				// The license is checked on every click, before anything touches the schedule.
				// Without a valid key the click ends at the message box.
				if (!KeyManager.AllowRun())
				{
					MessageBox.Show("Belrovel Project Analyzer will not run without a valid license key");
					return;
				}
				Globals.Log.WriteLogLine(LogType.Info, "About to call IsProjectOpen().");
				
				//check to see if we have a project open
				if (!IsProjectOpen())
				{
					Globals.Log.WriteLogLine(LogType.Info, "Project File is not open, aborting.");
					return;
				}

				Globals.Log.WriteLogLine(LogType.Info, "Check to see if we have a score window.");
				// One scorecard form is shared by the score and longest path buttons. It is
				// created on the first click and reused afterwards. scoreForm_FormClosed sets it
				// back to null, so the next click builds a new one.
				if (scoreForm == null)
				{
					Globals.Log.WriteLogLine(LogType.Info, "We don't, create one.");
					// Visual styles must be enabled before the form's controls are created, or the
					// form draws with the classic look.
					Application.EnableVisualStyles();
                    scoreForm = new ScorecardForm(MSProjectApp);

					Globals.Log.WriteLogLine(LogType.Info, "Wire up the events.");
					scoreForm.FormClosed += new FormClosedEventHandler(this.scoreForm_FormClosed);
					scoreForm.ReturnHandler += new spalib.gui.scorecard.ScorecardForm.ReturnHandlerDelegate(this.scoreForm_ReturnHandler);

					Globals.Log.WriteLogLine(LogType.Info, "Enable the return button, disable the score button.");
					((Microsoft.Office.Core._CommandBarButton)returnButton).Enabled = true;
					((Microsoft.Office.Core._CommandBarButton)scoreButton).Enabled = false;
				}
				Globals.Log.WriteLogLine(LogType.Info, "Calling scoreForm.score() from scoreButton_Click.");
				scoreForm.score();
				return;
			}

			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Exception in scoreButton_Click");
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		///		Implements the 'Longest Path' button for MS Project 2003+ versions
		/// </summary>
		/// <param term="Ctrl"></param>
		/// <param term="CancelDefault"></param>
		private void longpathButton_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			Globals.Log.WriteLogLine(LogType.Info, "Longest Path button clicked.");
			try
			{
				Globals.Log.WriteLogLine(LogType.Info, "Calling KeyManager.AllowRun().");
				if (!KeyManager.AllowRun())
				{
					MessageBox.Show("Belrovel Project Analyzer will not run without a valid license key");
					return;
				}
				Globals.Log.WriteLogLine(LogType.Info, "About to call IsProjectOpen().");

				//check to see if we have a project open
				if (!IsProjectOpen())
				{
					Globals.Log.WriteLogLine(LogType.Info, "Project File is not open, aborting.");
					return;
				}

				Globals.Log.WriteLogLine(LogType.Info, "Check to see if we have a score window.");
				if (scoreForm == null)
				{
					Globals.Log.WriteLogLine(LogType.Info, "We don't, create one.");
					Application.EnableVisualStyles();
                    scoreForm = new ScorecardForm(MSProjectApp);

					Globals.Log.WriteLogLine(LogType.Info, "Wire up the events.");
					scoreForm.FormClosed += new FormClosedEventHandler(this.scoreForm_FormClosed);
					scoreForm.ReturnHandler += new spalib.gui.scorecard.ScorecardForm.ReturnHandlerDelegate(this.scoreForm_ReturnHandler);

					Globals.Log.WriteLogLine(LogType.Info, "Enable the return button, disable the score button.");
					((Microsoft.Office.Core._CommandBarButton)returnButton).Enabled = true;
					((Microsoft.Office.Core._CommandBarButton)scoreButton).Enabled = false;
				}
				Globals.Log.WriteLogLine(LogType.Info, "Calling scoreForm.score() from scoreButton_Click.");
				scoreForm.longestPath();
				return;
			}

			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Exception in scoreButton_Click");
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		///		Helper method that checks to see if a project is open in the calling instance
		/// </summary>
		/// <returns></returns>
		private bool IsProjectOpen()
		{
			try
			{
				//check to see if we have a project open
				Globals.Log.WriteLogLine(LogType.Error, "In IsProjectOpen(), checking for null ActiveProject");
				// This reads MSProjectApp, so it depends on OnConnection having stored the host
				// object.
				if (MSProjectApp.ActiveProject == null) 
				{
					Globals.Log.WriteLogLine(LogType.Error, "ActiveProject is null");
					System.Windows.Forms.MessageBox.Show("Please open the project you wish to score", Globals.ApplicationTitle);
					return false;
				}
				Globals.Log.WriteLogLine(LogType.Error, "Done with IsProjectOpen()");
			}
			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Exception in IsProjectOpen");
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
			return true;
		}


		/// <summary>
		/// The form raises this when the user leaves the scorecard. Score stays disabled while a
		/// form exists, and return stays enabled.
		/// </summary>
		private void scoreForm_ReturnHandler(System.EventArgs e)
		{
			((Microsoft.Office.Core._CommandBarButton)scoreButton).Enabled = false;
			((Microsoft.Office.Core._CommandBarButton)returnButton).Enabled = true;
		}

		private void scoreForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				// Clearing the field is what makes the next score or longest path click create a
				// fresh form instead of using the closed one.
				scoreForm = null;
				((Microsoft.Office.Core._CommandBarButton)returnButton).Enabled = false;
				((Microsoft.Office.Core._CommandBarButton)scoreButton).Enabled = true;
				return;
			}
			catch(Exception ee)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Exception in scorecardFormClosed");
				Globals.Log.WriteLogLine(LogType.Error, ee.Message);
				Globals.Log.WriteLogLine(LogType.Error, ee.StackTrace);
			}
		}
		/// <summary>
		///		Implements the 'Replot' button for MS Project 2003+ versions
		/// </summary>
		/// <param term="Ctrl"></param>
		/// <param term="CancelDefault"></param>
		private void returnButton_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
				//we are in a state where "Replot" is not present
				//enable the score button
				if (scoreForm == null)
				{
					((Microsoft.Office.Core._CommandBarButton)scoreButton).Enabled = true;
					Globals.Log.WriteLogLine(LogType.Error, "In returnButton_Click, enabling score button");
				}
				//check to see if we have a project open
				if (!IsProjectOpen())
					return;

				scoreForm.switchToScoreCard();
			}
			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Exception in returnButton_Click");
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		///		Implements the 'Help' button for MS Project 2003+ versions
		/// </summary>
		/// <param term="Ctrl"></param>
		/// <param term="CancelDefault"></param>
		private void helpButton_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
				// The help page is looked up under the local path returned by
				// Win32Helper.GetLocalPath, and passing a null parent to ShowHelp opens it without
				// an owner window.
				string helpFilePath = Win32Helper.GetLocalPath("help\\default.htm");
			
				Help.ShowHelp(null, helpFilePath);
				return;
			}
			catch(Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, "Help_Click");
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		///		Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
			Globals.Log.WriteLogLine(LogType.Info, "OnBeginShutdown()");
			try
			{
				// A null score button means no buttons were set up, so the toolbar is looked up
				// only when one exists.
				if (scoreButton != null)
				{
					Microsoft.Office.Core.CommandBars cmdBars = null;
					Microsoft.Office.Core.CommandBar cmdBar = null;
					try
					{
						// CommandBars is read by late binding because applicationObject is typed
						// as object. If the host object has no CommandBars property, the bars are
						// taken from its ActiveExplorer instead.
						cmdBars = (Microsoft.Office.Core.CommandBars)applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);
					}
					catch (Exception)
					{
						object activeWindow = applicationObject.GetType().InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, applicationObject, null);
						cmdBars = (Microsoft.Office.Core.CommandBars)activeWindow.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, activeWindow, null);
					}
					bool bar_found = true;
					try
					{
						// The CommandBars indexer throws when no bar has this name. That exception
						// is the only way the code learns the bar is absent, and it skips the
						// delete.
						cmdBar = ((Microsoft.Office.Core._CommandBars)cmdBars)["Belrovel Project Analyzer Bar"];
					}
					catch (Exception)
					{
						bar_found = false;
					}
					if (bar_found)
					{
						// The button references are released before the bar is deleted, so the
						// class no longer holds controls that belong to a removed bar.
						scoreButton = null;
						returnButton = null;
						helpButton = null;
						cmdBar.Delete();
					}
				}
			}
			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		/// <summary>
		/// Returns the host reference set in OnConnection. It is null before the add-in connects or
		/// when the cast there failed.
		/// </summary>
		public MSProject._MSProject MSProjectApp
		{
			get
			{
				return this.msp;
			}
		}
	}

	/// <summary>
	/// Helper class for access to the clipboard which must
	/// run in its own STA 
	/// </summary>
	internal static class ClipboardThread
	{
        
        private static System.Drawing.Image image;

        private static void PasteClipboard()
        {
            
            Clipboard.SetImage(image);
        }

        /// <summary>
        /// The clipboard can only be used from a single-threaded apartment thread, so the copy runs
        /// on a new STA thread. Join blocks the caller until the image is on the clipboard.
        /// </summary>
        public static void StartThread(System.Drawing.Image pasteImage)
        {
            // ThreadStart takes no arguments, so the image reaches PasteClipboard through this
            // static field. Overlapping calls would overwrite each other's image.
            ClipboardThread.image = pasteImage;
            Thread thread = new Thread(new ThreadStart(PasteClipboard));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }
	}

	/// <summary>
	/// Helper class that allows for conversion between an Image and an IPictureDisp
	/// since there is no inherent conversion between a Bitmap and an IPictureDisp
	/// in the OLE standard.
	/// </summary>
	public sealed class ImageToPictureConverter : AxHost
	{
		/// <summary>
		/// The constructor is private because this class exists only to reach the protected static
		/// GetIPictureDispFromPicture on AxHost. It is never instantiated, so the null class id
		/// passed to the base is never used.
		/// </summary>
		private ImageToPictureConverter() : base(null) {}
    
		/// <summary>
		/// Turns a Windows Forms image into the OLE picture that CommandBarButton.Picture and Mask
		/// expect. There is no direct conversion between a Bitmap and an IPictureDisp, which is why
		/// AxHost is borrowed.
		/// </summary>
		public static stdole.IPictureDisp Convert(Image image)
		{
				
			return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
		}
	} 
}
