// Stand-in for the outside ribbon library, which cannot be had: a plain ribbon, each tab a page and each
// group's items on a tool strip. Items raise the ribbon's RibbonEvent as a user works them, and can be
// worked from code the same way (PerformClick, PerformDropDown, PerformKey, PerformPick).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Ribbon
{
    public enum RibbonEventType { Click, DropDown, ChangeCommitted, ChangeCanceled }

    public class RibbonEventArgs : EventArgs
    {
        public RibbonEventArgs(RibbonItem item, RibbonEventType eventType)
        {
            Item = item;
            EventType = eventType;
        }

        public RibbonItem Item { get; private set; }
        public RibbonEventType EventType { get; private set; }
    }

    /// <summary>
    /// An empty form in this stub, unlike the library's C1RibbonForm, which draws an Office-style
    /// window frame and caption that the ribbon can blend into.
    /// </summary>
    public class C1RibbonForm : Form
    {
    }

    public class C1Ribbon : TabControl
    {
        public C1Ribbon()
        {
            Dock = DockStyle.Top;
            Height = 90;
        }

        public event EventHandler<RibbonEventArgs> RibbonEvent;

        internal void OnRibbonEvent(RibbonItem item, RibbonEventType type)
        {
            if (RibbonEvent != null)
                RibbonEvent(this, new RibbonEventArgs(item, type));
        }
    }

    public class RibbonTab : TabPage
    {
        private readonly FlowLayoutPanel _groups = new FlowLayoutPanel { Dock = DockStyle.Fill };

        public RibbonTab(string text)
        {
            Text = text;
            Controls.Add(_groups);
        }

        public Control.ControlCollection Groups
        {
            get { return _groups.Controls; }
        }
    }

    /// <summary>A tool strip that starts with the group's name.</summary>
    public class RibbonGroup : ToolStrip
    {
        public RibbonGroup(string text)
        {
            Text = text;
            GripStyle = ToolStripGripStyle.Hidden;
            Dock = DockStyle.None;
            base.Items.Add(new ToolStripLabel(text) { ForeColor = SystemColors.GrayText });
            Items = new RibbonItemCollection(this, base.Items);
        }

        public new RibbonItemCollection Items { get; private set; }
    }

    public class RibbonItemCollection : IEnumerable<RibbonItem>
    {
        private readonly Component _owner;
        private readonly ToolStripItemCollection _strip;
        private readonly List<RibbonItem> _items = new List<RibbonItem>();

        internal RibbonItemCollection(Component owner, ToolStripItemCollection strip)
        {
            _owner = owner;
            _strip = strip;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public RibbonItem this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(RibbonItem item)
        {
            item.Parent = _owner;
            _items.Add(item);
            _strip.Add(item.Item);
        }

        public void Clear()
        {
            foreach (RibbonItem item in _items)
                _strip.Remove(item.Item);
            _items.Clear();
        }

        public IEnumerator<RibbonItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public abstract class RibbonItem : Component
    {
        internal readonly ToolStripItem Item;

        protected RibbonItem(ToolStripItem item)
        {
            Item = item;
        }

        public string Text
        {
            get { return Item.Text; }
            set { Item.Text = value; }
        }

        public object Tag { get; set; }

        /// <summary>The group or menu that holds the item.</summary>
        public Component Parent { get; internal set; }

        public bool Enabled
        {
            get { return Item.Enabled; }
            set { Item.Enabled = value; }
        }

        public bool Visible
        {
            get { return Item.Available; }
            set { Item.Available = value; }
        }

        /// <summary>Clicks the item as a user would: a disabled item takes no click.</summary>
        public void PerformClick()
        {
            if (Enabled)
                OnPerformClick();
        }

        internal virtual void OnPerformClick()
        {
            Item.PerformClick();
        }

        private C1Ribbon Ribbon
        {
            get
            {
                RibbonItem parent = Parent as RibbonItem;
                if (parent != null)
                    return parent.Ribbon;
                Control c = Parent as Control;
                while (c != null && !(c is C1Ribbon))
                    c = c.Parent;
                return (C1Ribbon)c;
            }
        }

        internal void Raise(RibbonEventType type)
        {
            C1Ribbon ribbon = Ribbon;
            if (ribbon != null)
                ribbon.OnRibbonEvent(this, type);
        }
    }

    public class RibbonButton : RibbonItem
    {
        public RibbonButton() : this((string)null)
        {
        }

        public RibbonButton(string text) : this(new ToolStripButton(text))
        {
        }

        internal RibbonButton(ToolStripItem item) : base(item)
        {
            item.Click += delegate { Raise(RibbonEventType.Click); };
        }
    }

    /// <summary>Flips Pressed on each click, before the click is raised.</summary>
    public class RibbonToggleButton : RibbonButton
    {
        public RibbonToggleButton(string text) : base(new ToolStripButton(text) { CheckOnClick = true })
        {
        }

        public bool Pressed
        {
            get { return ((ToolStripButton)Item).Checked; }
            set { ((ToolStripButton)Item).Checked = value; }
        }
    }

    /// <summary>An item with a drop-down of items; DropDown is raised before they are shown.</summary>
    public abstract class RibbonDropDownBase : RibbonItem
    {
        protected RibbonDropDownBase(ToolStripDropDownItem item) : base(item)
        {
            Items = new RibbonItemCollection(this, item.DropDownItems);
            item.DropDownOpening += delegate { Raise(RibbonEventType.DropDown); };
        }

        public RibbonItemCollection Items { get; private set; }

        /// <summary>Opens the drop-down as a user's click on the arrow would, closing it first if it is open.</summary>
        public void PerformDropDown()
        {
            ((ToolStripDropDownItem)Item).HideDropDown();
            ((ToolStripDropDownItem)Item).ShowDropDown();
        }
    }

    public class RibbonMenu : RibbonDropDownBase
    {
        public RibbonMenu(string text) : base(new ToolStripDropDownButton(text))
        {
        }
    }

    /// <summary>Its own click is a Click; its arrow raises DropDown, then shows the items.</summary>
    public class RibbonSplitButton : RibbonDropDownBase
    {
        public RibbonSplitButton(string text) : base(new ToolStripSplitButton(text))
        {
            ((ToolStripSplitButton)Item).ButtonClick += delegate { Raise(RibbonEventType.Click); };
        }

        internal override void OnPerformClick()
        {
            ((ToolStripSplitButton)Item).PerformButtonClick();
        }
    }

    /// <summary>A box whose Text is committed by Enter and cancelled by Esc.</summary>
    public abstract class RibbonEditBase : RibbonItem
    {
        protected RibbonEditBase(ToolStripControlHost item) : base(item)
        {
            item.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    e.SuppressKeyPress = true;
                    PerformKey(e.KeyCode);
                }
            };
        }

        public void PerformKey(Keys key)
        {
            if (key == Keys.Enter)
                Raise(RibbonEventType.ChangeCommitted);
            else if (key == Keys.Escape)
                Raise(RibbonEventType.ChangeCanceled);
        }
    }

    /// <summary>Picking an item commits it.</summary>
    public class RibbonComboBox : RibbonEditBase
    {
        public RibbonComboBox() : base(new ToolStripComboBox())
        {
            Combo.SelectionChangeCommitted += delegate
            {
                Text = (string)Combo.SelectedItem;
                Raise(RibbonEventType.ChangeCommitted);
            };
        }

        private ComboBox Combo
        {
            get { return ((ToolStripComboBox)Item).ComboBox; }
        }

        public ComboBox.ObjectCollection Items
        {
            get { return Combo.Items; }
        }
    }

    public class RibbonTextBox : RibbonEditBase
    {
        public RibbonTextBox() : base(new Box())
        {
        }

        /// <summary>Mono lays a tool strip's text box out at no width; this one asks for 40 pixels.</summary>
        private class Box : ToolStripTextBox
        {
            public override Size GetPreferredSize(Size constrainingSize)
            {
                return new Size(40, base.GetPreferredSize(constrainingSize).Height);
            }
        }
    }

    /// <summary>A drop-down of colours; picking one sets Color and commits it.</summary>
    public class RibbonColorPicker : RibbonItem
    {
        private static readonly Color[] s_palette =
        {
            Color.Black, Color.White, Color.Gray, Color.Red, Color.Orange, Color.Yellow,
            Color.Green, Color.Blue, Color.Purple, Color.Transparent
        };
        private Color _color = Color.Black;

        public RibbonColorPicker(string text) : base(new ToolStripDropDownButton(text))
        {
            ToolStripDropDownButton button = (ToolStripDropDownButton)Item;
            foreach (Color c in s_palette)
            {
                Color color = c;
                button.DropDownItems.Add(c.Name, Swatch(c), delegate { PerformPick(color); });
            }
            button.DropDownItems.Add("More Colors...", null, delegate
            {
                using (ColorDialog dlg = new ColorDialog { Color = _color })
                    if (dlg.ShowDialog() == DialogResult.OK)
                        PerformPick(dlg.Color);
            });
            Color = _color;
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                Item.Image = Swatch(value);
            }
        }

        public void PerformPick(Color color)
        {
            Color = color;
            Raise(RibbonEventType.ChangeCommitted);
        }

        private static Image Swatch(Color c)
        {
            Bitmap b = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(b))
            using (Brush brush = new SolidBrush(c.A == 0 ? Color.White : c))
            {
                g.FillRectangle(brush, 0, 0, 15, 15);
                g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
            }
            return b;
        }
    }
}
