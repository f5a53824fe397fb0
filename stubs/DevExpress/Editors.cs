// Stand-in for the commercial UI control suite (DevExpress), built on Windows Forms.
// Data editors: each is the matching Windows Forms control plus the suite's members.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Single-line text editor on a TextBox. EditValue is the text; EditValueChanged follows
    /// TextChanged. Right-click shows a context menu that Properties.BeforeShowMenu can extend.</summary>
    public class TextEdit : TextBox
    {
        readonly ContextMenuStrip m_Strip = new ContextMenuStrip();
        DXPopupMenu m_Menu;
        DXMenuItem m_Cut, m_Copy, m_Paste;

        public TextEdit()
        {
            Properties = CreateProperties();
            m_Strip.Opening += OnMenuOpening;
            ContextMenuStrip = m_Strip;
        }

        internal virtual RepositoryItemTextEdit CreateProperties() => new RepositoryItemTextEdit(this);

        public RepositoryItemTextEdit Properties { get; }

        public object EditValue
        {
            get => Text;
            // EditValue is never null here: null becomes an empty string, unlike DevExpress, where
            // it stays null.
            set => Text = value?.ToString() ?? string.Empty;
        }

        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Properties != null && !Properties.IsLoading) EditValueChanged?.Invoke(this, e);
        }

        protected override void WndProc(ref Message m)
        {
            // The context menu request is answered here, so the runtime's own text box menu never shows.
            const int WM_CONTEXTMENU = 0x007B;
            if (m.Msg == WM_CONTEXTMENU)
            {
                m_Strip.Show(Cursor.Position);
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // A numeric mask such as "#####" lets through digits only, at most one per mask character.
            var mask = Properties.Mask;
            if (mask.MaskType == MaskType.Numeric && !char.IsControl(e.KeyChar))
                e.Handled = !char.IsDigit(e.KeyChar) || (mask.EditMask.Length > 0 && TextLength - SelectionLength >= mask.EditMask.Length);
            base.OnKeyPress(e);
        }

        /// <summary>Builds the menu once (Cut, Copy, Paste, Select All), lets BeforeShowMenu add to it,
        /// then shows it as a Windows Forms context menu.</summary>
        void OnMenuOpening(object sender, CancelEventArgs e)
        {
            m_Strip.Font = Font;
            if (m_Menu == null)
            {
                m_Menu = new DXPopupMenu();
                m_Menu.Items.Add(m_Cut = new DXMenuItem("Cu&t", (s, a) => Cut()));
                m_Menu.Items.Add(m_Copy = new DXMenuItem("&Copy", (s, a) => Copy()));
                m_Menu.Items.Add(m_Paste = new DXMenuItem("&Paste", (s, a) => Paste()));
                m_Menu.Items.Add(new DXMenuItem("Select &All", (s, a) => SelectAll()) { BeginGroup = true });
            }
            m_Cut.Enabled = !ReadOnly && SelectionLength > 0;
            m_Copy.Enabled = SelectionLength > 0 && PasswordChar == '\0';
            m_Paste.Enabled = !ReadOnly;
            Properties.RaiseBeforeShowMenu(new BeforeShowMenuEventArgs(m_Menu, PointToClient(Cursor.Position)));
            foreach (var item in m_Strip.Items.Cast<ToolStripItem>().ToArray()) item.Dispose();
            m_Strip.Items.Clear();
            DXMenuItem.Fill(m_Strip.Items, m_Menu.Items);
            e.Cancel = m_Strip.Items.Count == 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_Strip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Multi-line text editor (word wrap, vertical scroll bar, Enter makes a new line).</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            WordWrap = true;
            ScrollBars = ScrollBars.Vertical;
        }

        internal override RepositoryItemTextEdit CreateProperties() => new RepositoryItemMemoEdit(this);
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
    }

    /// <summary>Combo box on a ComboBox; items are any objects shown by ToString(). With
    /// TextEditStyle DisableTextEditor it is a pick-only list, and Text set to a value that is not an
    /// item is still kept (Text and EditValue return it) though nothing is selected.</summary>
    public class ComboBoxEdit : ComboBox
    {
        string m_UnlistedText;
        object m_LastValue;

        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; }

        bool PickOnly => DropDownStyle == ComboBoxStyle.DropDownList;

        public override string Text
        {
            get
            {
                if (Properties == null) return base.Text;
                if (SelectedIndex >= 0) return GetItemText(SelectedItem);
                return PickOnly ? m_UnlistedText ?? string.Empty : base.Text;
            }
            set
            {
                if (Properties == null) { base.Text = value; return; }
                value = value ?? string.Empty;
                int index = -1;
                for (int i = 0; i < Items.Count && index < 0; i++)
                    if (GetItemText(Items[i]) == value) index = i;
                if (index >= 0)
                {
                    m_UnlistedText = null;
                    SelectedIndex = index;
                }
                else
                {
                    SelectedIndex = -1;
                    if (PickOnly) m_UnlistedText = value.Length == 0 ? null : value;
                    else base.Text = value;
                }
                CheckEditValue();
            }
        }

        public object EditValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : Text;
            set
            {
                int index = value == null ? -1 : Items.IndexOf(value);
                if (index >= 0) { m_UnlistedText = null; SelectedIndex = index; CheckEditValue(); }
                else Text = value?.ToString();
            }
        }

        public event EventHandler EditValueChanged;

        void CheckEditValue()
        {
            var value = EditValue;
            if (Equals(value, m_LastValue)) return;
            m_LastValue = value;
            if (!Properties.IsLoading) EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0) m_UnlistedText = null;
            base.OnSelectedIndexChanged(e);
            if (Properties != null) CheckEditValue();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Properties != null) CheckEditValue();
        }
    }

    /// <summary>Drop-down list of check boxes. Properties.Items[i].CheckState is each item's state;
    /// the box shows the checked items' texts joined by ", ". EditValue is the checked items' values
    /// joined by ", " (setting it checks exactly the items whose value is named).</summary>
    public class CheckedComboBoxEdit : Control
    {
        readonly TextBox m_Text = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
        readonly Button m_Button = new Button { Dock = DockStyle.Right, Width = 20, Text = "\u25BE", TabStop = false };
        readonly ContextMenuStrip m_DropDown = new ContextMenuStrip();
        string m_LastValue = string.Empty;

        public CheckedComboBoxEdit()
        {
            Properties = new RepositoryItemCheckedComboBoxEdit(this);
            Properties.Items.Changed = OnItemsChanged;
            Controls.Add(m_Text);
            Controls.Add(m_Button);
            Size = new Size(100, 20);
            m_Button.Click += (s, e) => ShowDropDown();
            m_Text.MouseDown += (s, e) => ShowDropDown();
            // Clicking an item toggles it and keeps the list open.
            m_DropDown.Closing += (s, e) => e.Cancel = e.CloseReason == ToolStripDropDownCloseReason.ItemClicked;
        }

        public RepositoryItemCheckedComboBoxEdit Properties { get; }

        public object EditValue
        {
            get => string.Join(", ", Properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Value?.ToString()));
            set
            {
                var names = (value?.ToString() ?? string.Empty).Split(',').Select(n => n.Trim()).ToList();
                foreach (var item in Properties.Items)
                    item.CheckState = names.Contains(item.Value?.ToString()) ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        public event EventHandler EditValueChanged;

        void OnItemsChanged()
        {
            m_Text.Text = string.Join(", ", Properties.Items.Where(i => i.CheckState == CheckState.Checked));
            var value = (string)EditValue;
            if (value == m_LastValue) return;
            m_LastValue = value;
            if (!Properties.IsLoading) EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void ShowDropDown()
        {
            if (!Enabled) return;
            foreach (var old in m_DropDown.Items.Cast<ToolStripItem>().ToArray()) old.Dispose();
            m_DropDown.Items.Clear();
            foreach (var listItem in Properties.Items)
            {
                var item = new ToolStripMenuItem(listItem.ToString()) { CheckOnClick = true, Checked = listItem.CheckState == CheckState.Checked };
                item.CheckedChanged += (s, e) => listItem.CheckState = item.Checked ? CheckState.Checked : CheckState.Unchecked;
                m_DropDown.Items.Add(item);
            }
            m_DropDown.MinimumSize = new Size(Width, 0);
            m_DropDown.Font = Font;
            if (m_DropDown.Items.Count > 0) m_DropDown.Show(this, new Point(0, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_DropDown.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Check box; Properties.Caption is its text.</summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new RepositoryItemCheckEdit(this); }
        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>Number editor on a NumericUpDown. Value is clamped to Properties.MinValue..MaxValue
    /// when MinValue &lt; MaxValue; otherwise it is not limited.</summary>
    public class SpinEdit : NumericUpDown
    {
        const decimal NoLimit = 999999999m;

        public SpinEdit()
        {
            Properties = new RepositoryItemSpinEdit(this);
            ApplyLimits();
        }

        public RepositoryItemSpinEdit Properties { get; }

        public new decimal Value
        {
            get => base.Value;
            set => base.Value = Math.Max(Minimum, Math.Min(Maximum, value));
        }

        public object EditValue
        {
            get => Value;
            set => Value = Convert.ToDecimal(value ?? 0m);
        }

        public event EventHandler EditValueChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (Properties != null && !Properties.IsLoading) EditValueChanged?.Invoke(this, e);
        }

        internal void ApplyLimits()
        {
            bool limited = Properties.MinValue < Properties.MaxValue;
            Maximum = NoLimit;
            Minimum = -NoLimit;
            Minimum = limited ? Properties.MinValue : -NoLimit;
            Maximum = limited ? Properties.MaxValue : NoLimit;
        }
    }

    /// <summary>Colour editor: a swatch, the colour's name and a button opening a ColorDialog.
    /// Color (and EditValue) is the colour; Color.Empty shows an empty box.</summary>
    public class ColorEdit : Control
    {
        readonly Panel m_Swatch = new Panel { Dock = DockStyle.Left, Width = 24, BorderStyle = BorderStyle.FixedSingle };
        readonly TextBox m_Text = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
        readonly Button m_Button = new Button { Dock = DockStyle.Right, Width = 24, Text = "...", TabStop = false };
        Color m_Color = Color.Empty;

        public ColorEdit()
        {
            Properties = new RepositoryItemColorEdit(this);
            Controls.Add(m_Text);
            Controls.Add(m_Swatch);
            Controls.Add(m_Button);
            Size = new Size(100, 20);
            m_Button.Click += (s, e) => PickColor();
            m_Swatch.Click += (s, e) => PickColor();
            m_Text.DoubleClick += (s, e) => PickColor();
            ShowColor();
        }

        public RepositoryItemColorEdit Properties { get; }

        public Color Color
        {
            get => m_Color;
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                ShowColor();
                if (!Properties.IsLoading) EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object EditValue
        {
            get => m_Color;
            set => Color = value is Color c ? c : Color.Empty;
        }

        public event EventHandler EditValueChanged;

        void ShowColor()
        {
            m_Swatch.BackColor = m_Color.IsEmpty ? SystemColors.Window : Color.FromArgb(255, m_Color);
            m_Text.Text = m_Color.IsEmpty ? string.Empty : m_Color.IsNamedColor ? m_Color.Name : $"{m_Color.R}, {m_Color.G}, {m_Color.B}";
        }

        void PickColor()
        {
            using (var dialog = new ColorDialog { Color = m_Color.IsEmpty ? Color.Black : m_Color, FullOpen = true })
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    Color = dialog.Color;
        }
    }

    /// <summary>Picture on a PictureBox; EditValue is the Image shown.</summary>
    public class PictureEdit : PictureBox
    {
        SuperToolTip m_SuperTip;
        ToolTipController m_ToolTipController;

        public PictureEdit() { Properties = new RepositoryItemPictureEdit(this); }

        public RepositoryItemPictureEdit Properties { get; }

        public object EditValue
        {
            get => Image;
            set => Image = value as Image;
        }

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
}
