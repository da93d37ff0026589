using SolteDex.Classi;
using TestScrapingLauncher.Classi.Interfacce;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

public enum WizardDirectionEnum
{
    Avanti,
    Indietro
}

/// <summary>
/// Dato dell'esito di una pagina: la pagina verso cui proseguire (vuota: la decidono le regole di navigazione o l'ordine delle pagine)
/// </summary>
public class CWizardNextPageResult
{
    public string IdPagina { get; set; } = "";
}

/// <summary>
/// Base degli stati dei wizard: l'oggetto condiviso da tutte le pagine, che raccoglie le scelte fatte
/// </summary>
public class CWizardState
{
}

/// <summary>
/// Le risposte che una pagina dà al motore dal suo PossoAndareAvanti/PossoTornareIndietro
/// </summary>
public static class WizardEngine
{
    /// <summary>
    /// Pages return this exact text when the errors are already marked on the fields; Naviga then
    /// shows no further message.
    /// </summary>
    public const string cTestoErroreValidazioneDefault = "Alcuni dati non sono corretti o mancano: correggili prima di proseguire.";

    public static CEsitoOperazione<CWizardNextPageResult> OkProcediVersoPagina(string pIdPagina)
    {
        // A null id becomes empty, which lets Naviga choose by order (Avanti) or by path
        // (Indietro).
        return new CEsitoOperazione<CWizardNextPageResult>(EsitoOperazioneEnum.ok, "") { datoAggiuntivo = new CWizardNextPageResult { IdPagina = pIdPagina ?? "" } };
    }

    public static CEsitoOperazione<CWizardNextPageResult> ErroreProcedi(string pMessaggio)
    {
        return new CEsitoOperazione<CWizardNextPageResult>(EsitoOperazioneEnum.errore, pMessaggio);
    }
}

/// <summary>
/// Motore dei wizard: tiene le pagine, ne mostra una alla volta nella zona centrale di FrmIniziale e, a ogni Avanti/Indietro,
/// fa decidere la pagina seguente alla pagina corrente e alle regole di navigazione (se date). L'ultima pagina chiude il wizard con il suo esito.
/// </summary>
public abstract class CWizardEngine
{
    private readonly string _titolo;
    private readonly FrmIniziale _formRef;
    /// <summary>
    /// _pagine holds all pages in order. _percorso holds the pages left going forward and is used
    /// to go back.
    /// </summary>
    private readonly List<UcWizardPageBase> _pagine = new List<UcWizardPageBase>();
    private readonly List<UcWizardPageBase> _percorso = new List<UcWizardPageBase>();
    private UcWizardPageBase _paginaCorrente;
    private UcWizardPageBase _paginaSeguente;
    private bool _chiuso;

    protected CWizardEngine(string pTitolo, FrmIniziale pFormRef, object pPadre)
    {
        _titolo = pTitolo;
        _formRef = pFormRef;
    }

    // leggibile anche da un'istanza (WizardEngine.cTestoErroreValidazioneDefault nelle pagine)
    public string cTestoErroreValidazioneDefault => WizardEngine.cTestoErroreValidazioneDefault;

    /// <summary>Esito del wizard: quello dell'elaborazione finale, mostrato dalla pagina degli esiti e restituito da StartAsync</summary>
    public CEsitoOperazione Esito { get; private set; } = new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Wizard non completato");

    /// <summary>Lavoro da fare quando l'utente conferma la pagina finale</summary>
    public Func<Task<CEsitoOperazione>> ElaborazioneDaFare { get; set; }

    /// <summary>Messaggio per l'utente quando l'elaborazione finale è andata a buon fine (riceve lo stato)</summary>
    public Func<object, string> GetMessaggioCompletamento { get; set; }

    protected abstract object StatoWizard { get; }

    protected abstract Task<CEsitoOperazione<CWizardNextPageResult>> ApplicaRegoleNavigazione(string pIdPagina, WizardDirectionEnum pDirezione);

