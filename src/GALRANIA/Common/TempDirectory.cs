using System;
using System.IO;
using System.Threading;

namespace GALRANIA.Common
{
    /// <summary>
    /// The connector's folder for temporary files: one folder a process under the system's temp
    /// folder, deleted with everything in it by Close.
    /// </summary>
    internal static class TempDirectory
    {
        private static readonly object m_Lock = new object();
        private static string m_Directory;
        private static int m_Count;

        /// <summary>
        /// Opens the folder for the connector name; an open folder stays as it is. Folders of
        /// earlier runs older than maxAgeMilliseconds are deleted.
        /// </summary>
        internal static void Open(string name, int maxAgeMilliseconds)
        {
            lock (m_Lock)
            {
                if (m_Directory != null)
                    return;
                var root = Path.Combine(Path.GetTempPath(), name);
                if (Directory.Exists(root))
                {
                    foreach (var old in Directory.GetDirectories(root))
                    {
                        if ((DateTime.Now - Directory.GetLastWriteTime(old)).TotalMilliseconds > maxAgeMilliseconds)
                            DeleteDirectory(old);
                    }
                }
                m_Directory = Path.Combine(root, Guid.NewGuid().ToString("N"));
            }
        }

        /// <summary>
        /// A new, unique path in the folder, with the given extension (".pdf").
        /// </summary>
        internal static string NewFileName(string extension)
        {
            return Path.Combine(CurrentDirectory(), Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Like NewFileName, with a short name (a running number).
        /// </summary>
        internal static string NewShortFileName(string extension)
        {
            return Path.Combine(CurrentDirectory(), string.Format("{0:D8}{1}", Interlocked.Increment(ref m_Count), extension));
        }

        /// <summary>
        /// Deletes the folder and what it holds.
        /// </summary>
        internal static void Close()
        {
            lock (m_Lock)
            {
                if (m_Directory != null)
                    DeleteDirectory(m_Directory);
                m_Directory = null;
            }
        }

        private static string CurrentDirectory()
        {
            lock (m_Lock)
            {
                if (m_Directory == null)
                    Open("GALRANIA", int.MaxValue);
                Directory.CreateDirectory(m_Directory);
                return m_Directory;
            }
        }

        private static void DeleteDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
