namespace SolteDex.Classi.Dati
{
    /// <summary>
    /// Lo stato di una DURC per un condominoproceso passa attraverso queste fasi:
    ///     MaiRichiesto -> codice 0
    ///     RichiestaNuova -> codice 1 (indica che la durc va richiesta)
    ///     RichiestaInLavorazione -> codice 10
    ///     RichiestaAnnullata -> codice 20
    ///     Scaduto -> codice 30
    ///     Valido  -> codice 40
    ///     FileMancante_Database -> codice 50
    ///     FileMancante_Fisicamente -> codice 60
    ///     NonEvadibile -> codice 70
    ///     Evaso -> codice 99
    /// </summary>
    public enum CStatoDurcFornitoreEnum : int
    {
        MaiRichiesto = 0,
        RichiestaNuova = 1,
        RichiestaInLavorazione = 10,
        RichiestaAnnullata = 20,
        Scaduto = 30,
        Valido = 40,
        FileMancante_Database = 50,
        FileMancante_Fisicamente = 60,
        NonEvadibile = 70,
        Evaso = 99,
        // altri nomi usati nei file
        daRichiedere = RichiestaNuova,
        /// <summary>
        /// These names are aliases with the same numeric values. Enum.Parse accepts them, but
        /// ToString of a shared value may return any of its names, so compare by value.
        /// </summary>
        NuovaRichiesta = RichiestaNuova,
        inAttesa = RichiestaInLavorazione,
        InLavorazione = RichiestaInLavorazione,
        Annullata = RichiestaAnnullata,
        VALIDO = Valido,
        NonPresente = NonEvadibile,
    }
}
