using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Controlli
{
    /// <summary>
    /// Pulsante dei comandi di Caronte: l'icona alternativa SvgImagePos e lo stato OperazioneConcessa, che lascia il pulsante
    /// cliccabile (i gestori lo leggono e rinunciano) ma lo mostra spento quando l'operazione non è concessa
    /// </summary>
    public class TMaxRadButton : RadButton
    {
        /// <summary>
        /// Starts granted, so _coloreTesto is only read after a switch to false has stored the real
        /// text colour.
        /// </summary>
        private bool _operazioneConcessa = true;
        private Color _coloreTesto;

        public RadSvgImage SvgImagePos { get; set; }

        public bool OperazioneConcessa
        {
            get { return _operazioneConcessa; }
            set
            {
                // The early return matters: a second false would store GrayText as the colour to
                // bring back.
                if (value == _operazioneConcessa)
                {
                    return;
                }
                if (!value)
                {
                    _coloreTesto = ForeColor;
                }
                _operazioneConcessa = value;
                ForeColor = value ? _coloreTesto : SystemColors.GrayText;
            }
        }
    }

    /// <summary>Lo stesso pulsante con il nome del marchio DalriNix (barra dei comandi di FrmIniziale)</summary>
    public class DalriNixRadButton : TMaxRadButton
    {
    }
}
