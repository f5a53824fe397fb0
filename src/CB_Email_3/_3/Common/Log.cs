/*
 * Writes diagnostic text to timestamped files, and does nothing when no root directory is given.
 * The constructor claims a fresh numbered subdirectory under the root for this instance. Every
 * Write call then appends to a file in that subdirectory, named by the current time and the given
 * function name. The exception overload flattens the exception and its inner chain into lines,
 * then hands them to the line-list overload.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CB_Email_3._3.Common
{
    internal class Log
    {
        internal readonly bool Enabled;

        private readonly string m_LogDir = string.Empty;

        internal Log(string root)
        {
            Enabled = !string.IsNullOrEmpty(root);
            if (Enabled)
            {
                Directory.CreateDirectory(root);
                // Probes 000, 001 and so on, keeping the first name not yet present, so each
                // instance writes into its own folder; with 000 and 001 existing, 002 is created.
                int index = 0;
                while (true)
                {
                    m_LogDir = Path.Combine(root, string.Format("{0:D3}", index));
                    if (! Directory.Exists(m_LogDir))
                    {
                        Directory.CreateDirectory(m_LogDir);
                        break;
                    }
                    index++;
                }
            }
        }

        private string FileName(string functionName)
        {
            // Time is kept to the millisecond, so two writes for the same function name within one
            // millisecond append to one file.
            return Path.Combine(m_LogDir, string.Format("{0:yyyy-MM-dd HH.mm.ss.fff} {1}.txt", DateTime.Now, functionName));
        }

        internal void Write(string functionName, string content)
        {
            if (Enabled)
            {
                StreamWriter writer = File.AppendText(FileName(functionName));
                writer.WriteLine(content);
                writer.Close();
            }
        }

        internal void Write(string functionName, IEnumerable<string> content)
        {
            if (Enabled)
            {
                StreamWriter writer = File.AppendText(FileName(functionName));
                foreach (string line in content)
                {
                    writer.WriteLine(line);
                }
                writer.Close();
            }
        }

        internal void Write(string functionName, Exception exc)
        {
            if (Enabled)
            {
                List<string> content = new List<string>();
                WriteExceptionInformation(content, exc, 0);
                content.Add("=====================================================");
                Write(functionName, content);
            }
        }

        private static void WriteExceptionInformation(List<string> content, Exception exc, int innerLevel)
        {
            if (exc != null)
            {
                content.Add(string.Format("========== Exception Information, level({0}) ==========", innerLevel));
                content.Add("Message:   \t" + exc.Message);
                content.Add(string.Format("Type:      \t{0}", exc.GetType()));
                content.Add("Source:    \t" + exc.Source);
                content.Add(string.Format("TargetSite:\t{0}", exc.TargetSite));
                content.Add("StackTrace:\t" + exc.StackTrace);
                // Recurses with the level raised by one and stops at a null inner exception; an
                // exception with one inner yields blocks for levels 0 and 1.
                WriteExceptionInformation(content, exc.InnerException, ++innerLevel);
            }
        }
    }
}
