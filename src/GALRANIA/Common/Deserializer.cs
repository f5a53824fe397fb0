using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace GALRANIA.Common
{
    /// <summary>
    /// Reads what Serializer wrote. A read past the end throws, which the settings classes turn
    /// into their defaults. The underlying stream stays open when the reader is disposed.
    /// </summary>
    public class Deserializer : IDisposable
    {
        private readonly BinaryReader m_Reader;

        public Deserializer(Stream input)
        {
            // leaveOpen is true, so disposing this reader leaves the caller's stream open.
            m_Reader = new BinaryReader(input, Encoding.UTF8, true);
        }

        public int ReadInt32() { return m_Reader.ReadInt32(); }
        public bool ReadBoolean() { return m_Reader.ReadBoolean(); }
        public string ReadString() { return m_Reader.ReadString(); }
        /// <summary>
        /// A short read hands Guid fewer than 16 bytes, which raises ArgumentException rather than
        /// EndOfStreamException.
        /// </summary>
        public Guid ReadGuid() { return new Guid(m_Reader.ReadBytes(16)); }
        /// <summary>
        /// Reads the ToBinary form, which carries the DateTime's Kind.
        /// </summary>
        public DateTime ReadDateTime() { return DateTime.FromBinary(m_Reader.ReadInt64()); }
        public Color ReadColor() { return Color.FromArgb(m_Reader.ReadInt32()); }

        public Size ReadSize()
        {
            var width = m_Reader.ReadInt32();
            // The local variable fixes the order: width is read before height.
            return new Size(width, m_Reader.ReadInt32());
        }

        public byte[] ReadArrayByte()
        {
            var length = m_Reader.ReadInt32();
            var data = m_Reader.ReadBytes(length);
            // At the end of the stream ReadBytes returns fewer bytes instead of throwing, so the
            // length is checked here.
            if (data.Length != length)
                throw new EndOfStreamException();
            return data;
        }

        public string ReadPassword()
        {
            // The stored bytes pass through Serializer.Mask before UTF-8 decoding.
            return Encoding.UTF8.GetString(Serializer.Mask(ReadArrayByte()));
        }

        public string ReadPath()
        {
            return ExpandPathTag(ReadString());
        }

        public static string ExpandPathTag(string path)
        {
            // Every occurrence of the tag is replaced, and the match is case-sensitive.
            return path.Replace(Serializer.CommonApplicationDataTag,
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        }

        public IDictionary<Guid, byte[]> ReadConnectorSettings()
        {
            return ReadDicoGuidByteArray();
        }

        public IDictionary<Guid, byte[]> ReadDicoGuidByteArray()
        {
            var result = new Dictionary<Guid, byte[]>();
            // A count of zero or less gives an empty dictionary. A repeated key keeps its last
            // value.
            for (var count = ReadInt32(); 0 < count; count--)
            {
                var key = ReadGuid();
                result[key] = ReadArrayByte();
            }
            return result;
        }

        /// <summary>
        /// Reads a file written by Serializer.ToFile; throws when it holds another type.
        /// </summary>
        public static T FromFile<T>(string fileName) where T : ISerializable, new()
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (var reader = new Deserializer(stream))
            {
                var value = new T();
                // The type Guid comes first in the file and is checked before any field is read.
                if (reader.ReadGuid() != value.TypeId)
                    throw new Exception("Deserialization: Unexpected type.");
                return (T)value.Deserialize(reader);
            }
        }

        public void Dispose()
        {
            m_Reader.Dispose();
        }
    }
}
