using System;

namespace GALRANIA.Common
{
    /// <summary>
    /// An export connector of the second-connector list, shown by its name.
    /// </summary>
    internal class ConnectorInfo
    {
        internal readonly Guid Guid;
        private readonly string m_Name;

        internal ConnectorInfo(Guid guid, string name)
        {
            Guid = guid;
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
