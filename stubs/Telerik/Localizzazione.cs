// Stand-in per Telerik UI for WinForms (non servito qui): il fornitore dei testi della griglia. RadGridView prende
// da RadGridLocalizationProvider.CurrentProvider i testi che mostra (nessun dato, menu, errori di valore), quindi
// una sottoclasse installata come CurrentProvider (CTelerikGridLocalization) ne cambia la lingua.
namespace Telerik.WinControls.UI.Localization
{
    public class RadGridLocalizationProvider
    {
        private static readonly Dictionary<string, string> TestiPredefiniti = new Dictionary<string, string>
        {
            { "NoDataText", "No data to display" },
            { "CopyMenuItem", "Copy" },
            { "BestFitMenuItem", "Best Fit" },
            { "PleaseSetValidCellValue", "Please set a valid cell value" },
            { "AddNewRowString", "Click here to add a new row" },
        };

        public static RadGridLocalizationProvider CurrentProvider { get; set; } = new RadGridLocalizationProvider();

        public virtual string GetLocalizedString(string id)
        {
            return TestiPredefiniti.TryGetValue(id, out string testo) ? testo : "";
        }
    }
}

// Spazi di nomi che alcuni file importano senza usarne alcun tipo: qui esistono soltanto.
namespace Telerik.Licensing { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.Themes { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.UI.VirtualGrid { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.UI.Export { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.UI.Data { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.RichTextEditor.UI.ExportImport.Docx.Schema { internal static class SpazioDiNomi { } }
namespace Telerik.WinControls.Documents.FormatProviders.Xml { internal static class SpazioDiNomi { } }
