using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CB_Email.Tests
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 for the tests: it takes every message (DATA or BDAT) and
    /// keeps it with its envelope recipients. With chunking on it announces CHUNKING.
    /// </summary>
    public sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port. Port reads it back after Start.
        /// </summary>
        private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly bool m_Chunking;
        /// <summary>
        /// Each client runs on its own thread, so additions are locked. Tests read the list after
        /// the mail has been sent.
        /// </summary>
        public readonly List<Received> Messages = new List<Received>();

        public class Received
        {
            public List<string> Recipients = new List<string>();
            public byte[] Data;
            public bool Bdat;
            public MimeKit.MimeMessage Message => MimeKit.MimeMessage.Load(new MemoryStream(Data));
        }

        public SmtpListener(bool chunking = false)
        {
            m_Chunking = chunking;
            m_Listener.Start();
            // Background threads do not keep the test process alive.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)m_Listener.LocalEndpoint).Port;

        private void Accept()
        {
            try
            {
                // AcceptTcpClient throws once Stop is called. The empty catch then ends this
                // thread.
                while (true)
                {
                    var client = m_Listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                Received current = new Received();
                var bdat = new MemoryStream();
                Reply(stream, "220 localhost test");
                for (string line; null != (line = ReadLine(stream));)
                {
                    var command = line.ToUpperInvariant();
                    if (command.StartsWith("EHLO"))
                        Reply(stream, m_Chunking ? "250-localhost\r\n250-8BITMIME\r\n250 CHUNKING" : "250-localhost\r\n250 8BITMIME");
                    else if (command.StartsWith("RCPT TO:"))
                    {
                        // "RCPT TO:" is 8 characters. "RCPT TO:<a@b>" gives "a@b".
                        current.Recipients.Add(line.Substring(8).Trim().Trim('<', '>'));
                        Reply(stream, "250 OK");
                    }
                    else if (command.StartsWith("DATA"))
                    {
                        Reply(stream, "354 go on");
                        var data = new StringBuilder();
                        // A lone "." ends the data. A leading dot doubled by the sender is
                        // removed, so "..x" is kept as ".x".
                        for (string dataLine; "." != (dataLine = ReadLine(stream));)
                            data.Append(dataLine.StartsWith("..") ? dataLine.Substring(1) : dataLine).Append("\r\n");
                        current.Data = Encoding.UTF8.GetBytes(data.ToString());
                        current = Keep(current, stream);
                    }
                    else if (command.StartsWith("BDAT"))
                    {
                        var parts = line.Split(' ');
                        // The chunk bytes follow the command line directly, raw, with no dot
                        // handling. Read may return fewer bytes than asked, hence the loop.
                        var buffer = new byte[int.Parse(parts[1])];
                        for (var read = 0; read < buffer.Length;)
                            read += stream.Read(buffer, read, buffer.Length - read);
                        bdat.Write(buffer, 0, buffer.Length);
                        if (2 < parts.Length && "LAST" == parts[2].ToUpperInvariant())
                        {
                            current.Data = bdat.ToArray();
                            current.Bdat = true;
                            // Chunks collect across BDAT commands until LAST. Then a new stream
                            // starts for the next message.
                            bdat = new MemoryStream();
                            current = Keep(current, stream);
                        }
                        else
                            Reply(stream, "250 OK");
                    }
                    else if (command.StartsWith("QUIT"))
                    {
                        Reply(stream, "221 bye");
                        return;
                    }
                    else
                        Reply(stream, "250 OK");
                }
            }
        }

        private Received Keep(Received message, Stream stream)
        {
            lock (Messages)
                Messages.Add(message);
            Reply(stream, "250 queued");
            // A fresh Received, so the next message on the same connection starts with no
            // recipients.
            return new Received();
        }

        private static void Reply(Stream stream, string text)
        {
            var data = Encoding.ASCII.GetBytes(text + "\r\n");
            stream.Write(data, 0, data.Length);
        }

        private static string ReadLine(Stream stream)
        {
            var line = new MemoryStream();
            // Read one byte at a time, so no bytes after the line are taken. BDAT reads its chunk
            // straight after the command line.
            for (int b; -1 != (b = stream.ReadByte());)
            {
                if ('\n' == b)
                    return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
                line.WriteByte((byte)b);
            }
            // Null at end of stream ends the command loop.
            return null;
        }

        public void Dispose()
        {
            m_Listener.Stop();
        }
    }
}
