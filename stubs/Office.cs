// Stand-in for the Office shared library (Microsoft.Office.Core), which is not on this machine:
// the command bars that a host keeps and add-ins add their toolbars to, and the shape types that
// the PowerPoint export names. A button's Click runs when the host calls Execute.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoAutoShapeType { msoShapeRectangle = 1 }

    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3, msoBarFloating = 4 }

    public enum MsoControlType { msoControlButton = 1 }

    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>The host's toolbars.</summary>
    public class _CommandBars
    {
        internal readonly List<CommandBar> Bars = new List<CommandBar>();

        /// <summary>The bar of this name; an unknown name throws, as in Office.</summary>
        public CommandBar this[object index]
        {
            get
            {
                foreach (CommandBar bar in Bars)
                {
                    if (bar.Name == (string)index)
                        return bar;
                }
                throw new COMException("No command bar named " + index);
            }
        }

        public int Count { get { return Bars.Count; } }

        public CommandBar Add(object Name, object Position = null, object MenuBar = null, object Temporary = null)
        {
            CommandBar bar = new CommandBar(this, (string)Name);
            Bars.Add(bar);
            return bar;
        }

        /// <summary>The bars as the host shows them.</summary>
        public List<CommandBar> All { get { return new List<CommandBar>(Bars); } }
    }

    public class CommandBars : _CommandBars { }

    public class CommandBar
    {
        private readonly _CommandBars owner;
        private readonly CommandBarControls controls = new CommandBarControls();

        internal CommandBar(_CommandBars owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get { return controls; } }

        public void Delete()
        {
            owner.Bars.Remove(this);
        }
    }

    public class CommandBarControls
    {
        internal readonly List<CommandBarControl> Items = new List<CommandBarControl>();

        public int Count { get { return Items.Count; } }
        public CommandBarControl this[int index] { get { return Items[index - 1]; } }

        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            CommandBarControl control = new CommandBarButton();
            Items.Add(control);
            return control;
        }
    }

    public class CommandBarControl
    {
        public CommandBarControl()
        {
            Enabled = true;
            Visible = true;
        }

        public string Caption { get; set; }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class _CommandBarButton : CommandBarControl
    {
        public MsoButtonStyle Style { get; set; }
        public stdole.IPictureDisp Picture { get; set; }
        public stdole.IPictureDisp Mask { get; set; }

        /// <summary>Takes the button's face from the clipboard's picture.</summary>
        public void PasteFace()
        {
            Face = System.Windows.Forms.Clipboard.GetImage();
        }

        /// <summary>The picture pasted as the face, when the clipboard held one.</summary>
        public System.Drawing.Image Face { get; private set; }
    }

    public class CommandBarButton : _CommandBarButton
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Runs the button as a click does.</summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (Click != null && Enabled)
                Click(this, ref cancelDefault);
        }
    }
}
