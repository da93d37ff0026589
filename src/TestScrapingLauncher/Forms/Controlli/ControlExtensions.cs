/*
 * Computes a control's position relative to the top-left corner of its form's outer window, title
 * bar and border included, by adding the non-client offset and each enclosing container's
 * Location.
 */
using System.Drawing;
using System.Windows.Forms;


namespace TestScrapingLauncher.Forms.Controlli
{
    public static class ControlExtensions
    {
        public static Point GetPositionInForm(this Control ctrl)
        {
            Point position = ctrl.Location;
            Control parent = ctrl.Parent;
            Form container = ctrl.FindForm();

            Rectangle rect = container.RectangleToScreen(container.ClientRectangle);

            int dy = rect.Top - container.Top;    // height of title bar
            int dx = rect.Left - container.Left;  // width of left border

            position.Offset(dx, dy);

            

            // Climbs containers up to the form; a control at (10,20) in a panel at (5,5) on a form
            // with an 8-pixel border and 30-pixel title bar gives (23,55).
            while (!(parent is Form))
            {
                position.Offset(parent.Location.X, parent.Location.Y);
                parent = parent.Parent;
            }
            return position;
        }
    }
}
