namespace spalib.gui
{
    /// <summary>
    /// An item of a combo box: the text shown and the value behind it.
    /// </summary>
    public class ComboBoxItem
    {
        private string text;
        private object tag;

        public ComboBoxItem(string text, object tag)
        {
            this.text = text;
            this.tag = tag;
        }

        public object Tag
        {
            get { return tag; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
