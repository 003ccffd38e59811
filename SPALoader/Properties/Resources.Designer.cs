namespace SPALoader.Properties
{
    /// <summary>
    /// The toolbar button faces and their masks, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("SPALoader.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap score
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("score"); }
        }

        internal static global::System.Drawing.Bitmap _switch
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("switch"); }
        }

        internal static global::System.Drawing.Bitmap help
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("help"); }
        }

        internal static global::System.Drawing.Bitmap longpath
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("longpath"); }
        }

        internal static global::System.Drawing.Bitmap mask
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("mask"); }
        }

        internal static global::System.Drawing.Bitmap switchmask
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("switchmask"); }
        }

        internal static global::System.Drawing.Bitmap helpmask
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("helpmask"); }
        }
    }
}
