using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CB_Email.Common.Extensions
{
    /// <summary>
    /// Flags held by a checked list: item i is checked exactly when bit i is set (the TLS
    /// versions of the setup dialogs).
    /// </summary>
    internal static class CheckedComboBoxEditExtensions
    {
        internal static int ListChecked(this CheckedComboBoxEdit edit)
        {
            var flags = 0;
            for (var i = 0; i < edit.Properties.Items.Count; i++)
                if (CheckState.Checked == edit.Properties.Items[i].CheckState)
                    flags |= 1 << i;
            return flags;
        }

        internal static void CheckList(this CheckedComboBoxEdit edit, int flags)
        {
            for (var i = 0; i < edit.Properties.Items.Count; i++)
                edit.Properties.Items[i].CheckState = 0 != (flags & (1 << i)) ? CheckState.Checked : CheckState.Unchecked;
        }
    }
}
