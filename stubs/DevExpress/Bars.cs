// Stand-in for the commercial UI control suite (DevExpress), built on Windows Forms.
// Bar manager and popup menus of bar items, shown as a ContextMenuStrip.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        /// <summary>The item clicked.</summary>
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    /// <summary>A menu command: Caption is its text, Enabled/Tag as usual; ItemClick is raised when
    /// it is clicked in a popup menu.</summary>
    public class BarItem : Component
    {
        public string Caption { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarManager Manager { get; set; }
        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; manager?.Items.Add(this); }
    }

    /// <summary>One entry of a popup menu showing an item.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public string Caption => Item.Caption;
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        /// <summary>Adds a link to the item and returns it.</summary>
        public BarItemLink Add(BarItem item) { var link = new BarItemLink(item); Add(link); return link; }
    }

    /// <summary>A link set at design time (turned into an ItemLinks entry as soon as it is added).</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        readonly PopupMenu m_Menu;
        internal LinksInfo(PopupMenu menu) { m_Menu = menu; }

        public void AddRange(LinkPersistInfo[] infos) { foreach (var info in infos) Add(info); }

        protected override void InsertItem(int index, LinkPersistInfo info)
        {
            base.InsertItem(index, info);
            m_Menu.ItemLinks.Add(info.Item).BeginGroup = info.BeginGroup;
        }
    }

    /// <summary>Holds the bar items of a form (Items); links are always ready, so ForceLinkCreate does nothing.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { Items = new BarManagerItems(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public BarManagerItems Items { get; }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public void ForceLinkCreate() { }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarManagerItems : Collection<BarItem>
    {
        readonly BarManager m_Manager;
        internal BarManagerItems(BarManager manager) { m_Manager = manager; }

        public void AddRange(BarItem[] items) { foreach (var item in items) Add(item); }

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Manager = m_Manager;
            if (item.Id >= m_Manager.MaxItemId) m_Manager.MaxItemId = item.Id + 1;
        }
    }

    /// <summary>Empty docking strip of the bar manager (the stand-in has no toolbars).</summary>
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    /// <summary>Popup menu of bar items. ShowPopup raises BeforePopup (it may cancel), then shows the
    /// ItemLinks (Caption, Enabled, BeginGroup as separator) as a context menu at the screen point.
    /// A click raises the item's ItemClick, then this menu's ItemClick, both with e.Item.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        readonly ContextMenuStrip m_Strip = new ContextMenuStrip();

        public PopupMenu() { LinksPersistInfo = new LinksInfo(this); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }

        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public LinksInfo LinksPersistInfo { get; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public event CancelEventHandler BeforePopup;
        public event ItemClickEventHandler ItemClick;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(BarItem[] items) { foreach (var item in items) AddItem(item); }
        public void ClearLinks() => ItemLinks.Clear();

        public void ShowPopup(Point screenPoint)
        {
            var cancel = new CancelEventArgs();
            BeforePopup?.Invoke(this, cancel);
            if (cancel.Cancel) return;
            foreach (var old in m_Strip.Items.Cast<ToolStripItem>().ToArray()) old.Dispose();
            m_Strip.Items.Clear();
            foreach (var link in ItemLinks)
            {
                if (link.BeginGroup && m_Strip.Items.Count > 0) m_Strip.Items.Add(new ToolStripSeparator());
                var item = new ToolStripMenuItem(link.Item.Caption) { Enabled = link.Item.Enabled };
                item.Click += (s, e) => OnItemClick(link);
                m_Strip.Items.Add(item);
            }
            if (Manager?.Form != null) m_Strip.Font = Manager.Form.Font;
            if (m_Strip.Items.Count > 0) m_Strip.Show(screenPoint);
        }

        void OnItemClick(BarItemLink link)
        {
            var e = new ItemClickEventArgs(link.Item, link);
            link.Item.OnItemClick(e);
            ItemClick?.Invoke(this, e);
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_Strip.Dispose();
            base.Dispose(disposing);
        }
    }
}