    public void AggiungiPaginaIniziale(UcWizardStartPage pPagina, string pId, string pTitolo, string pTesto)
    {
        AggiungiPagina(pPagina, pId, pTitolo);
        pPagina.TestoPrincipale = TogliRientri(pTesto);
    }

    public void AggiungiPagina(UcWizardPageBase pPagina, string pId, string pTitolo)
    {
        pPagina.Id = pId;
        pPagina.Titolo = pTitolo;
        pPagina.WizardEngine = this;
        pPagina.FormRef = _formRef;
        // Runs after every show, going back as well, so each entry refreshes the page.
        pPagina.OnAfterShow += async (s, e) => await pPagina.OnEnterPageAsync();
        _pagine.Add(pPagina);
    }

    public IWizardEndPage AggiungiPaginaFinale(UcWizardEndPage pPagina, string pId, string pTitolo, string pTesto)
    {
        AggiungiPagina(pPagina, pId, pTitolo);
        string testo = TogliRientri(pTesto);
        // The text is fixed here, so the end page shows it unchanged at every entry.
        pPagina.GetTestoRiepilogo = () => testo;
        return pPagina;
    }

    private static string TogliRientri(string pTesto)
    {
        // Trims each line: "  a\r\n  b " becomes "a", NewLine, "b". The \r is trimmed as
        // whitespace.
        return string.Join(Environment.NewLine, (pTesto ?? "").Split('\n').Select(r => r.Trim())).Trim();
    }

    /// <summary>
    /// Mostra le pagine dalla prima finché il wizard non si chiude: per finalizzazione (esito dell'elaborazione) o annullamento
    /// </summary>
    public async Task<CEsitoOperazione> StartAsync()
    {
        // Reset so the same engine can run again. Esito stays Annullata unless finalization sets
        // it.
        _chiuso = false;
        _percorso.Clear();
        Esito = new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Wizard annullato");
        // With no pages the loop is skipped and the cancelled result is returned.
        _paginaCorrente = _pagine.FirstOrDefault();

        while (_paginaCorrente != null && !_chiuso)
        {
            _paginaSeguente = null;
            UcWizardPageBase pagina = _paginaCorrente;
            // _paginaSeguente is set by Naviga while the page is shown. Null ends the loop.
            CEsitoOperazione esitoPagina = await pagina.MostraForm(pagina.Titolo);
            if (!_pagine.Contains(pagina))
            {
                pagina.Dispose(); // tolta da ChiudiLoWizard mentre era mostrata
            }
            // A page closed without OK stops the wizard with the current Esito.
            if (!esitoPagina.IsOk)
            {
                break;
            }
            _paginaCorrente = _paginaSeguente;
        }

        _paginaCorrente = null;
        // Every page is disposed, so pages must be added again before another run.
        foreach (UcWizardPageBase pagina in _pagine)
        {
            pagina.Dispose();
        }
        return Esito;
    }

    public Task<CEsitoOperazione> VaiAvanti() => Naviga(WizardDirectionEnum.Avanti);

    public Task<CEsitoOperazione> VaiIndietro() => Naviga(WizardDirectionEnum.Indietro);

