using System;
using System.Windows.Forms;

namespace spalib.gui
{
    public class ComboUtils
    {
        //    *******************************************************************
        //    This function returns the underlying tag
        //    of the selected item
        public static object SelectedTag(ComboBox box)
        {
            if (box.SelectedItem == null) { return null; }
            // Every item must be a ComboBoxItem, or this cast throws.
            return ((ComboBoxItem)box.SelectedItem).Tag;
        }

        //    *******************************************************************
        //    This function is a way to select the appropriate item
        //    based on the underlying tag having that value, useful
        //    when you want to select a role based on a userid.
        public static bool SelectComboItem(ComboBox box, Object tag)
        {
            // Picks the first item whose tag equals the value and returns false when none match,
            // leaving the current selection as it was. Every item needs a non-null tag.
            foreach (ComboBoxItem item in box.Items)
            {
                if (item.Tag.Equals(tag))
                {
                    box.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }
    }
}
