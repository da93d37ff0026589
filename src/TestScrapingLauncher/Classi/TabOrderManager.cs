namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Riordina il tasto Tab dei controlli di un contenitore (e dei contenitori dentro) secondo la loro posizione sullo schermo
    /// </summary>
    public class TabOrderManager
    {
        /// <summary>AcrossFirst: per righe, da sinistra a destra e poi verso il basso</summary>
        public enum TabScheme
        {
            AcrossFirst
        }

        private readonly Control _contenitore;

        public TabOrderManager(Control pContenitore)
        {
            _contenitore = pContenitore;
        }

        public void SetTabOrder(TabScheme pSchema)
        {
            int indice = 0;
            // Controls are sorted by Top, then by Left, so controls on one row get tab stops from
            // left to right. ToList takes a snapshot before any TabIndex changes.
            foreach (Control controllo in _contenitore.Controls.Cast<Control>().OrderBy(c => c.Top).ThenBy(c => c.Left).ToList())
            {
                controllo.TabIndex = indice++;
                if (controllo.HasChildren)
                {
                    // Each child container numbers its own controls from zero, because TabIndex
                    // only orders controls within their parent.
                    new TabOrderManager(controllo).SetTabOrder(pSchema);
                }
            }
        }
    }
}
