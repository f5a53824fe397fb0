using System;
using System.IO;
using GALRANIA.Licensing;

namespace GALRANIA.Common
{
    /// <summary>
    /// The connector's licence: the activation code and what the licence server granted for it,
    /// kept in a file under the common application data folder. Only the licence server can
    /// activate the connector: the record read from the file is never trusted on its own, every
    /// "activated" answer comes from the server in this process.
    /// </summary>
    public class ExportConnectorSettings
    {
        private const string FileName = "ExportConnectorSettings.dat";

        private static ExportConnectorSettings m_Instance;

        private readonly string m_StringId;
        private readonly string m_SerialNumber;
        private readonly int m_LicenseLevel;
        private readonly Record m_Record;
        // True once the server has answered for the record in this process.
        private bool m_Checked;

        /// <summary>
        /// Raised when an activation code has been granted and saved.
        /// </summary>
        public static event EventHandler Activated;

        /// <summary>
        /// Raised when a check finds that the trial licence has run out.
        /// </summary>
        public static event EventHandler Expired;

        private ExportConnectorSettings(string stringId, string serialNumber, int licenseLevel)
        {
            m_StringId = stringId;
            m_SerialNumber = serialNumber ?? string.Empty;
            m_LicenseLevel = licenseLevel;
            m_Record = Load(stringId);
        }

        /// <summary>
        /// Makes the instance for the connector (stringId) on the host with that serial number and
        /// licence level (0: host unlicensed), with the licence record read from its file.
        /// </summary>
        public static ExportConnectorSettings CreateInstance(string stringId, string serialNumber, int licenseLevel)
        {
            m_Instance = new ExportConnectorSettings(stringId, serialNumber, licenseLevel);
            return m_Instance;
        }

        /// <summary>
        /// The instance made by the last CreateInstance.
        /// </summary>
        public static ExportConnectorSettings Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The host itself is licensed: only then can the connector be activated.
        /// </summary>
        public bool ExpressActivated
        {
            get { return 0 < m_LicenseLevel; }
        }

        /// <summary>
        /// The host's serial number (empty when the host is not licensed).
        /// </summary>
        public string ExpressId
        {
            get { return m_SerialNumber; }
        }

        /// <summary>
        /// The stored activation code (empty when none was ever granted).
        /// </summary>
        public string ActivationCode
        {
            get { return m_Record.ActivationCode; }
            internal set { m_Record.ActivationCode = value ?? string.Empty; }
        }

        /// <summary>
        /// The licence server has confirmed the activation code in this process and it has not
        /// run out.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                EnsureChecked();
                return m_Record.Activated && !IsExpired;
            }
        }

        /// <summary>
        /// The licence is a trial (it has an end date), granted or run out.
        /// </summary>
        public bool IsExpiring
        {
            get
            {
                EnsureChecked();
                return m_Record.ExpiryDate.HasValue && (m_Record.Activated || IsExpired);
            }
        }

        /// <summary>
        /// The trial licence has run out.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                EnsureChecked();
                return m_Record.ExpiryDate.HasValue && m_Record.ExpiryDate.Value <= DateTime.Now;
            }
        }

        /// <summary>
        /// Asks the licence server to confirm the stored activation code for the host's serial
        /// number. True only when the server grants it (and a trial has not run out); false
        /// without a stored code. Raises Expired when the trial has run out.
        /// </summary>
        public bool CheckActivated()
        {
            var wasExpired = m_Checked && IsExpired;
            if (string.IsNullOrEmpty(m_Record.ActivationCode))
            {
                m_Record.Activated = false;
            }
            else
            {
                try
                {
                    var answer = LicenseServer.Activate(m_Record.ActivationCode, m_SerialNumber, m_StringId);
                    m_Record.Activated = answer.Granted;
                    // A refusal that names no end date keeps the known one, so that a trial that
                    // has run out is still shown as expired.
                    if (answer.Granted || answer.ExpiryDate.HasValue)
                        m_Record.ExpiryDate = answer.ExpiryDate;
                }
                catch (Exception)
                {
                    // A server that cannot be reached grants nothing: demonstration mode.
                    m_Record.Activated = false;
                }
            }
            m_Checked = true;

            if (IsExpired && !wasExpired)
                Expired?.Invoke(this, EventArgs.Empty);
            return IsActivated;
        }

        /// <summary>
        /// Sends the activation code with the serial number to the licence server. When the server
        /// grants it, the record is saved and Activated raised. Returns the server's answer; the
        /// record is left as it was on a refusal.
        /// </summary>
        internal LicenseAnswer Activate(string activationCode, string serialNumber)
        {
            var answer = LicenseServer.Activate(activationCode, serialNumber, m_StringId);
            if (answer.Granted)
            {
                m_Record.ActivationCode = activationCode;
                m_Record.Activated = true;
                m_Record.ExpiryDate = answer.ExpiryDate;
                m_Checked = true;
                Save();
                Activated?.Invoke(this, EventArgs.Empty);
            }
            return answer;
        }

        /// <summary>
        /// Writes the licence record to its file.
        /// </summary>
        public void Save()
        {
            var path = FilePath(m_StringId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Serializer.ToFile(m_Record, path);
        }

        /// <summary>
        /// The record's file, under the common application data folder (on Mono on Linux:
        /// /usr/share).
        /// </summary>
        internal static string FilePath(string stringId)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GALRANIA", stringId, FileName);
        }

        private void EnsureChecked()
        {
            if (!m_Checked)
                CheckActivated();
        }

        /// <summary>
        /// Reads the record file; an empty record when there is none or it cannot be read.
        /// </summary>
        private static Record Load(string stringId)
        {
            try
            {
                return Deserializer.FromFile<Record>(FilePath(stringId));
            }
            catch (Exception)
            {
                return new Record();
            }
        }

        /// <summary>
        /// The stored licence record: the activation code and the server's last answer for it.
        /// </summary>
        private class Record : ISerializable
        {
            private const int Version = 1;

            internal string ActivationCode = string.Empty;
            internal bool Activated;
            internal DateTime? ExpiryDate;

            public Guid TypeId
            {
                get { return new Guid("b7d3c1e2-5a4f-4c8e-9f61-2d0a8e4b7c35"); }
            }

            public string Label
            {
                get { return "ExportConnectorSettings"; }
            }

            public ISerializable Deserialize(Deserializer reader)
            {
                var version = reader.ReadInt32();
                if (Version < version)
                    throw new Exception("Deserialization: Unknown version.");
                ActivationCode = reader.ReadPassword();
                Activated = reader.ReadBoolean();
                ExpiryDate = reader.ReadBoolean() ? reader.ReadDateTime() : (DateTime?)null;
                return this;
            }

            public void Serialize(Serializer writer)
            {
                writer.Write(Version);
                // The code is stored masked, like a password.
                writer.WritePassword(ActivationCode);
                writer.Write(Activated);
                writer.Write(ExpiryDate.HasValue);
                if (ExpiryDate.HasValue)
                    writer.Write(ExpiryDate.Value);
            }
        }
    }
}
