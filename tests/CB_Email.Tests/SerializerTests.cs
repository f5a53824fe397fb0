using System;
using System.Collections.Generic;
using System.IO;
using CB_Email_3._3;
using GALRANIA.Common;
using Xunit;

namespace CB_Email.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void ConnectorKeepsItsSettingsThroughWriteAndRead()
        {
            var guid = Guid.NewGuid();
            var connector = new Connector(guid, true,
                new Dictionary<Guid, byte[]> { { guid, new byte[] { 1, 2, 3 } } },
                new Dictionary<Guid, byte[]> { { Guid.Empty, new byte[0] } });
            var stream = new MemoryStream();
            connector.Serialize(new Serializer(stream));
            // Rewind, so the reader starts at the first byte the writer put in.
            stream.Position = 0;

            var read = new Connector(new Deserializer(stream));

            Assert.Equal(guid, read.Guid);
            Assert.True(read.Enabled);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.ConnectorSettings[guid]);
            Assert.Empty(read.ExporterSettings[Guid.Empty]);
        }

        [Fact]
        public void ConnectorOfAnUnknownVersionFallsBackToTheDefaults()
        {
            var stream = new MemoryStream();
            var writer = new Serializer(stream);
            // Version 1 is not one Connector reads. The guid after it must be ignored, leaving
            // every property at its default.
            writer.Write(1);
            writer.Write(Guid.NewGuid());
            stream.Position = 0;

            var read = new Connector(new Deserializer(stream));

            Assert.Equal(new Connector().Guid, read.Guid);
            Assert.False(read.Enabled);
            Assert.Empty(read.ConnectorSettings);
        }
    }
}
