using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GALRANIA.Email.Common
{
    /// <summary>
    /// Edits the Cc list: e-mail address → display name (may be empty). Add, change and remove
    /// entries; OK keeps the list, Cancel drops the changes.
    /// </summary>
    public class CcListSetupDialog : XtraForm
    {
        private readonly ListBox lstCc = new ListBox();
        private readonly TextEdit txtAddress = new TextEdit();
        private readonly TextEdit txtDisplayName = new TextEdit();
        /// <summary>
        /// Keyed by address, so one address appears once; the list box shows the entries in this
        /// list's sort order.
        /// </summary>
        private SortedList<string, string> m_Cc = new SortedList<string, string>();

        public CcListSetupDialog()
        {
            Text = "Cc";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 300);

            lstCc.SetBounds(12, 12, 436, 160);
            lstCc.SelectedIndexChanged += lstCc_SelectedIndexChanged;
            Controls.Add(lstCc);
            AddLabel("Address:", 186);
            txtAddress.SetBounds(110, 183, 338, 20);
            Controls.Add(txtAddress);
            AddLabel("Display name:", 212);
            txtDisplayName.SetBounds(110, 209, 338, 20);
            Controls.Add(txtDisplayName);

            AddButton("Add", 12, btnAdd_Click);
            AddButton("Change", 98, btnChange_Click);
            AddButton("Remove", 184, btnRemove_Click);
            // As AcceptButton, Enter in either text box closes the dialog with OK instead of
            // adding the entry.
            AcceptButton = AddButton("OK", 282, (sender, e) => DialogResult = DialogResult.OK);
            CancelButton = AddButton("Cancel", 368, (sender, e) => DialogResult = DialogResult.Cancel);
        }

        /// <summary>
        /// The list shown; the setter takes a copy, so Cancel leaves the caller's list as it was.
        /// </summary>
        public SortedList<string, string> Cc
        {
            // Returns the working copy, which holds the edits whatever the dialog result; only the
            // caller's own list is spared by Cancel.
            get => m_Cc;
            set
            {
                // A null value throws here. The copy sorts with the default string comparer,
                // whatever comparer the caller's list had.
                m_Cc = new SortedList<string, string>(value);
                RefreshList();
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var address = txtAddress.Text.Trim();
            if (string.IsNullOrEmpty(address))
            {
                XtraMessageBox.Show("Please provide an e-mail address.", Text);
                return;
            }
            // The indexer adds a new address or replaces the display name of one already listed,
            // so no duplicate key arises.
            m_Cc[address] = txtDisplayName.Text.Trim();
            RefreshList();
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            if (0 > lstCc.SelectedIndex)
                return;
            // The selected entry is removed and the text boxes' entry is added, so a changed
            // address takes a new key and sort position.
            m_Cc.RemoveAt(lstCc.SelectedIndex);
            btnAdd_Click(sender, e);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (0 > lstCc.SelectedIndex)
                return;
            m_Cc.RemoveAt(lstCc.SelectedIndex);
            RefreshList();
        }

        private void lstCc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (0 > lstCc.SelectedIndex)
                return;
            // The list box index equals the SortedList index because RefreshList adds the items in
            // key order.
            txtAddress.Text = m_Cc.Keys[lstCc.SelectedIndex];
            txtDisplayName.Text = m_Cc.Values[lstCc.SelectedIndex];
        }

        private void RefreshList()
        {
            lstCc.Items.Clear();
            foreach (var pair in m_Cc)
                lstCc.Items.Add(string.IsNullOrEmpty(pair.Value) ? pair.Key : pair.Key + ", " + pair.Value);
        }

        private void AddLabel(string text, int top)
        {
            Controls.Add(new LabelControl { Text = text, Location = new Point(12, top) });
        }

        private SimpleButton AddButton(string text, int left, EventHandler click)
        {
            var button = new SimpleButton { Text = text, Bounds = new Rectangle(left, 262, 80, 26) };
            button.Click += click;
            Controls.Add(button);
            return button;
        }
    }
}
