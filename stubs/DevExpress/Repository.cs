// Stand-in for the commercial UI control suite (DevExpress), built on Windows Forms.
// Editor settings ("Properties" of each editor), editor buttons, list items and menu events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric }

    public class MaskProperties
    {
        public string EditMask { get; set; } = string.Empty;
        public MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo }
    public enum TextEditStyles { Standard, DisableTextEditor }
    public enum BorderStyles { Default, NoBorder }

    /// <summary>A button of a button editor; the stand-in draws its own drop-down buttons, so this is kept only.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Combo) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
    }

    /// <summary>The items of a ComboBoxEdit: arbitrary objects shown by ToString().</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        readonly ComboBox.ObjectCollection m_Items;
        internal ComboBoxItemCollection(ComboBox.ObjectCollection items) { m_Items = items; }

        public int Count => m_Items.Count;
        public object this[int index] { get => m_Items[index]; set => m_Items[index] = value; }
        public int Add(object item) => m_Items.Add(item);
        public void AddRange(IEnumerable items) { foreach (var o in items) m_Items.Add(o); }
        public void Clear() => m_Items.Clear();
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    /// <summary>An item of a CheckedComboBoxEdit. CheckState is its checked state (read and set).</summary>
    public class CheckedListBoxItem
    {
        CheckState m_CheckState;
        internal Action Changed;

        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; m_CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }

        public object Value { get; set; }
        public string Description { get; set; }

        public CheckState CheckState
        {
            get => m_CheckState;
            set { if (m_CheckState == value) return; m_CheckState = value; Changed?.Invoke(); }
        }

        public override string ToString() => Description ?? Value?.ToString() ?? string.Empty;
    }

    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        internal Action Changed;

        public void AddRange(CheckedListBoxItem[] items) { foreach (var i in items) Add(i); }

        protected override void InsertItem(int index, CheckedListBoxItem item)
        {
            base.InsertItem(index, item);
            item.Changed = () => Changed?.Invoke();
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed = null;
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (var item in this) item.Changed = null;
            base.ClearItems();
            Changed?.Invoke();
        }
    }

    public delegate void BeforeShowMenuEventHandler(object sender, BeforeShowMenuEventArgs e);

    /// <summary>Raised before a text editor shows its context menu. Menu is the same object on every
    /// right-click of that editor, so items added once stay in it.</summary>
    public class BeforeShowMenuEventArgs : EventArgs
    {
        public BeforeShowMenuEventArgs(DXPopupMenu menu, Point point) { Menu = menu; Point = point; }
        public DXPopupMenu Menu { get; }
        public Point Point { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of one editor. Setters are applied to the owning Windows Forms control.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        internal readonly Control Owner;
        int m_InitCount;

        internal RepositoryItem(Control owner)
        {
            Owner = owner;
            Appearance = new AppearanceObject(owner);
        }

        public AppearanceObject Appearance { get; }
        public BorderStyles BorderStyle { get; set; }
        public bool AllowFocused { get; set; } = true;

        /// <summary>True between BeginInit and EndInit; editors raise no EditValueChanged then.</summary>
        internal bool IsLoading => m_InitCount > 0;
        public void BeginInit() => m_InitCount++;
        public void EndInit() { if (m_InitCount > 0) m_InitCount--; }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        bool m_ReadOnly;
        char m_PasswordChar;

        internal RepositoryItemTextEdit(Control owner) : base(owner) { }

        public MaskProperties Mask { get; } = new MaskProperties();

        public bool ReadOnly
        {
            get => m_ReadOnly;
            set { m_ReadOnly = value; if (Owner is TextBoxBase text) text.ReadOnly = value; else if (Owner is UpDownBase upDown) upDown.ReadOnly = value; }
        }

        public char PasswordChar
        {
            get => m_PasswordChar;
            set { m_PasswordChar = value; if (Owner is TextBox text) text.PasswordChar = value; }
        }

        /// <summary>Raised before the text editor's context menu opens (sender is the editor).</summary>
        public event BeforeShowMenuEventHandler BeforeShowMenu;
        internal void RaiseBeforeShowMenu(BeforeShowMenuEventArgs e) => BeforeShowMenu?.Invoke(Owner, e);
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        internal RepositoryItemMemoEdit(Control owner) : base(owner) { }

        public ScrollBars ScrollBars
        {
            get => ((TextBox)Owner).ScrollBars;
            set => ((TextBox)Owner).ScrollBars = value;
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles m_TextEditStyle;

        internal RepositoryItemButtonEdit(Control owner) : base(owner) { }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        /// <summary>DisableTextEditor makes a combo box a pick-only list.</summary>
        public TextEditStyles TextEditStyle
        {
            get => m_TextEditStyle;
            set
            {
                m_TextEditStyle = value;
                if (Owner is ComboBox combo)
                    combo.DropDownStyle = value == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        internal RepositoryItemComboBox(ComboBox owner) : base(owner) { Items = new ComboBoxItemCollection(owner.Items); }

        public ComboBoxItemCollection Items { get; }
        public int DropDownRows { get => ((ComboBox)Owner).MaxDropDownItems; set => ((ComboBox)Owner).MaxDropDownItems = value; }
        public bool Sorted { get => ((ComboBox)Owner).Sorted; set => ((ComboBox)Owner).Sorted = value; }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
        internal RepositoryItemCheckedComboBoxEdit(Control owner) : base(owner) { }

        /// <summary>The items; each item's CheckState tells and sets whether it is checked.</summary>
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public bool SelectAllItemVisible { get; set; } = true;
        public bool ShowAllItemVisible { get; set; } = true;
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal m_MinValue, m_MaxValue;
        internal RepositoryItemSpinEdit(Control owner) : base(owner) { }

        /// <summary>Lower limit; the limits apply only while MinValue &lt; MaxValue.</summary>
        public decimal MinValue { get => m_MinValue; set { m_MinValue = value; ((SpinEdit)Owner).ApplyLimits(); } }
        public decimal MaxValue { get => m_MaxValue; set { m_MaxValue = value; ((SpinEdit)Owner).ApplyLimits(); } }
    }

    public class RepositoryItemColorEdit : RepositoryItemButtonEdit
    {
        internal RepositoryItemColorEdit(Control owner) : base(owner) { }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        internal RepositoryItemCheckEdit(Control owner) : base(owner) { }

        /// <summary>The text shown beside the check box.</summary>
        public string Caption { get => Owner.Text; set => Owner.Text = value; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        ContentAlignment m_PictureAlignment = ContentAlignment.MiddleCenter;
        internal RepositoryItemPictureEdit(PictureBox owner) : base(owner) { owner.SizeMode = PictureBoxSizeMode.CenterImage; }

        /// <summary>MiddleCenter centres the picture; any other value draws it from the top-left corner.</summary>
        public ContentAlignment PictureAlignment
        {
            get => m_PictureAlignment;
            set
            {
                m_PictureAlignment = value;
                ((PictureBox)Owner).SizeMode = value == ContentAlignment.MiddleCenter ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.Normal;
            }
        }
    }
}
