// Stand-in for the outside docking library, which cannot be had: a plain tab control and its pages.
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    public class C1DockingTab : TabControl
    {
    }

    public class C1DockingTabPage : TabPage
    {
        /// <summary>Brings the page to the front of its tab.</summary>
        public new void Show()
        {
            base.Show();
            TabControl tab = Parent as TabControl;
            if (tab != null)
                tab.SelectedTab = this;
        }
    }
}