    /// <summary>
    /// Chiede alla pagina corrente e alle regole di navigazione dove andare; se OK la pagina si chiude e StartAsync mostra la seguente
    /// </summary>
    private async Task<CEsitoOperazione> Naviga(WizardDirectionEnum pDirezione)
    {
        UcWizardPageBase pagina = _paginaCorrente;
        // Controls are copied to the model before the page checks it.
        pagina.BindingControls2Model();
        // The UI stays disabled during the checks. The finally block re-enables it, also on
        // exception.
        pagina.DisabilitaTuttiControlliUI(true, "Attendere...");
        CEsitoOperazione<CWizardNextPageResult> esito;
        try
        {
            esito = pDirezione == WizardDirectionEnum.Avanti ? await pagina.PossoAndareAvanti() : await pagina.PossoTornareIndietro();
            if (esito.IsOk && !_chiuso)
            {
                // Rules run only if the page agreed and the wizard is still open. A null from the
                // rules keeps the page's own result.
                esito = await ApplicaRegoleNavigazione(pagina.Id, pDirezione) ?? esito;
            }
        }
        finally
        {
            pagina.DisabilitaTuttiControlliUI(false);
        }

        // Closed by AnnullaTutto or finalization: reports ok, and StartAsync exits its loop
        // because _chiuso is set.
        if (_chiuso)
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, "Wizard chiuso");
        }

        string idPagina = esito.datoAggiuntivo?.IdPagina ?? "";
        UcWizardPageBase seguente = null;
        // Destination order: explicit id first, then the next page for Avanti, then the last page
        // of the path for Indietro.
        if (esito.IsOk && idPagina != "")
        {
            seguente = _pagine.FirstOrDefault(p => p.Id == idPagina);
            if (seguente == null)
            {
                esito = WizardEngine.ErroreProcedi($"La pagina '{idPagina}' non fa parte del wizard '{_titolo}'");
            }
        }
        else if (esito.IsOk && pDirezione == WizardDirectionEnum.Avanti)
        {
            // From the last page (index 3 of 4), 3 + 1 is out of range. The result is null, which
            // closes the wizard.
            seguente = _pagine.ElementAtOrDefault(_pagine.IndexOf(pagina) + 1);
        }
        else if (esito.IsOk)
        {
            seguente = _percorso.LastOrDefault();
            esito = seguente != null ? esito : WizardEngine.ErroreProcedi("Non ci sono pagine precedenti a cui tornare");
        }

        if (!esito.IsOk)
        {
            // gli errori di validazione sono già segnalati sui campi dalla pagina
            if (esito.descrizione != WizardEngine.cTestoErroreValidazioneDefault)
            {
                pagina.MostraMessaggioVisuale(esito.descrizione);
            }
            return esito;
        }

        // Reached only when moving on, before _paginaSeguente is set.
        await pagina.OnLeavePageAsync();

        // il percorso fatto serve a tornare indietro: si accorcia fino alla pagina di destinazione quando ci si torna
        int giaVisitata = seguente == null ? -1 : _percorso.LastIndexOf(seguente);
        if (giaVisitata >= 0)
        {
            // With path A,B,C and destination B, only A is left. B is added again when it is left
            // going forward.
            _percorso.RemoveRange(giaVisitata, _percorso.Count - giaVisitata);
        }
        else if (pDirezione == WizardDirectionEnum.Avanti)
        {
            // Only forward moves to a page not in the path add the current page.
            _percorso.Add(pagina);
        }

        _paginaSeguente = seguente;
        // A null destination closes the wizard.
        _chiuso = seguente == null;
        return esito;
    }

    public CEsitoOperazione<CWizardNextPageResult> OkProcediVersoPagina(string pIdPagina) => WizardEngine.OkProcediVersoPagina(pIdPagina);

    public CEsitoOperazione<CWizardNextPageResult> OkProcediProssimaPagina() => WizardEngine.OkProcediVersoPagina("");

    public CEsitoOperazione<CWizardNextPageResult> ErroreProcedi(string pMessaggio) => WizardEngine.ErroreProcedi(pMessaggio);

    /// <summary>
    /// Conferma della pagina finale: esegue l'elaborazione e ne tiene l'esito; poi prosegue verso pIdPagina o, se vuota, chiude il wizard
    /// </summary>
    public async Task<CEsitoOperazione<CWizardNextPageResult>> OkFinalizzaWizard(string pIdPagina)
    {
        try
        {
            // An exception becomes an errore Esito. With no ElaborazioneDaFare the result is
            // success.
            Esito = ElaborazioneDaFare != null ? await ElaborazioneDaFare() : new CEsitoOperazione(EsitoOperazioneEnum.ok, "Wizard completato");
        }
        catch (Exception ex)
        {
            Esito = new CEsitoOperazione(EsitoOperazioneEnum.errore, _titolo);
            Esito.AssegnaEsitoDaEccezione(ex, _titolo);
        }

        if (Esito.IsOk && GetMessaggioCompletamento != null)
        {
            CUtility.CaronteMessageBox(GetMessaggioCompletamento(StatoWizard), _titolo);
        }

        // The page result is ok even when Esito is errore. The failure reaches the caller through
        // StartAsync.
        if (string.IsNullOrEmpty(pIdPagina))
        {
            ChiudiLoWizard(true, false);
        }
        return OkProcediVersoPagina(pIdPagina);
    }

    /// <summary>
    /// Annulla il wizard, se l'utente lo conferma: la pagina corrente si chiude e StartAsync restituisce l'esito di annullamento
    /// </summary>
    public async Task<CEsitoOperazione> AnnullaTutto()
    {
        await Task.CompletedTask;
        if (!CUtility.CaronteMessageBox("Vuoi uscire dal wizard? Le scelte fatte andranno perse.", _titolo, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Uscita dal wizard non confermata");
        }
        Esito = new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Wizard annullato dall'utente");
        // Returns ok so the page closes, and _chiuso stops StartAsync.
        _chiuso = true;
        return new CEsitoOperazione(EsitoOperazioneEnum.ok, "Wizard annullato");
    }

    /// <summary>
    /// pChiudiWizard: la pagina corrente, chiudendosi, chiude il wizard; pRimuoviPagine: toglie tutte le pagine (per ricrearle da capo)
    /// </summary>
    public void ChiudiLoWizard(bool pChiudiWizard, bool pRimuoviPagine)
    {
        // Once closed the wizard stays closed; false never reopens it.
        _chiuso = _chiuso || pChiudiWizard;
        if (pRimuoviPagine)
        {
            // The current page is spared while shown. StartAsync disposes it on close, since it is
            // no longer in _pagine.
            foreach (UcWizardPageBase pagina in _pagine.Where(p => p != _paginaCorrente))
            {
                pagina.Dispose();
            }
            _pagine.Clear();
            _percorso.Clear();
        }
    }

    public void ComunicaErroreGrave(string pMessaggio)
    {
        CUtility.CaronteMessageBox(pMessaggio, _titolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public IFrmPrincipale GetInterfacciaFormEsecuzioneWizard()
    {
        return _formRef;
    }
}

/// <summary>
/// Typed engine: Stato is a TState made with new() and passed to RegoleNavigazione.
/// </summary>
public class CWizardEngine<TState> : CWizardEngine where TState : CWizardState, new()
{
    public new const string cTestoErroreValidazioneDefault = WizardEngine.cTestoErroreValidazioneDefault;

    public CWizardEngine(string pTitolo, FrmIniziale pFormRef, object pPadre) : base(pTitolo, pFormRef, pPadre)
    {
    }

    public TState Stato { get; private set; } = new TState();

    /// <summary>Decide la pagina seguente da (pagina corrente, stato, direzione); se manca decide la pagina stessa</summary>
    public Func<string, TState, WizardDirectionEnum, Task<CEsitoOperazione<CWizardNextPageResult>>> RegoleNavigazione { get; set; }

    protected override object StatoWizard => Stato;

    public void ResettaStato()
    {
        // Replaces the object, so references taken earlier still point to the old state.
        Stato = new TState();
    }

    protected override Task<CEsitoOperazione<CWizardNextPageResult>> ApplicaRegoleNavigazione(string pIdPagina, WizardDirectionEnum pDirezione)
    {
        // With no rules a completed null task is returned, so Naviga keeps the page's own result.
        return RegoleNavigazione?.Invoke(pIdPagina, Stato, pDirezione) ?? Task.FromResult<CEsitoOperazione<CWizardNextPageResult>>(null);
    }
}
