/*
 * WinForms and Telerik extension helpers. They run an action over every nested control, append
 * colored text to a RichTextBox, set image alignment on a RadButton and set up a RadDateTimePicker
 * for date-only entry with a mask.
 */
using SolteDex.Classi;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.UI.VirtualGrid;

namespace TestScrapingLauncher.Classi
{
    public static class CEstensioni
    {
        
        public static void ForAllControls(this Control parent, Action<Control> action)
        {
            foreach (Control c in parent.Controls)
            {
                // Depth-first: the action runs on a control before its children, and never on the
                // parent itself.
                action(c);
                ForAllControls(c, action);
            }
        }

        public static void AppendText(this RichTextBox box, string text, Color color)
        {
            // Moving the empty selection to the end makes the color apply only to the appended
            // text. Resetting it afterwards keeps later text in the box's normal color.
            box.SelectionStart = box.TextLength;
            box.SelectionLength = 0;

            box.SelectionColor = color;
            box.AppendText(text);
            box.SelectionColor = box.ForeColor;
        }

        public static void SetAllineamentoImmagine(this RadButton pElemento, System.Drawing.ContentAlignment pAllineamento)
        {
            // The second child of the button element is expected to be the image-and-text layout
            // panel. If it is a different type, only ImageAlignment is set.
            var imageAndTextLayout = pElemento.ButtonElement.Children[1] as Telerik.WinControls.Layouts.ImageAndTextLayoutPanel;

            pElemento.ImageAlignment = pAllineamento;
                
            if (imageAndTextLayout != null)
            {
                imageAndTextLayout.Alignment = pAllineamento;
            }
            
        }

        public static void Configura(this RadDateTimePicker pDateTimePicker, string pMask = "dd/MM/yyyy")
        {
            pDateTimePicker.DateTimePickerElement.TextBoxElement.MaskType = Telerik.WinControls.UI.MaskType.FreeFormDateTime;
            pDateTimePicker.Format = DateTimePickerFormat.Custom;
            pDateTimePicker.CustomFormat = pMask;
            // Clearing the text leaves the picker showing no date until the user enters one.
            pDateTimePicker.Text = "";

            (pDateTimePicker.DateTimePickerElement.CurrentBehavior as RadDateTimePickerCalendar).ShowTimePicker = false;
            (pDateTimePicker.DateTimePickerElement.CurrentBehavior as RadDateTimePickerCalendar).DropDownMinSize = new Size(300, 250);
            (pDateTimePicker.DateTimePickerElement.CurrentBehavior as RadDateTimePickerCalendar).Calendar.HeaderNavigationMode = Telerik.WinControls.UI.HeaderNavigationMode.MonthYear;
        }
    }
}
