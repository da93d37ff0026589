/*
 * Plain data holders for cadastral details. CCompletaDatiCatastali carries building, stair and
 * cadastral identifiers, and CEdificioScala pairs a building and stair with coordinates and a
 * display label.
 */
namespace SolteDex.Classi
{
    public class CCompletaDatiCatastali
    {
        public string Palazzina { get; set; }
        public string Scala { get; set; }
        public string Sezione { get; set; }
        public string Foglio { get; set; }
        public string Particella { get; set; }
        public string EstensioneParticella { get; set; }
    }

    public class CEdificioScala
    {
        public string Edificio { get; set; } = "";
        public string Scala { get; set; } = "";

        private string _coordinateChiave;

        public string CoordinateChiave
        {
            get => _coordinateChiave;

            set => _coordinateChiave = value;
        }
        public CCoordinateCatasto Coordinate { get; set; }

        public string EdificioScala
        {
            get
            {
                // Builds the label from the two parts, e.g. Edificio "A" and Scala "2" give
                // "Edificio A / Scala 2".
                return "Edificio " + Edificio + " / Scala " + Scala;
            }
        }
    }
}
