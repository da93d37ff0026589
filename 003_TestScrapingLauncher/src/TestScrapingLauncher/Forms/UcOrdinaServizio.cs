using System.IO;
using System.Net;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher;

/// <summary>
/// Richiesta di attivazione dei servizi di un profilo: Caronte non effettua transazioni di acquisto, crea il modulo
/// di richiesta da inviare al servizio clienti; i servizi diventano attivi quando il server licenze li riporta.
/// </summary>
public partial class UcOrdinaServizio : UcBase
{
    CConfigurazioneProfiloCaronte _profilo;
    List<CServizio> _servizi = new List<CServizio>();

    public UcOrdinaServizio(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
    {
        this.InitializeComponent();
        this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        this.listViewServizi.ViewType = Telerik.WinControls.UI.ListViewType.DetailsView;
        this.listViewServizi.ShowCheckBoxes = true;
        this.listViewServizi.ColumnCreating += listView_ColumnCreating;
        this.listViewServizi.CellFormatting += listView_CellFormatting;
        this.listViewServizi.ItemCheckedChanged += listView_ItemCheckedChanged;
    }

    /// <param name="pServizi">servizi da attivare; quelli con abilitato a true sono già scelti</param>
    public async Task<CEsitoOperazione> Mostra(CConfigurazioneProfiloCaronte pProfilo, List<CServizio> pServizi)
    {
        _profilo = pProfilo;
        _servizi = pServizi;

        this.lblTitoloOperazione.Text = $"Richiesta attivazione servizi per il profilo \"{pProfilo.nome}\"";
        this.Text = "Seleziona i servizi di cui richiedere l'attivazione";
        this.lblTitolo.Text = this.Text;

        this.listViewServizi.DataSource = _servizi.ToList();
        foreach (var item in this.listViewServizi.Items)
        {
            item.CheckState = ((CServizio)item.DataBoundItem).abilitato ? Telerik.WinControls.Enumerations.ToggleState.On : Telerik.WinControls.Enumerations.ToggleState.Off;
        }

        if (await this.ShowIntoPanelAsync(formRef.RenderingZone) != DialogResult.OK)
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Richiesta attivazione servizi annullata");
        }

        return CreaModuloRichiesta();
    }

    protected override bool Validazione(bool pSpostaInMultitab = true)
    {
        if (!_servizi.Any(s => s.abilitato))
        {
            CUtility.CaronteMessageBox("Seleziona almeno un servizio da attivare.", "");
            return false;
        }

        CEsitoOperazione esitoFatturazione = _profilo.VerificaDatiFatturazione();
        if (!esitoFatturazione.IsOk)
        {
            CUtility.CaronteMessageBox("Per richiedere l'attivazione completa i dati di fatturazione del profilo:\n\n" + esitoFatturazione.descrizione,
                                       "Dati di fatturazione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        return true;
    }

    // Modulo di richiesta (html, da stampare) con i dati di fatturazione del profilo e i servizi scelti
    private CEsitoOperazione CreaModuloRichiesta()
    {
        CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Modulo di richiesta attivazione servizi creato");
        try
        {
            string righe = string.Concat(_servizi.Where(s => s.abilitato).Select(s =>
                $"<tr><td>{WebUtility.HtmlEncode(s.codice)}</td><td>{WebUtility.HtmlEncode(s.nome)}</td><td>{WebUtility.HtmlEncode(DescrizioneVariante(s))}</td></tr>"));

            string html = "<html><head><meta charset=\"utf-8\"><title>Richiesta attivazione servizi</title></head><body>" +
                          $"<h2>Richiesta attivazione servizi {WebUtility.HtmlEncode(CIstanzaScraping.nomeProdotto)}</h2>" +
                          $"<p>Data: {DateTime.Now:dd/MM/yyyy}<br>Codice licenza: {WebUtility.HtmlEncode(_profilo.codice_licenza)}</p>" +
                          $"<p>{WebUtility.HtmlEncode(_profilo.ragsoc_fatturazione)}<br>C.F. / P.Iva: {WebUtility.HtmlEncode(_profilo.cf_piva_fatturazione)}<br>" +
                          $"{WebUtility.HtmlEncode(_profilo.GetIndirizzoFatturazioneCompleto())}<br>Email: {WebUtility.HtmlEncode(_profilo.email_fatturazione)}<br>" +
                          $"Pec: {WebUtility.HtmlEncode(_profilo.pec_fatturazione)}<br>Codice SDI: {WebUtility.HtmlEncode(_profilo.sdi_fatturazione)}</p>" +
                          $"<table border=\"1\" cellpadding=\"4\"><tr><th>Codice</th><th>Servizio</th><th>Variante / prezzo</th></tr>{righe}</table></body></html>";

            esito.fileProdotto = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), $"RichiestaAttivazioneServizi_{_profilo.codice_licenza}_{DateTime.Now:yyyyMMddHHmmss}.html");
            File.WriteAllText(esito.fileProdotto, html);

            CUtility.CaronteMessageBox("È stato creato il modulo di richiesta attivazione dei servizi scelti:\n" + esito.fileProdotto +
                                       "\n\nStampalo e invialo al servizio clienti: i servizi saranno attivi quando la licenza li riporterà (Aggiorna dati licenze).",
                                       "Richiesta attivazione servizi", MessageBoxButtons.OK, MessageBoxIcon.Information);
            formRef.ApriUrlInBrowserEsterno(esito.fileProdotto);
        }
        catch (Exception ex)
        {
            esito.AssegnaEsitoDaEccezione(ex, "Richiesta attivazione servizi");
        }
        return esito;
    }

    // Variante predefinita del servizio (catalogo del crm) con il suo prezzo
    private static string DescrizioneVariante(CServizio pServizio)
    {
        CServizioCrmVariante variante = pServizio.varianti?.FirstOrDefault(v => v.Default == "1") ?? pServizio.varianti?.FirstOrDefault();
        return variante == null ? "" : $"{variante.NomeVariante} - {variante.Prezzo} €";
    }

    private async void cmdProcedi_Click(object sender, EventArgs e)
    {
        if (this.Validazione(true))
        {
            await ChiudiOK();
        }
    }

    private async void cmdAnnulla_Click(object sender, EventArgs e)
    {
        await ChiudiAnnulla();
    }

    private void listView_ItemCheckedChanged(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
    {
        if (e.Item.DataBoundItem is CServizio servizio)
        {
            servizio.abilitato = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On;
        }
    }

    private void listView_CellFormatting(object sender, Telerik.WinControls.UI.ListViewCellFormattingEventArgs e)
    {
        if (e.CellElement is Telerik.WinControls.UI.DetailListViewDataCellElement dataCell && dataCell.Data.FieldName == nameof(CServizio.varianti)
            && dataCell.Row?.DataBoundItem is CServizio servizio)
        {
            dataCell.Text = DescrizioneVariante(servizio);
        }
    }

    private void listView_ColumnCreating(object sender, Telerik.WinControls.UI.ListViewColumnCreatingEventArgs e)
    {
        if (e.Column.FieldName == nameof(CServizio.nome))
        {
            e.Column.HeaderText = "Servizio";
            e.Column.Width = 400;
        }
        else if (e.Column.FieldName == nameof(CServizio.varianti))
        {
            e.Column.HeaderText = "Variante / prezzo";
            e.Column.Width = 300;
        }
        else
        {
            e.Column.Visible = false;
        }
    }
}
