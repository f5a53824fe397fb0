using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GALRANIA.Common
{
    /// <summary>
    /// Writes settings in a binary, version-first format read back by Deserializer. The
    /// underlying stream stays open when the writer is disposed.
    /// </summary>
    public class Serializer : IDisposable
    {
        internal const string CommonApplicationDataTag = "%CommonApplicationData%";

        private readonly BinaryWriter m_Writer;

        public Serializer(Stream output)
        {
            m_Writer = new BinaryWriter(output, Encoding.UTF8, true);
        }

        public void Write(int value) { m_Writer.Write(value); }
        public void Write(bool value) { m_Writer.Write(value); }
        public void Write(string value) { m_Writer.Write(value ?? string.Empty); }
        public void Write(Guid value) { m_Writer.Write(value.ToByteArray()); }
        public void Write(DateTime value) { m_Writer.Write(value.ToBinary()); }
        public void Write(Color value) { m_Writer.Write(value.ToArgb()); }

        public void Write(Size value)
        {
            m_Writer.Write(value.Width);
            m_Writer.Write(value.Height);
        }

        public void Write(byte[] value)
        {
            value = value ?? new byte[0];
            m_Writer.Write(value.Length);
            m_Writer.Write(value);
        }

        /// <summary>
        /// The password is stored masked, never as plain text.
        /// </summary>
        public void WritePassword(string password)
        {
            Write(Mask(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }

        /// <summary>
        /// A path under the common application data folder is stored with its tag, so that it
        /// follows the folder on another machine.
        /// </summary>
        public void WritePath(string path)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = path ?? string.Empty;
            if (!string.IsNullOrEmpty(folder) && path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                path = CommonApplicationDataTag + path.Substring(folder.Length);
            Write(path);
        }

        public void WriteConnectorSettings(IDictionary<Guid, byte[]> settings)
        {
            Write(settings);
        }

        public void Write(ICollection<KeyValuePair<Guid, byte[]>> values)
        {
            Write(values.Count);
            foreach (var pair in values)
            {
                Write(pair.Key);
                Write(pair.Value);
            }
        }

        /// <summary>
        /// Writes the type id, then the object's own data.
        /// </summary>
        public static void ToFile(ISerializable value, string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
            using (var writer = new Serializer(stream))
            {
                writer.Write(value.TypeId);
                value.Serialize(writer);
            }
        }

        /// <summary>
        /// XOR with a key stream derived from a fixed phrase: applied twice it gives the data back.
        /// </summary>
        internal static byte[] Mask(byte[] data)
        {
            var result = new byte[data.Length];
            using (var sha = SHA256.Create())
            {
                var key = sha.ComputeHash(Encoding.UTF8.GetBytes("GALRANIA.Common.Serializer"));
                for (var i = 0; i < data.Length; i++)
                {
                    if (i > 0 && i % key.Length == 0)
                        key = sha.ComputeHash(key);
                    result[i] = (byte)(data[i] ^ key[i % key.Length]);
                }
            }
            return result;
        }

        public void Dispose()
        {
            m_Writer.Flush();
            m_Writer.Dispose();
        }
    }
}
