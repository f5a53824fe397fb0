/*
 * Holds one connector's enabled flag, its identifying GUID and two GUID-keyed byte-array setting
 * maps, and round-trips them through the shared serializer. Serialize writes a version marker of
 * 0, then the GUID, the flag, the connector settings and the exporter settings. The reader
 * constructor consumes them in exactly that order, so the two must change together.
 */
using System;
using System.Collections.Generic;

namespace CB_Email_3._3
{
    internal class Connector
    {
        internal bool Enabled;
        internal Guid Guid = new Guid("{9AC3FD0C-5753-42fc-907A-587948AC9585}");
        internal IDictionary<Guid, byte[]> ConnectorSettings = new Dictionary<Guid, byte[]>();
        internal IDictionary<Guid, byte[]> ExporterSettings = new Dictionary<Guid, byte[]>();

        internal Connector()
        {
        }

        internal Connector(Guid guid, bool export)
        {
            Guid = guid;
            Enabled = export;
        }

        /// <summary>
        /// Forces Enabled to true and stores the caller's map reference; ExporterSettings keeps the
        /// empty map from its field initializer.
        /// </summary>
        internal Connector(Guid guid, IDictionary<Guid, byte[]> connectorSettings)
        {
            Guid = guid;
            Enabled = true;
            ConnectorSettings = connectorSettings;
        }

        internal Connector(Guid guid, bool export, IDictionary<Guid, byte[]> connectorSettings, IDictionary<Guid, byte[]> exporterSettings)
        {
            Guid = guid;
            Enabled = export;
            ConnectorSettings = connectorSettings;
            ExporterSettings = exporterSettings;
        }

        internal Connector(bool enabled) : this()
        {
            Enabled = enabled;
        }

        /// <summary>
        /// A version other than 0, or any exception from the reader, falls back to the initializer
        /// defaults with Enabled false, so damaged data yields a disabled connector instead of an
        /// exception.
        /// </summary>
        internal Connector(GALRANIA.Common.Deserializer reader)
        {
            try
            {
                if (0 == reader.ReadInt32())
                {
                    Guid = reader.ReadGuid();
                    Enabled = reader.ReadBoolean();
                    ConnectorSettings = reader.ReadConnectorSettings();
                    ExporterSettings = reader.ReadConnectorSettings();
                }
                else
                {
                    throw new Exception("Deserialization: Unexpected version.");
                }
            }
            catch (Exception)
            {
                Guid = new Guid("{9AC3FD0C-5753-42fc-907A-587948AC9585}");
                Enabled = false;
                ConnectorSettings = new Dictionary<Guid, byte[]>();
                ExporterSettings = new Dictionary<Guid, byte[]>();
            }
        }

        internal void Serialize(GALRANIA.Common.Serializer writer)
        {
            writer.Write(0);
            writer.Write(Guid);
            writer.Write(Enabled);
            writer.WriteConnectorSettings(ConnectorSettings);
            writer.WriteConnectorSettings(ExporterSettings);
        }
    }
}
