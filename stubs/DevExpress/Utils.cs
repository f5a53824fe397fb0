// Stand-in for the commercial UI control suite (DevExpress), built on Windows Forms.
// Appearance, tooltips, text-editor context menu items and the look-and-feel token.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>Colours and text alignment of an editor; each setter is applied to the owning control.</summary>
    public class AppearanceObject
    {
        readonly Control m_Owner;
        Color m_ForeColor = Color.Empty, m_BackColor = Color.Empty;

        internal AppearanceObject(Control owner)
        {
            m_Owner = owner;
            TextOptions = new TextOptions(owner);
        }

        public Color ForeColor
        {
            get => m_ForeColor;
            set { m_ForeColor = value; if (m_Owner != null) m_Owner.ForeColor = value; }
        }

        public Color BackColor
        {
            get => m_BackColor;
            set { m_BackColor = value; if (m_Owner != null) m_Owner.BackColor = value; }
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        readonly Control m_Owner;
        HorzAlignment m_HAlignment;
        internal TextOptions(Control owner) { m_Owner = owner; }

        public HorzAlignment HAlignment
        {
            get => m_HAlignment;
            set
            {
                m_HAlignment = value;
                var align = value == HorzAlignment.Far ? HorizontalAlignment.Right : value == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                if (m_Owner is TextBox text) text.TextAlign = align;
                else if (m_Owner is UpDownBase upDown) upDown.TextAlign = align;
            }
        }
    }

    /// <summary>Shows the SuperTip of controls as plain Windows Forms tooltips.</summary>
    public class ToolTipController : Component
    {
        internal static readonly ToolTipController Default = new ToolTipController();
        readonly ToolTip m_ToolTip = new ToolTip { ShowAlways = true };

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        public int AutoPopDelay { get => m_ToolTip.AutoPopDelay; set => m_ToolTip.AutoPopDelay = value; }
        public bool KeepWhileHovered { get; set; }

        /// <summary>Binds a control's SuperTip to the controller given (or the default one).</summary>
        internal static void Bind(Control control, SuperToolTip tip, ToolTipController controller)
        {
            Default.m_ToolTip.SetToolTip(control, null);
            (controller ?? Default).m_ToolTip.SetToolTip(control, tip?.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_ToolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();
        public override string ToString() => string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text));
    }

    public class ToolTipItem
    {
        public string Text { get; set; }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>An item of an editor's context menu. Click is raised with the item as sender.</summary>
    public class DXMenuItem
    {
        public DXMenuItem() : this(string.Empty) { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }

        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool BeginGroup { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public event EventHandler Click;

        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);

        /// <summary>The Windows Forms item shown for this menu item.</summary>
        internal virtual ToolStripMenuItem CreateToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption) { Enabled = Enabled };
            item.Click += (s, e) => OnClick();
            return item;
        }

        /// <summary>Fills a Windows Forms menu from items, a separator before each BeginGroup item.</summary>
        internal static void Fill(ToolStripItemCollection target, IEnumerable<DXMenuItem> items)
        {
            foreach (var item in items)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(item.CreateToolStripItem());
            }
        }
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }

        /// <summary>The child items, shown as a sub-menu.</summary>
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();

        internal override ToolStripMenuItem CreateToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption) { Enabled = Enabled };
            Fill(item.DropDownItems, Items);
            return item;
        }
    }

    /// <summary>The whole context menu of an editor; its Items are the top-level entries.</summary>
    public class DXPopupMenu : DXSubMenuItem
    {
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Look-and-feel token passed to message boxes; carries no settings.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
    }
}
