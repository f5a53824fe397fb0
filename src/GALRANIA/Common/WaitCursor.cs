using System;
using System.Windows.Forms;

namespace GALRANIA.Common
{
    /// <summary>
    /// Shows the wait cursor on a control until disposed.
    /// </summary>
    internal class WaitCursor : IDisposable
    {
        private readonly Control m_Control;
        private readonly Cursor m_Cursor;

        internal WaitCursor(Control control)
        {
            m_Control = control;
            m_Cursor = control.Cursor;
            control.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            m_Control.Cursor = m_Cursor;
        }
    }
}
