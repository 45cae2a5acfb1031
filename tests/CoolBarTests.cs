/*
 * Checks that a CoolBar holding two ToolBars gives each toolbar its own grip buttons after
 * EndInit, and that a mouse-up on the bar ends a grip drag.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ReportDesignerApp.Util;
using Xunit;

public class CoolBarTests
{
    [Fact]
    public void EachToolbarGetsItsOwnGrips_AndReleasingTheMouseEndsTheDrag()
    {
        using (Form form = new Form())
        {
            CoolBar bar = new CoolBar { Dock = DockStyle.Top };
            ToolBar one = new ToolBar(), two = new ToolBar();
            one.Buttons.Add("A");
            two.Buttons.Add("B");
            bar.Controls.Add(one);
            bar.Controls.Add(two);
            form.Controls.Add(bar);
            form.Show();
            bar.EndInit();
            // Each toolbar has two buttons after EndInit although only one was added. Four
            // distinct objects means no button is shared between the toolbars.
            Assert.Equal(4, new[] { one.Buttons[0], one.Buttons[1], two.Buttons[0], two.Buttons[1] }.Distinct().Count());

            Point at = two.Location;
            Ui.Mouse(two, "OnMouseMove", 0, 1);
            Ui.Mouse(two, "OnMouseDown", 0, 1);
            // After the mouse-up, the move to x 300 must leave two where it was.
            Ui.Mouse(bar, "OnMouseUp", 1, 1);
            Ui.Mouse(bar, "OnMouseMove", 300, 1);
            Assert.Equal(at, two.Location);
        }
    }
}
