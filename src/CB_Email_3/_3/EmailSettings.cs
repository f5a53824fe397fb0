/*
 * Holds the email exporter's settings, a nested ExportSettings plus an opaque image converter byte
 * array, and reads or writes them after a leading version marker of 0. Deserialize fills this same
 * instance and returns it. On a wrong version or any read failure, both parts reset to their
 * defaults.
 */
using System;
using GALRANIA.Common;

namespace CB_Email_3._3
{
    internal class EmailSettings : ISerializable
    {
        public Guid TypeId
        {
            get
            {
                // A new Guid value is built on each call, but always with the same value, so
                // callers compare it by equality.
                return new Guid("{B1308BE4-3361-4f47-B94A-15EFF65791F6}");
            }
        }
        
        public string Label
        {
            get
            {
                return "Email";
            }
        }

        public ISerializable Deserialize(Deserializer reader)
        {
            try
            {
                if (0 == reader.ReadInt32())
                {
                    BaseSettings = (ExportSettings)new ExportSettings().Deserialize(reader);
                    ImageConverterSettings = reader.ReadArrayByte();
                }
                else
                {
                    throw new Exception("Deserialization: Unexpected version.");
                }
            }
            catch (Exception)
            {
                BaseSettings = new ExportSettings();
                ImageConverterSettings = new byte[0];
            }

            return this;
        }
        public void Serialize(Serializer writer)
        {
            writer.Write(0);
            BaseSettings.Serialize(writer);
            writer.Write(ImageConverterSettings);
        }

        internal ExportSettings BaseSettings = new ExportSettings();
        internal byte[] ImageConverterSettings = new byte[0];
    }
}
