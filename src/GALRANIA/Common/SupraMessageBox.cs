using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace GALRANIA.Common
{
    /// <summary>
    /// Message boxes of the connector: a Yes/No question, and an error with its inner causes.
    /// </summary>
    internal static class SupraMessageBox
    {
        internal static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption)
        {
            return XtraMessageBox.Show(lookAndFeel, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        internal static DialogResult Show(Exception error, string caption)
        {
            var text = error.Message;
            for (var inner = error.InnerException; null != inner; inner = inner.InnerException)
                text += Environment.NewLine + inner.Message;
            return XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
