// Stand-in per Telerik UI for WinForms (non servito qui): l'esportazione di una RadGridView in un file .xlsx,
// scritto con NPOI. Un foglio con l'intestazione delle colonne visibili (tranne i pulsanti) e una riga per ogni
// riga della griglia, con numeri, date e valori sì/no come tali.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Telerik.WinControls.UI;

namespace Telerik.WinControls.Export
{
    /// <summary>
    /// Empty in this stub, and RunExport ignores the renderer passed to it; in Telerik the renderer
    /// is what writes the workbook, while here NPOI writes the file directly.
    /// </summary>
    public class SpreadExportRenderer
    {
    }

    public class GridViewSpreadExport
    {
        private readonly RadGridView _griglia;

        public GridViewSpreadExport(RadGridView pGriglia)
        {
            _griglia = pGriglia;
        }

        public void RunExport(string pFileName, SpreadExportRenderer pRenderer)
        {
            List<GridViewDataColumn> colonne = _griglia.Columns.Where(x => x.IsVisible && !(x is GridViewCommandColumn)).ToList();
            var cartella = new XSSFWorkbook();
            ISheet foglio = cartella.CreateSheet("Sheet1");
            ICellStyle stileData = cartella.CreateCellStyle();
            stileData.DataFormat = cartella.CreateDataFormat().GetFormat("dd/mm/yyyy hh:mm");
            ICellStyle stileIntestazione = cartella.CreateCellStyle();
            IFont grassetto = cartella.CreateFont();
            grassetto.IsBold = true;
            stileIntestazione.SetFont(grassetto);

            IRow intestazione = foglio.CreateRow(0);
            for (int c = 0; c < colonne.Count; c++)
            {
                ICell cella = intestazione.CreateCell(c);
                cella.SetCellValue(colonne[c].HeaderText);
                cella.CellStyle = stileIntestazione;
                foglio.SetColumnWidth(c, Math.Min(255, Math.Max(8, colonne[c].Width / 7)) * 256);
            }

            int r = 1;
            foreach (GridViewRowInfo riga in _griglia.Rows)
            {
                IRow rigaFoglio = foglio.CreateRow(r++);
                for (int c = 0; c < colonne.Count; c++)
                {
                    ScriviValore(rigaFoglio.CreateCell(c), riga.Cells[colonne[c].Index].Value, stileData);
                }
            }

            using (FileStream file = File.Create(pFileName))
            {
                cartella.Write(file);
            }
        }

        private static void ScriviValore(ICell pCella, object pValore, ICellStyle pStileData)
        {
            switch (pValore)
            {
                case null:
                case Image _:
                    break;
                case DateTime data:
                    if (data != DateTime.MinValue)
                    {
                        pCella.SetCellValue(data);
                        pCella.CellStyle = pStileData;
                    }
                    break;
                case bool vero:
                    pCella.SetCellValue(vero);
                    break;
                case decimal _:
                case double _:
                case float _:
                case int _:
                case long _:
                case short _:
                    pCella.SetCellValue(Convert.ToDouble(pValore));
                    break;
                default:
                    pCella.SetCellValue(pValore.ToString());
                    break;
            }
        }
    }
}
