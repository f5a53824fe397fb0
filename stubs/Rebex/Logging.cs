// Stand-in for the commercial Rebex mail library's logging types (Rebex.FileLogWriter, Rebex.LogLevel),
// which may not be used here. The SMTP conversation is written by MailKit's ProtocolLogger.
using System.IO;

namespace Rebex
{
    /// <summary>How much is logged. Both levels write the whole SMTP conversation (secrets redacted).</summary>
    public enum LogLevel
    {
        Debug,
        Info
    }

    /// <summary>
    /// Names the file that an <see cref="Rebex.Net.Smtp"/> writes its conversation to. The file is
    /// appended to (one export run logs many messages to one file) and opened when the client connects.
    /// </summary>
    public class FileLogWriter
    {
        public FileLogWriter(string path, LogLevel level)
        {
            Path = System.IO.Path.GetFullPath(path);
            Level = level;
            var folder = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
        }

        public string Path { get; }
        public LogLevel Level { get; }

        internal MailKit.ProtocolLogger CreateLogger()
        {
            return new MailKit.ProtocolLogger(Path, true) { LogTimestamps = true, RedactSecrets = true };
        }
    }
}
