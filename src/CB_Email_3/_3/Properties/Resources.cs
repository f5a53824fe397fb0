using System.Drawing;

namespace CB_Email_3._3.Properties
{
    /// <summary>
    /// The dialogs' images. The original art is missing: each is a blank placeholder of the size
    /// the dialogs lay out.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Info => new Bitmap(16, 16);
        internal static Bitmap GmailEnabled => new Bitmap(191, 46);
        internal static Bitmap GmailDown => new Bitmap(191, 46);
    }
}
