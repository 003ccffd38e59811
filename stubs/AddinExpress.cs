// Stand-in for Add-in Express (AddinExpress.MSO), the outside library the spa add-in is built on,
// which is not on this machine. An add-in module is a component container: when the host connects
// it, each ADXCommandBar in its container becomes a command bar of the host, each button's click
// reaches the module, and ADXProjectAppEvents passes on Project's ProjectBeforeClose.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace AddinExpress.MSO
{
    /// <summary>
    /// The module follows the IDTExtensibility2 order. OnConnection keeps the host and subscribes
    /// each ADXProjectAppEvents to ProjectBeforeClose. OnStartupComplete then builds the host bars
    /// and records each in HostBar. OnBeginShutdown deletes them through UninstallControls, which
    /// skips any bar whose HostBar is still null.
    /// </summary>
    public enum ADXOfficeHostApp { ohaProject = 256 }

    public enum ADXMsoBarPosition { adxMsoBarLeft = 0, adxMsoBarTop = 1, adxMsoBarRight = 2, adxMsoBarBottom = 3, adxMsoBarFloating = 4 }

    public enum ADXMsoButtonStyle { adxMsoButtonAutomatic = 0, adxMsoButtonIcon = 1, adxMsoButtonCaption = 2, adxMsoButtonIconAndCaption = 3 }

    public delegate void ADXClick_EventHandler(object sender);

    public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);

    public class ADXHostBeforeActionEventArgs : EventArgs
    {
        public ADXHostBeforeActionEventArgs(object hostObject)
        {
            HostObject = hostObject;
        }

        public object HostObject { get; private set; }
        public bool Cancel { get; set; }
    }

    public class ADXAddinModule : Component, IDTExtensibility2
    {
        public object HostApplication { get; private set; }
        public string AddinName { get; set; }
        public string Description { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>Registration with Office is the host's business here; nothing is written.</summary>
        public static void ADXRegister(Type t) { }

        /// <summary>
        /// Unlike Add-in Express, this removes no registration either.
        /// </summary>
        public static void ADXUnregister(Type t) { }

        private IEnumerable<T> Components<T>()
        {
            foreach (IComponent component in GetContainer().Components)
            {
                if (component is T)
                    yield return (T)component;
            }
        }

        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            HostApplication = Application;
            MSProject._MSProject project = Application as MSProject._MSProject;
            foreach (ADXProjectAppEvents events in Components<ADXProjectAppEvents>())
            {
                if (project != null)
                    project.ProjectBeforeClose += events.OnProjectBeforeClose;
            }
        }

        /// <summary>Adds the module's command bars to the host.</summary>
        public void OnStartupComplete(ref Array custom)
        {
            CommandBars bars = (CommandBars)HostApplication.GetType().GetProperty("CommandBars").GetValue(HostApplication, null);
            foreach (ADXCommandBar bar in Components<ADXCommandBar>())
            {
                CommandBar hostBar = bars.Add(bar.CommandBarName, bar.Position, null, true);
                foreach (ADXCommandBarButton button in bar.Controls)
                {
                    button.Connect((CommandBarButton)hostBar.Controls.Add(MsoControlType.msoControlButton));
                }
                hostBar.Visible = true;
                bar.HostBar = hostBar;
            }
        }

        public void OnBeginShutdown(ref Array custom)
        {
            UninstallControls();
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            HostApplication = null;
        }

        public void OnAddInsUpdate(ref Array custom) { }

        /// <summary>Removes the module's command bars from the host.</summary>
        public virtual void UninstallControls()
        {
            foreach (ADXCommandBar bar in Components<ADXCommandBar>())
            {
                if (bar.HostBar != null)
                    bar.HostBar.Delete();
                bar.HostBar = null;
            }
        }
    }

    public class ADXCommandBar : Component
    {
        private readonly List<ADXCommandBarButton> controls = new List<ADXCommandBarButton>();

        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
        }

        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public List<ADXCommandBarButton> Controls { get { return controls; } }
        public ADXMsoBarPosition Position { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public int UpdateCounter { get; set; }
        /// <summary>
        /// UseForRibbon, SupportedApps, CommandBarTag and UpdateCounter are stored but never read,
        /// so the bar is added as a plain command bar in any host.
        /// </summary>
        public bool UseForRibbon { get; set; }
        internal CommandBar HostBar { get; set; }
    }

    /// <summary>A button of a module's command bar; it keeps the host's button in step with it.</summary>
    public class ADXCommandBarButton : Component
    {
        private CommandBarButton hostButton;
        private bool enabled = true;

        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
        }

        public event ADXClick_EventHandler Click;

        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public int Image { get; set; }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public string TooltipText { get; set; }
        public int UpdateCounter { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (hostButton != null)
                    hostButton.Enabled = value;
            }
        }

        /// <summary>
        /// Image, ImageList and ImageTransparentColor are not passed to the host button, so it
        /// shows no picture whatever Style says, unlike Add-in Express, which loads the image from
        /// the list.
        /// </summary>
        internal void Connect(CommandBarButton button)
        {
            hostButton = button;
            button.Caption = Caption;
            button.Tag = ControlTag;
            button.TooltipText = TooltipText;
            button.Style = (MsoButtonStyle)Style;
            button.Enabled = enabled;
            button.Click += delegate(CommandBarButton ctrl, ref bool cancelDefault)
            {
                if (Click != null)
                    Click(this);
            };
        }
    }

    public class ADXProjectAppEvents : Component
    {
        public ADXProjectAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostBeforeAction_EventHandler ProjectBeforeClose;

        internal void OnProjectBeforeClose(MSProject.Project pj, ref bool cancel)
        {
            ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(pj);
            if (ProjectBeforeClose != null)
                ProjectBeforeClose(this, e);
            cancel = e.Cancel;
        }
    }
}
