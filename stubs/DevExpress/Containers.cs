// Stand-in for the commercial UI control suite (DevExpress), built on Windows Forms.
// Form, label, button, group/panel/splitter containers and the message box.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); }
        public FormIconOptions IconOptions { get; }
    }

    public class FormIconOptions
    {
        readonly Form m_Form;
        internal FormIconOptions(Form form) { m_Form = form; }
        public bool ShowIcon { get => m_Form.ShowIcon; set => m_Form.ShowIcon = value; }
    }

    /// <summary>Label; it sizes itself to its text unless AutoSizeMode is None (then it wraps).</summary>
    public class LabelControl : Label
    {
        LabelAutoSizeMode m_AutoSizeMode;
        public LabelControl() { AutoSize = true; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => m_AutoSizeMode;
            set { m_AutoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; }
        }
    }

    public class SimpleButton : Button
    {
        SuperToolTip m_SuperTip;
        ToolTipController m_ToolTipController;

        public SuperToolTip SuperTip
        {
            get => m_SuperTip;
            set { m_SuperTip = value; ToolTipController.Bind(this, m_SuperTip, m_ToolTipController); }
        }

        public ToolTipController ToolTipController
        {
            get => m_ToolTipController;
            set { m_ToolTipController = value; ToolTipController.Bind(this, m_SuperTip, m_ToolTipController); }
        }
    }

    /// <summary>Captioned group (Text is the caption).</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles m_BorderStyle;
        public PanelControl() { base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }

        public new BorderStyles BorderStyle
        {
            get => m_BorderStyle;
            set { m_BorderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitGroupPanel : PanelControl
    {
        public SplitGroupPanel() { BorderStyle = BorderStyles.NoBorder; }
    }

    /// <summary>Two panels with a draggable splitter between them. Horizontal (default) puts them
    /// side by side, otherwise Panel1 is on top. SplitterPosition is Panel1's width (or height).
    /// When the control is resized, FixedPanel keeps that panel's size; None keeps the proportion.</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        const int SplitterSize = 6;
        bool m_Horizontal = true;
        int m_Position = 100, m_LastTotal, m_DragOffset = -1;

        public SplitContainerControl()
        {
            Controls.Add(Panel1);
            Controls.Add(Panel2);
            Cursor = Cursors.VSplit;
            m_LastTotal = Total;
        }

        public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel();
        public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel();
        public SplitFixedPanel FixedPanel { get; set; } = SplitFixedPanel.Panel1;

        public bool Horizontal
        {
            get => m_Horizontal;
            set { m_Horizontal = value; m_LastTotal = Total; Cursor = value ? Cursors.VSplit : Cursors.HSplit; Arrange(); }
        }

        public int SplitterPosition
        {
            get => m_Position;
            set { m_Position = value; Arrange(); }
        }

        int Total => m_Horizontal ? ClientSize.Width : ClientSize.Height;

        protected override void OnResize(EventArgs e)
        {
            int total = Total;
            if (m_LastTotal > 0 && total > 0)
            {
                if (FixedPanel == SplitFixedPanel.Panel2) m_Position += total - m_LastTotal;
                else if (FixedPanel == SplitFixedPanel.None) m_Position = (int)((long)m_Position * total / m_LastTotal);
            }
            m_LastTotal = total;
            Arrange();
            base.OnResize(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Arrange();
        }

        /// <summary>Sizes the panels at once (also while layout is suspended), so that the designer
        /// places their anchored children against the final panel sizes.</summary>
        void Arrange()
        {
            var size = ClientSize;
            int position = Math.Max(0, Math.Min(m_Position, Total - SplitterSize));
            if (m_Horizontal)
            {
                Panel1.SetBounds(0, 0, position, size.Height);
                Panel2.SetBounds(position + SplitterSize, 0, Math.Max(0, size.Width - position - SplitterSize), size.Height);
            }
            else
            {
                Panel1.SetBounds(0, 0, size.Width, position);
                Panel2.SetBounds(0, position + SplitterSize, size.Width, Math.Max(0, size.Height - position - SplitterSize));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) m_DragOffset = (m_Horizontal ? e.X : e.Y) - m_Position;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_DragOffset >= 0) SplitterPosition = Math.Max(0, (m_Horizontal ? e.X : e.Y) - m_DragOffset);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_DragOffset = -1;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Message box: hands on to System.Windows.Forms.MessageBox and returns the user's answer.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => Show((IWin32Window)null, text, string.Empty);
        public static DialogResult Show(string text, string caption) => Show((IWin32Window)null, text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show((IWin32Window)null, text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show((IWin32Window)null, text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => Show((IWin32Window)null, text, caption, buttons, icon, defaultButton);

        public static DialogResult Show(IWin32Window owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            => owner == null ? MessageBox.Show(text, caption, buttons, icon, defaultButton) : MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);

        /// <summary>
        /// The lookAndFeel argument is ignored here and the box gets no owner; DevExpress uses it
        /// to skin the box.
        /// </summary>
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            => Show((IWin32Window)null, text, caption, buttons, icon, defaultButton);

        public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            => Show(owner, text, caption, buttons, icon, defaultButton);
    }
}
