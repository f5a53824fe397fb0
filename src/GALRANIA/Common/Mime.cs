using System.Web;

namespace GALRANIA.Common
{
    /// <summary>
    /// Media types of disk files and images.
    /// </summary>
    internal static class Mime
    {
        /// <summary>
        /// The media type for a file extension (".pdf"); application/octet-stream when unknown.
        /// </summary>
        internal static string Type(string extension)
        {
            return MimeMapping.GetMimeMapping("file" + extension);
        }
    }
}
