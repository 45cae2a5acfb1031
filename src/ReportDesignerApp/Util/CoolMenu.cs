namespace ReportDesignerApp.Util
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Collections;
	using System.IO;
	using System.Reflection;

	//================================================================
	/// <summary>
	/// Delegate used for <see cref="CoolMenu.MenuClick"/> events.
	/// </summary>
	public delegate void CoolMenuClickEventHandler(object sender, CoolMenuClickEventArgs e);

	/// <summary>
	/// Event argument class for <see cref="CoolMenu.MenuClick"/> events.
	/// </summary>
	public class CoolMenuClickEventArgs : EventArgs
	{
		public readonly MenuItem MenuItem;
		public readonly ToolBarButton ToolBarButton;
		internal CoolMenuClickEventArgs(MenuItem item, ToolBarButton button) 
		{
			MenuItem = item;
			ToolBarButton = button;
		}
	}

	//================================================================
	/// <summary>
	/// Draws menus using the same styles used by VS.NET. In order to do that,
	/// menus need to be "merged" with toolbars -- meaning they need to have
	/// the same buttons and have them in the same order.
	/// 
	/// You can do that manually or use the <see cref="CoolMenu"/> helper class.
	/// To use <see cref="CoolMenu"/>, just add <see cref="MainMenu"/> and <see cref="ToolBar"/>
	/// objects to your form and call <see cref="CoolMenu.Attach"/>.
	/// </summary>
	public class CoolMenu : Component
	{
		//--------
		// types
		protected enum ItemState { Normal, Selected, Disabled };

		//--------
		// constants
		private const int _szSpace = 4;
		private const int _szShortcut = 15;
		private int _szIcon = SystemInformation.SmallIconSize.Height + 6;
		private const string _szMinWidth = "XXXXXXXXXXXX";

		//--------
		// fields
		protected Menu _menu;
		protected Hashtable _menuMap;
		protected MRUList _mru;
		protected static Font _font;
		protected static StringFormat _sf;
		protected static Bitmap _checkImg;
		protected static Bitmap _radioImg;
		protected static Brush _textBrush, _menuBrush, _backBrush, 
		_lineBrush, _disBrush, _selBrush, _chkBrush;

		//--------
		// events
		public event CoolMenuClickEventHandler MenuClick;

		//--------
		// object model
		/// <summary>
		/// Initializes a new <see cref="CoolMenu"/> object. 
		/// </summary>
		public CoolMenu()
		{
			InitializeMenu();
		}
		/// <summary>
		/// Initializes a new <see cref="CoolMenu"/> object. 
		/// </summary>
		public CoolMenu(Menu menu)
		{
			InitializeMenu();
			Attach(menu);
		}
		/// <summary>
		/// Initializes a new <see cref="CoolMenu"/> object. 
		/// </summary>
		public CoolMenu(Menu menu, Control parent)
		{
			InitializeMenu();
			Attach(menu, parent);
		}

		/// <summary>
		/// Gets or sets the <see cref="Menu"/> attached to this <see cref="CoolMenu"/> object. 
		/// </summary>
		public Menu Menu
		{
			get { return _menu; }
			// The setter passes no parent, so the map is rebuilt from the menu's own form, if it
			// has one.
			set { Attach(value, null); }
		}

		/// <summary>
		/// Gets a reference to the Most Recently Used files list.
		/// You should call <see cref="SetMRUMenu"/> before using this property.
		/// The MRU files are automatically persisted.
		/// 
		/// Set <see cref="MRUList.MaxCount"/> to change the number of items on the list.
		/// </summary>
		public MRUList MRUList
		{
			get { return _mru; }
		}

		//--------
		// implementation
		/// <summary>
		/// Attaches this <see cref="CoolMenu"/> object to a <see cref="Menu"/> control.
		/// </summary>
		/// <param name="menu"><see cref="Menu"/> to attach to.</param>
		public void Attach(Menu menu)
		{
			Attach(menu, null, null);
		}

		/// <summary>
		/// Attaches this <see cref="CoolMenu"/> object to a <see cref="Menu"/> control.
		/// </summary>
		/// <param name="menu"><see cref="Menu"/> to attach to.</param>
		/// <param name="parent"><see cref="Control"/> that contains the menus and toolbars.</param>
		public void Attach(Menu menu, Control parent)
		{
			Attach(menu, parent, null);
		}

		/// <summary>
		/// Attaches this <see cref="CoolMenu"/> object to a <see cref="Menu"/> control.
		/// </summary>
		/// <param name="menu"><see cref="Menu"/> to attach to.</param>
		/// <param name="parent"><see cref="Control"/> that contains the menus and toolbars.</param>
		/// <param name="menuMap"><see cref="Hashtable"/> that maps <see cref="Menu"/> to <see cref="ToolBarButton"/>.</param>
		public void Attach(Menu menu, Control parent, Hashtable menuMap)
		{
			// detach from old menu
			Detach();

			// sanity
			if (menu == null)
			{
				// A null menu leaves this object detached.
				return;
			}

			// attach new menu
			AttachInternal(menu);

			// create menu map
			if (menuMap == null)
			{
				// if no parent, assume it's form (mainMenu can give us the list of controls)
				if (parent == null && menu is MainMenu)
				{
					// When no parent is given, the map is built from the controls of the form
					// hosting the MainMenu.
					parent = ((MainMenu)menu).GetForm();
				}

				// if we have a parent, create the map based on menu items and toolbar buttons
				if (parent != null)
				{
					menuMap = CreateMenuMap(parent, menu);
				}
			}

			// if we have a menu map, keep it
			_menu = menu;
			// The map may stay null; every reader of _menuMap checks for that.
			_menuMap = menuMap;
		}

		/// <summary>
		/// Removes owner-draw support for the menus attached to this
		/// <see cref="CoolMenu"/> object. After this has been executed, 
		/// the menu behavior will revert to the original.
		/// </summary>
		public void Detach()
		{
			if (_menu != null)
			{
				DetachInternal(_menu);
			}
			_menu = null;
			_menuMap = null;
		}

		/// <summary>
		/// Sets the <see cref="MenuItem"/> that will show the list of most 
		/// recently used files.
		/// </summary>
		/// <param name="mruMenu"><see cref="MenuItem"/> to use as a parent for MRU entries.</param>
		/// <param name="maxItems">Maximum number of files to keep on the MRU list.</param>
		public void SetMRUMenu(MenuItem mruMenu, int maxItems)
		{
			_mru = new MRUList(this, mruMenu, maxItems);
		}

		// ** implementation
		private void AttachInternal(Menu menu)
		{
			foreach (MenuItem mi in menu.MenuItems)
			{
				// hook menu event handlers
				mi.DrawItem += new DrawItemEventHandler(_drawMenuItem);
				mi.MeasureItem += new MeasureItemEventHandler(_measureMenuItem);
				mi.Popup += new EventHandler(_popupMenu);
				mi.Click += new EventHandler(_clickMenu);
				// Every nested item becomes owner-drawn through the recursion below.
				mi.OwnerDraw = true;

				// recurse into children
				AttachInternal(mi);
			}
		}

		private void DetachInternal(Menu menu)
		{
			foreach (MenuItem mi in menu.MenuItems)
			{
				// unhook menu event handlers
				mi.OwnerDraw = false;
				mi.DrawItem -= new DrawItemEventHandler(_drawMenuItem);
				mi.MeasureItem -= new MeasureItemEventHandler(_measureMenuItem);
				mi.Popup -= new EventHandler(_popupMenu);
				mi.Click -= new EventHandler(_clickMenu);

				// recurse into children
				DetachInternal(mi);
			}
		}

		// ** util
		internal void InitializeMenu()
		{
			// already initialized?
			if (_font != null)
			{
				return;
			}

			// init menu stuff 
			_font = SystemInformation.MenuFont;
			_sf = new StringFormat();
			_sf.LineAlignment = StringAlignment.Center;
			_textBrush  = SystemBrushes.FromSystemColor(SystemColors.MenuText);
			// Fonts, brushes and images are static and built once by the first instance. Later
			// instances reuse the system settings captured then.
			_menuBrush  = SystemBrushes.Control;
			_backBrush = BlendBrush(SystemColors.ControlLightLight, SystemColors.Menu, 80);
			_lineBrush = SystemBrushes.Highlight;
			_disBrush   = SystemBrushes.FromSystemColor(SystemColors.GrayText);
			_selBrush   = BlendBrush(SystemColors.ControlLightLight, SystemColors.Highlight, 70);
			_chkBrush = BlendBrush(SystemColors.ControlLightLight, SystemColors.Highlight, 40);

			// load images
			_checkImg = new Bitmap(GetResourceStream("MenuCheck.bmp"));
			_radioImg = new Bitmap(GetResourceStream("MenuRadio.bmp"));

			// set transparent colors
			_checkImg.MakeTransparent(Color.Red);
			// Red pixels in the check and radio images are drawn transparent.
			_radioImg.MakeTransparent(Color.Red);
		}

		// ** resources
		private Stream GetResourceStream(string name)
		{
			// get the parent assembly
			Assembly assy = Assembly.GetExecutingAssembly();
			
			// find the resource
			foreach (string s in assy.GetManifestResourceNames())
			{
				// The name is matched by suffix, so the namespace prefix of the manifest name does
				// not matter. The first match wins.
				if (s.EndsWith(name))
				{
					return assy.GetManifestResourceStream(s);
				}				
			}

			// not found...
			return null;
		}

		// ** menu events
		internal void _measureMenuItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem mi = sender as MenuItem;
			// Top-level MainMenu items get no icon column, no shortcut and no minimum width.
			bool isTop = mi.Parent is MainMenu;

			// if there's a shortcut, allow extra room to draw it
			bool showShortcut = false;
			string text = mi.Text;
			if (!isTop && mi.ShowShortcut && mi.Shortcut != Shortcut.None)
			{
				showShortcut = true;
				// The "XXXXX" padding leaves a gap between the text and the shortcut. The shortcut
				// is measured by its enum name, such as "CtrlS", although it is drawn as "Ctrl+S".
				text += "XXXXX" + mi.Shortcut.ToString();
			}

			// set item size
			e.ItemHeight = SystemInformation.MenuHeight + _szSpace;
			if (text == "-") // half size separators
			{
				// Separators get a third of the normal height. For example, a menu height of 19
				// plus 4 gives 23, which becomes 7.
				e.ItemHeight = e.ItemHeight / 3;	// looks better this way
			}
			if (!isTop && text.Length < _szMinWidth.Length)
			{
				// Sub-items shorter than 12 characters are measured as this string, so short items
				// never narrow the popup.
				text = _szMinWidth;	// make sub-menus of equal width
			}

			// get text size (including shortcut)
			StringFormat sf = new StringFormat();
			sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			// HotkeyPrefix.Show matches the drawing code, so '&' is measured as an underline and
			// not as a character.
			e.ItemWidth = (int)(e.Graphics.MeasureString(text, _font, new PointF(0, 0), sf).Width);
			sf.Dispose();

			// room for icons
			if (!isTop)
			{
				// Sub-items reserve the icon column plus spacing, matching the rectText offset in
				// _drawMenuItem.
				e.ItemWidth += _szIcon + _szSpace;
			}

			// room for extra text
			if (showShortcut)
			{
				e.ItemWidth += _szShortcut;
			}
		}

		internal void _drawMenuItem(object sender, DrawItemEventArgs e)
		{
			// convenient
			MenuItem mi = sender as MenuItem;
			Graphics g = e.Graphics;

			// figure out item state
			ItemState state = ItemState.Normal;
			if ((e.State & DrawItemState.Selected) != 0)
			{
				state = ItemState.Selected;
			}
			if (!mi.Enabled)
			{
				// Disabled overrides Selected.
				state = ItemState.Disabled;
			}

			// select appropriate brush/pen
			Brush textBrush = mi.Enabled ? _textBrush : _disBrush;

			// prepare alignment
			_sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			// _sf is static and shared, and an earlier draw may have left it Center or Far. Its
			// alignment is therefore reset on every draw.
			_sf.Alignment = StringAlignment.Near;

			// rectangles
			Rectangle bounds = e.Bounds;
			Rectangle rectIcon = bounds;
			rectIcon.Width = _szIcon;
			Rectangle rectText = bounds; 
			rectText.X += _szIcon + _szSpace;
			rectText.Width -= _szIcon + _szSpace;

			// top-level items work differently that sub-items
			if (mi.Parent is MainMenu)
			{
				// draw selected menu background
				if ((e.State & DrawItemState.Selected) != 0)
				{
					g.FillRectangle(_lineBrush, bounds);
					// Filling, then inflating inward by 1 and filling again, leaves a 1 px
					// highlight border.
					bounds.Inflate(-1, -1);
					g.FillRectangle(_menuBrush, bounds);
				}
				else if ((e.State & DrawItemState.HotLight) != 0)
				{
					g.FillRectangle(_lineBrush, bounds);
					bounds.Inflate(-1, -1);
					g.FillRectangle(_selBrush, bounds);
				}
				else
				{
					g.FillRectangle(_menuBrush, bounds);
				}

				// draw menu text
				_sf.Alignment = StringAlignment.Center;
				g.DrawString(mi.Text, _font, textBrush, e.Bounds, _sf);
			}
			else
			{
				// draw background and icon as indicated
				g.FillRectangle(_backBrush, bounds);
				g.FillRectangle(_menuBrush, rectIcon);

				// separators are easy
				if (mi.Text == "-")
				{
					// Separators are a 1 px line centred vertically, drawn across the text column
					// only.
					rectText.Y = (rectText.Top + rectText.Bottom) / 2 - 1;
					rectText.Height = 1;
					g.FillRectangle(_menuBrush, rectText);
					return;
				}

				// draw the item background
				if (state == ItemState.Selected)
				{
					g.FillRectangle(_lineBrush, bounds);
					bounds.Inflate(-1, -1);
					g.FillRectangle(_selBrush, bounds);
				}

				// draw a checkmark if the item is checked
				if (mi.Checked)
				{
					// draw the selected icon highlight
					rectIcon.Inflate(-1, -1);
					g.FillRectangle(_lineBrush, rectIcon);
					rectIcon.Inflate(-1, -1);
					g.FillRectangle(state == ItemState.Selected ? _chkBrush : _selBrush, rectIcon);

					// draw the check mark in the icon rectangle
					Image checkImg = mi.RadioCheck ? _radioImg : _checkImg;
					// The check mark is always drawn in Normal state, whatever the item state.
					DrawMenuImage(g, checkImg, rectIcon, ItemState.Normal);
				}
					// draw the icon in the icon rectangle (if we have ImageList)
				else
				{
					Image img = GetMenuImage(mi);
					if (img != null)
					{
						DrawMenuImage(g, img, rectIcon, state);
					}
				}

				// draw menu text
				g.DrawString(mi.Text, _font, textBrush, rectText, _sf);

				// draw menu shortcut
				if (mi.ShowShortcut && mi.Shortcut != Shortcut.None)
				{
					string sc = mi.Shortcut.ToString();
					// For example, "CtrlShiftS" becomes "Ctrl+Shift+S"; names without modifiers,
					// such as "F1", are unchanged.
					sc = sc.Replace("Shift", "Shift+");
					sc = sc.Replace("Ctrl", "Ctrl+");
					sc = sc.Replace("Alt", "Alt+");
					_sf.Alignment = StringAlignment.Far;
					// The right-aligned shortcut ends _szShortcut px short of the item's right
					// edge.
					rectText.Width -= _szShortcut;
					g.DrawString(sc, _font, textBrush, rectText, _sf);
				}
			}
		}

		private void _popupMenu(object sender, EventArgs e)
		{
			// update menu items to reflect corresponding toolbar buttons
			Menu m = sender as Menu;
			foreach (MenuItem mi in m.MenuItems)
			{
				// application-defined menus
				if (mi.MenuItems == null || mi.MenuItems.Count <= 0)
				{
					// polish UI: update menu-items to reflect tool-bar buttons
					if (_menuMap != null)
					{
						// Only leaf items are synced. Enabled and Checked are copied from the
						// mapped button each time the parent pops up.
						ToolBarButton tb = (ToolBarButton)_menuMap[mi];
						if (tb != null)
						{
							mi.Enabled = tb.Enabled;
							mi.Checked = tb.Pushed;
						}
					}
				}
			}
		}

		internal void _clickMenu(object sender, EventArgs e)
		{
			// update toolbar to reflect new state
			if (sender is MenuItem)
			{
				MenuItem mi = sender as MenuItem;
				ToolBarButton tb = _menuMap != null ? (ToolBarButton)_menuMap[mi] : null;
				if (tb != null && tb.Style == ToolBarButtonStyle.ToggleButton)
				{
					// Only toggle buttons flip. The next popup reads Pushed back into Checked,
					// which keeps the menu and the toolbar in step.
					tb.Pushed = !tb.Pushed;
				}

				// raise MenuClick event
				if (MenuClick != null)
				{
					MenuClick(this, new CoolMenuClickEventArgs(mi, tb));
				}
			}
		}

		// ** util
		// get the image that corresponds to a Menu (looks at ToolBarButton.ImageList)
		private Image GetMenuImage(Menu menu)
		{
			if (_menuMap != null && _menuMap.Contains(menu))
			{
				// get ToolBarButton
				ToolBarButton tb = (ToolBarButton)_menuMap[menu];
				// An ImageIndex of -1 means the button has no image.
				if (tb != null 
					&& tb.ImageIndex > -1 
					&& tb.Parent.ImageList != null)
				{
					// get Image
					ImageList il = tb.Parent.ImageList;
					return il.Images[tb.ImageIndex];
				}
			}

			// bummer
			return null;
		}

		// draw menu images (can use a checkmark image to draw the selected state)
		private static void DrawMenuImage(Graphics g, Image img, Rectangle rc, ItemState state)
		{
			// center icon
			int dx = (rc.Width - img.Width) / 2;
			int dy = (rc.Height - img.Height) / 2;
			rc.Offset(dx, dy);

			// draw icon as indicated
			switch (state)
			{
				case ItemState.Normal:
					g.DrawImageUnscaled(img, rc);
					break;
				case ItemState.Disabled:
					ControlPaint.DrawImageDisabled(g, img, rc.X, rc.Y, SystemColors.Control);
					break;
				case ItemState.Selected:
					// Selected draws a disabled shadow, then the image 1 px up-left, which makes
					// it look raised.
					ControlPaint.DrawImageDisabled(g, img, rc.X, rc.Y, SystemColors.Control);
					rc.Offset(-1, -1);
					g.DrawImageUnscaled(img, rc);
					break;
			}
		}

		// blend two colors
		private static SolidBrush BlendBrush(Color c1, Color c2, int pct)
		{
			int p0 = pct;
			int p1 = 100 - pct;
			// For example, pct 80 blending channels 255 and 200 gives (255*80 + 200*20)/100 = 244.
			c1 = Color.FromArgb(
				((c1.R * p0) + (c2.R * p1)) / 100,
				((c1.G * p0) + (c2.G * p1)) / 100,
				((c1.B * p0) + (c2.B * p1)) / 100);
			return new SolidBrush(c1);
		}

		// ** mapping menu items to toolbar buttons
		// when no map is passed to Attach, we can create one that maps
		// menu items to corresponding toolbar buttons
		private Hashtable CreateMenuMap(Control parent, Menu menu)
		{
			Hashtable menuMap = new Hashtable();
			AddMenuToMap(parent, menu, menuMap);
			return menuMap;
		}

		private void AddMenuToMap(Control parent, Menu menu, Hashtable map)
		{
			// if it's a MenuItem, map it to a corresponding toolbar button
			MenuItem mi = menu as MenuItem;
			if (mi != null)
			{
				string menuText = CleanString(mi.Text);
				// An exact match is searched across all toolbars first, so an exact match on a
				// later toolbar beats a partial match on an earlier one.
				ToolBarButton tb = FindButton(menuText, parent, true);
				if (tb == null)
				{
					tb = FindButton(menuText, parent, false);
				}

				// did we get it?
				if (tb != null)
				{
					map.Add(mi, tb);
				}
			}

			// now map submenus
			foreach (MenuItem subMenu in menu.MenuItems)
			{
				AddMenuToMap(parent, subMenu, map);
			}
		}

		private ToolBarButton FindButton(string text, Control parent, bool fullMatch)
		{
			// search direct children for toolbars
			ToolBarButton tb = null;
			foreach (Control c in parent.Controls)
			{
				// search toolbar for matching button
				ToolBar toolbar = c as ToolBar;
				if (toolbar != null)
				{
					// search this
					tb = FindButtonInToolbar(text, toolbar, fullMatch);
					if (tb != null)
					{
						return tb;
					}
				}

				// search one more level down
				tb = FindButton(text, c, fullMatch);
				if (tb != null)
				{
					return tb;
				}
			}

			// not found
			return null;
		}

		private ToolBarButton FindButtonInToolbar(
			string menuText, ToolBar tb, bool fullMatch)
		{
			foreach (ToolBarButton tbButton in tb.Buttons)
			{
				string toolText = CleanString(tbButton.ToolTipText);
				// Empty tooltips are skipped; otherwise IndexOf would match every menu text.
				if (toolText.Length > 0)
				{
					if (fullMatch && toolText == menuText)
					{
						return tbButton;
					}
					// Partial matches work in either direction; for example, the menu "save as"
					// matches the tooltip "save".
					if (!fullMatch && menuText.IndexOf(toolText) > -1)
					{
						return tbButton;
					}
					if (!fullMatch && toolText.IndexOf(menuText) > -1)
					{
						return tbButton;
					}
				}
			}

			// didn't find it
			return null;
		}

		private static string CleanString(string txt)
		{
			// For example, "&Open..." becomes "open".
			txt = txt.Replace("&", string.Empty);
			txt = txt.Replace("...", string.Empty);
			return txt.Trim().ToLower();
		}
	}
}
