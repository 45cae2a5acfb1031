namespace ReportDesignerApp.Util
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Collections;

	/// <summary>
	/// CoolBar allows you to convert a regular <see cref="Panel"/> control into
	/// one with a dockable toolbar with the same appearance as the one in VS.NET
	/// (no "drag lines", avoids flicker). To use it, add toolbar controls to the
	/// panel, then invoke EndInit.
	/// </summary>
	public class CoolBar : Panel, ISupportInitialize
	{
		public void BeginInit()
		{
		}
		public void EndInit()
		{
			Initialize();
		}

		private void Initialize()
		{
			// enumerate child controls, look for toolbars
			_childList = new ArrayList();
			// One static grip button holds the Separator style of the grips. Each toolbar gets two
			// grip buttons of its own in that style, the marker used below to recognise toolbars
			// that already have their grip pair.
			if (_btnGrip == null)
			{
				_btnGrip = new ToolBarButton();
				_btnGrip.Style = ToolBarButtonStyle.Separator;
			}
			foreach (Control ctl in Controls)
			{
				ToolBar tb = ctl as ToolBar;
				if (tb != null)
				{
					// to re-create the desired layout, we insert two separators 
					// at the beginning of each toolbar:
					// 
					// index  style         appearance            width
					// -------------------------------------------------
					//    0    separator    regular drag bar      6 px
					//    1    separator    expanded drag bar     ~30px
					//
					// when a toolbar is dragged, we show the second separator
					// causing it to resize and look like a selected drag bar.
					if (tb.Buttons.Count < 2 || tb.Buttons[0].Style != _btnGrip.Style || tb.Buttons[1].Style != _btnGrip.Style)
					{
						// Insert only when the first two buttons are not both separators. This
						// way, calling EndInit again does not stack extra grips.
						tb.Buttons.Insert(0, new ToolBarButton { Style = _btnGrip.Style });
						tb.Buttons.Insert(1, new ToolBarButton { Style = _btnGrip.Style });
					}

					// create a child descriptor
					_childList.Add(new CoolBarChild(tb, tb.Location));

					// re-wire TB to allow dragging (cursor turns from Hand to SizeAll when over first separator)
					tb.MouseDown -= new MouseEventHandler(toolBar_MouseDown);
					tb.MouseMove -= new MouseEventHandler(toolBar_MouseMove);
					tb.MouseLeave -= new EventHandler(toolBar_MouseLeave);
					// The handlers are removed before they are added, so re-running Initialize
					// never wires a toolbar twice.
					tb.MouseDown += new MouseEventHandler(toolBar_MouseDown);
					tb.MouseMove += new MouseEventHandler(toolBar_MouseMove);
					tb.MouseLeave += new EventHandler(toolBar_MouseLeave);
				}
			}

			// and adjust the layout
			AdjustLayout();
		}
		public void AdjustLayout()
		{
			// (-1,-1) is only applied to the toolbar being dragged. When nothing is dragged, this
			// just re-packs the rows.
			AdjustLayout(new Point(-1,-1));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragging != null)
			{
				// A move with no button pressed means the button was released, which ends the
				// drag.
				if (e.Button == MouseButtons.None)
				{
					_dragging = null;
					Cursor = Cursors.Default;
					AdjustLayout();
				}
				else
				{
					// The drop point is raised by a third of the dragged toolbar's height. For
					// example, a 27 px toolbar is placed 9 px above the cursor.
					Point newLoc = new Point(e.X, e.Y - _dragging.Height / 3);	// YMMV
					// Re-layout only after a move of more than _szTolerance (5) px on either axis.
					// For example, going from (10,10) to (14,12) does nothing.
					if (Math.Abs(newLoc.X - _lastPoint.X) > _szTolerance || Math.Abs(newLoc.Y - _lastPoint.Y) > _szTolerance)
					{
						AdjustLayout(newLoc);
						_lastPoint = newLoc;
					}
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing the button ends the drag, and the layout hides the expanded drag bar again.
			if (_dragging != null)
			{
				_dragging = null;
				Cursor = Cursors.Default;
				AdjustLayout();
			}
			base.OnMouseUp(e);
		}

		private void toolBar_MouseDown(object sender, MouseEventArgs e)
		{
			Control ctl = sender as Control;
			// The cursor is SizeAll only while over the first separator (set in
			// toolBar_MouseMove), so a drag can start only from the grip.
			if (ctl != null && ctl.Cursor == Cursors.SizeAll)
			{
				ctl.Cursor = Cursors.Default;
				ctl.BringToFront();
				ctl.Parent.Cursor = Cursors.SizeAll;
				// The panel takes capture, so later moves reach OnMouseMove in panel coordinates
				// until the button is released.
				ctl.Parent.Capture = true;
				_dragging = ctl;
			}
		}
		private void toolBar_MouseMove(object sender, MouseEventArgs e)
		{
			// check shape of cursor (track when over separator)
			ToolBar tb = sender as ToolBar;
			if (tb!=null && tb.Buttons.Count > 0 && tb.Buttons[0].Style == ToolBarButtonStyle.Separator)
			{
				Cursor cursor = e.X <= tb.Buttons[0].Rectangle.Right ? Cursors.SizeAll : Cursors.Default;
				if (tb.Cursor != cursor)
				{
					tb.Cursor = cursor;
				}
			}
		}
		private void toolBar_MouseLeave(object sender, EventArgs e)
		{
			Control ctl = sender as Control;
			if (ctl != null)
			{
				Cursor cursor = Cursors.Default;
				if (ctl.Cursor != cursor)
				{
					ctl.Cursor = cursor;
				}
			}
		}
		private void AdjustLayout(Point newLoc)
		{
			// There is nothing to lay out before EndInit has run or when the panel holds no
			// toolbars.
			if (_childList == null || _childList.Count == 0)
			{
				return;
			}
	
			// check left boundary
			if (newLoc.X < 0)
			{
				newLoc.X = 0;
			}

			// prepare toolbars to lay out vertically
			foreach (CoolBarChild child in _childList)
			{
				ToolBar tb = child._ctl as ToolBar;
				if (tb.Visible)
				{
					// select the separator we should show (first or second)
					tb.Buttons[1].Visible = tb == _dragging;
					child._newBand = true;

					// ... and the toolbar position
					if (tb == _dragging)
					{
						// Each visible toolbar starts as the first of its own row; the wrap pass
						// below clears the flag where it can share a row.
						child._loc = newLoc;
					}

					// resize toolbar to match content: loop from the end until we 
					// find a visible button and set toolbar width accordingly.
					// (this gets rid of trailing blank areas at the end of the
					// toolbars that cause them to wrap when docked)
					int cx = 0;
					// The loop stops at the first visible button from the end. Width is that
					// button's right edge plus _szExtraWidth. For example, right edge 180 gives
					// width 185; with no visible button the width is 5.
					for (int i = tb.Buttons.Count - 1; i >= 0 && cx == 0; i--)
					{
						if (tb.Buttons[i].Visible)
						{
							cx = tb.Buttons[i].Rectangle.Right;
						}
					}
					cx += _szExtraWidth;
					if (tb.Width != cx) 
					{
						tb.Width = cx;
					}

					// so we can move it and so its border fits snugly
					if (tb.Dock != DockStyle.None)
					{
						tb.Dock = DockStyle.None;
					}

					// allow vertical resizing (just in case)
					if (!tb.AutoSize)
					{
						tb.AutoSize = true;
					}

					// but keep it from wrapping
					if (tb.Wrappable)
					{
						tb.Wrappable = false;
					}
				}
			}

			// sort by position
			_childList.Sort();

			// wrap toolbars as appropriate
			CoolBarChild child0 = (CoolBarChild)_childList[0];
			// All bands get the height of the first toolbar after sorting. For example, a 26 px
			// first toolbar with 3 bands makes the panel 78 px tall.
			int cyTotal = child0._ctl.Height;
			for (int i = 1; i < _childList.Count; i++)
			{
				child0 = (CoolBarChild)_childList[i];
				if (child0.Visible)
				{
					// access this toolbar's info
					Point pt0 = new Point(child0.Left, child0.Right);
					bool bNeedNewLine0 = false;

					// find matching info for previous toolbars
					Point pt1 = new Point(int.MaxValue, int.MinValue);
					// pt1 accumulates the left/right extent of earlier toolbars and resets at each
					// band start, so it ends up covering only the last row.
					for (int j = 0; j < i; j++)
					{
						CoolBarChild child1 = (CoolBarChild)_childList[j];
						if (child1.Visible)
						{
							// if it's the first of a new row, init
							if (child1._newBand)
							{
								pt1 = new Point(int.MaxValue, int.MinValue);
							}

							// coalesce range
							pt1.X = Math.Min(pt1.X, child1.Left);
							pt1.Y = Math.Max(pt1.Y, child1.Right);

							// check for overlapping rows
							if (child0.Left >= child1.Left && child0.Left < child1.Right
								|| child1.Left >= child0.Left && child1.Left < child0.Right)
							{
								bNeedNewLine0 = true;
							}
						}
					}

					// fit rows together whenever possible
					if (bNeedNewLine0 && pt0.X < pt1.Y && pt1.Y - pt0.X < 20)
					{
						// When an overlapping toolbar starts less than 20 px before the end of the
						// row, it is pushed right to join the row. For example, a row ending at
						// 210 and a toolbar at 195 moves the toolbar to 210.
						child0.Left = pt1.Y;
						pt0 = new Point(child0.Left, child0.Right);
					}

					// new toolbar does not fit between old ones
					if (!bNeedNewLine0 || pt0.X >= pt1.Y || pt0.Y <= pt1.X)
					{
						// The toolbar shares the previous row when it overlaps nothing, or lies
						// wholly right or wholly left of that row's range.
						child0._newBand = false;
					}
				}
			}

			// reposition toolbars
			int iBand = 0;
			for (int i = 0; i < _childList.Count; i++)
			{
				child0 = (CoolBarChild)_childList[i];
				if (child0.Visible)
				{
					// start a new band (row) if we have to
					if (i>0 && child0._newBand)
					{
						iBand++;
					}
					// Y always comes from the band index; X keeps the stored or dragged position.
					child0._loc.Y = iBand * cyTotal;

					// and move toolbar
					if (child0._ctl.Location != child0._loc)
					{
						child0._ctl.Location = child0._loc;
					}
				}

			}

			// adjust size of panel to fit toolbars
			cyTotal *= iBand+1;
			if (Height != cyTotal)
			{
				Height = cyTotal;
			}
		}

		//--------
		private const int _szTolerance = 5;
		private const int _szExtraWidth = 5; 
		static private ToolBarButton _btnGrip;
		private Control _dragging;
		private ArrayList _childList;
		private Point _lastPoint;
	}

	// store toolbar information
	internal class CoolBarChild : IComparable
	{
		internal Control _ctl;
		internal Point _loc;
		internal bool _newBand;
		public CoolBarChild(Control ctl, Point loc)
		{
			_ctl = ctl;
			_loc = loc;
			_newBand = true;
		}
		public bool Visible
		{
			get { return _ctl.Visible; }
		}
		public int Left
		{
			get { return _loc.X; }
			set { _loc.X = value; }
		}
		public int Right
		{
			get { return _loc.X + _ctl.Width; }
		}

		// CoolBarChildren need to order
		public int CompareTo(object o)
		{
			CoolBarChild that = o as CoolBarChild;
			if (that == null)
			{
				return 0;
			}
			// Order by Y, then by X, so that rows are processed top to bottom and left to right. A
			// non-CoolBarChild compares equal.
			int cmp = _loc.Y - that._loc.Y;
			if (cmp != 0)
			{
				return cmp;
			}
			cmp = _loc.X - that._loc.X;
			return cmp;
		}
	}
}
