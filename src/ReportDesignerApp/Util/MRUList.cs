namespace ReportDesignerApp.Util
{
    using System;
    using System.Windows.Forms;
    using System.Collections;

    /// <summary>
    /// MRUList stores and maintains a list of the most recently used files.
    /// 
    /// To use it, create a MRUList object and call its Add method whenever
    /// one of the most recent files is used. The MRUList keeps an updated
    /// list of the most recent files, and includes support for menus and
    /// persistence.
    /// </summary>
    public class MRUList
    {
        //--------
        // fields
        protected CoolMenu _cool;
        protected MenuItem _menu;
        protected ArrayList _list;
        protected int _max;

        //--------
        // mru object model
        public MRUList(CoolMenu mainMenu, MenuItem mruMenu, int maxItems)
        {
            _cool = mainMenu;
            _menu = mruMenu;
            _max = maxItems;
            _list = new ArrayList();
            // Load replaces the empty list and rebuilds the menu, so mruMenu must not be null.
            Load();
        }

        /// <summary>
        /// Gets the <see cref="ArrayList"/> with the most recently used files. 
        /// </summary>
        public ArrayList Items
        {
            get { return _list; }
        }

        /// <summary>
        /// Gets or sets the maximum number of items on the list. 
        /// </summary>
        public int MaxCount
        {
            get { return _max; }
            set
            {
                // Negative or unchanged values are ignored. Shrinking drops the oldest entries,
                // then updates the menu and the store.
                if (value < 0 || value == _max)
                {
                    return;
                }
                _max = value;
                while (_list.Count > value)
                {
                    _list.RemoveAt(_list.Count - 1);
                }
                UpdateMenu();
                Save();
            }
        }

        /// <summary>
        /// Saves the MRU list to persistent store.
        /// </summary>
        public void Save()
        {
            // Save and Load use the same "recentfiles" key.
            AppSettings.SaveList("recentfiles", _list);
        }

        /// <summary>
        /// Loads the MRU list from persistent store.
        /// </summary>
        public void Load()
        {
            _list = AppSettings.LoadList("recentfiles");
            UpdateMenu();
        }

        /// <summary>
        /// Adds a file to the MRU list.
        /// This is the main MRUList operation. Most software will need to call Add
        /// only to update the list.
        /// </summary>
        /// <param name="fileName">Name of the file to add to the list.</param>
        public void Add(string fileName)
        {
            // normalize
            fileName = fileName.ToLower();

            // maintain the list
            int index = _list.IndexOf(fileName);
            // Names are lowercased, so matching ignores case. A name already present moves to the
            // front and is not duplicated.
            if (index > -1)
            {
                _list.RemoveAt(index);
            }
            _list.Insert(0, fileName);

            // trim off excess items
            while (_list.Count > _max)
            {
                // The oldest entries drop off the end. For example, with MaxCount 4 and 4 entries,
                // adding a fifth removes the last one.
                _list.RemoveAt(_list.Count - 1);
            }

            // update menu and persistent store
            UpdateMenu();
            Save();
        }

        /// <summary>
        /// Removes a file from the MRU list.
        /// </summary>
        /// <param name="fileName">Name of the file to remove from the list.</param>
        public void Remove(string fileName)
        {
            // normalize
            fileName = fileName.ToLower();

            // remove from list
            int index = _list.IndexOf(fileName);
            if (index < 0)
            {
                return;
            }

            // update menu and persistent store
            _list.RemoveAt(index);
            UpdateMenu();
            Save();
        }

        // ** implementation
        // update the MRU menu to reflect the file list
        private void UpdateMenu()
        {
            // The menu is rebuilt from scratch each time, so the numbers follow the list order.
            _menu.MenuItems.Clear();
            if (_list != null)
            {
                foreach (string file in _list)
                {
                    AddFileToMenu(file, true);
                }
            }
            if (_menu.MenuItems.Count == 0)
            {
                // The "(none)" placeholder has no Click handler.
                AddFileToMenu("(none)", false);
            }
        }

        // add one item to the MRU menu
        private void AddFileToMenu(string fileName, bool isFile)
        {
            // create the menu for this file
            MenuItem mi;
            if (isFile)
            {
                // Numbers start at 1 and the '&' makes the digit the mnemonic. For example, "&1
                // c:\reports\a.xml".
                int count = _menu.MenuItems.Count + 1;
                mi = new MenuItem(string.Format("&{0} {1}", count, fileName.ToLower()));
                // File entries go through CoolMenu._clickMenu, which raises MenuClick only when
                // that CoolMenu has a map.
                mi.Click += new EventHandler(_cool._clickMenu);
            }
            else
            {
                mi = new MenuItem(fileName);
            }
            mi.DrawItem += new DrawItemEventHandler(_cool._drawMenuItem);
            mi.MeasureItem += new MeasureItemEventHandler(_cool._measureMenuItem);
            mi.OwnerDraw = true;
            _menu.MenuItems.Add(mi);
        }
    }
}
