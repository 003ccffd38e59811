using System;
using System.Reflection;
using Microsoft.Office.Core;
using spalib;

namespace SPALoader
{
	public partial class Connect
	{
		private const string BarName = "Belrovel Project Analyzer Bar";

		/// <summary>
		///		Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///		Adds the "Belrovel Project Analyzer Bar" with the Score, Return, Help and Longest
		///		Path buttons to the host; Return stays disabled until a scorecard is open.
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
			Globals.Log.WriteLogLine(LogType.Info, "OnStartupComplete()");
			try
			{
				CommandBars cmdBars = (CommandBars)applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);
				CommandBar cmdBar;
				try
				{
					// A bar left behind by an earlier session is reused.
					cmdBar = ((_CommandBars)cmdBars)[BarName];
				}
				catch (Exception)
				{
					cmdBar = cmdBars.Add(BarName, MsoBarPosition.msoBarTop, omissing, boolTrue);
				}

				scoreButton = AddButton(cmdBar, "Score", "Score the current project file");
				returnButton = AddButton(cmdBar, "Return", "Return to the project score");
				helpButton = AddButton(cmdBar, "Help", "How to use Belrovel Project Analyzer");
				longpathButton = AddButton(cmdBar, "Longest Path", "Find the longest path to the selected task");

				try
				{
					// Project 2000 buttons take no pictures, only a face pasted from the clipboard.
					if (MSProjectApp.Version.StartsWith("9."))
					{
						CreateProject2000Buttons();
					}
					else
					{
						CreateProjectButtons();
					}
				}
				catch (Exception e)
				{
					// Without faces the buttons still work with their captions.
					Globals.Log.WriteLogLine(LogType.Error, "Could not set the button faces: " + e.Message);
				}

				scoreButton.Click += new _CommandBarButtonEvents_ClickEventHandler(scoreButton_Click);
				returnButton.Click += new _CommandBarButtonEvents_ClickEventHandler(returnButton_Click);
				helpButton.Click += new _CommandBarButtonEvents_ClickEventHandler(helpButton_Click);
				longpathButton.Click += new _CommandBarButtonEvents_ClickEventHandler(longpathButton_Click);
				((_CommandBarButton)returnButton).Enabled = false;
				cmdBar.Visible = true;
			}
			catch (Exception e)
			{
				Globals.Log.WriteLogLine(LogType.Error, e.Message);
				Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
			}
		}

		private CommandBarButton AddButton(CommandBar cmdBar, string caption, string tooltip)
		{
			CommandBarButton button = (CommandBarButton)cmdBar.Controls.Add(MsoControlType.msoControlButton, omissing, omissing, omissing, boolTrue);
			button.Caption = caption;
			button.Tag = caption;
			button.TooltipText = tooltip;
			button.Style = MsoButtonStyle.msoButtonIconAndCaption;
			return button;
		}
	}
}
