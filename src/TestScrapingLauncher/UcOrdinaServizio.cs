/*
 * Lets the user pick services for a profile and sends the pick to the crm as an activation request
 * ticket. Mostra binds the services to a checkable list, pre-checks those whose abilitato is true,
 * shows the control in the form's rendering zone and waits for OK or Annulla. The checkbox handler
 * writes each check state back into abilitato, and Validazione, run by Procedi, needs at least one
 * service checked. After OK, the checked services become a prefilled ticket message; the ticket
 * screen can still cancel, otherwise a ticket is created in the AttivazioneServizi group and its
 * outcome is shown and returned.
 */
using SolteDex.Classi;
using SolteDex.Classi.Ticket;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher;

/// <summary>
/// Ordine dei servizi di un profilo: i servizi scelti vanno al crm del produttore come richiesta di attivazione
/// (ticket al gruppo Attivazione servizi, con la schermata ticket della richiesta); i servizi diventano attivi
/// quando il server licenze li riporta.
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

    /// <param name="pServizi">servizi da ordinare; quelli con abilitato a true sono già scelti</param>
    public async Task<CEsitoOperazione> Mostra(CConfigurazioneProfiloCaronte pProfilo, List<CServizio> pServizi)
    {
        _profilo = pProfilo;
        _servizi = pServizi;

        this.lblTitoloOperazione.Text = $"Acquista servizi per il profilo \"{pProfilo.nome}\"";
        this.Text = "Seleziona i servizi di cui richiedere l'attivazione";
        this.lblTitolo.Text = this.Text;

        // The grid gets a list of its own, so changes to the binding do not touch _servizi.
        this.listViewServizi.DataSource = _servizi.ToList();
        // Check states are set only after binding, because the items exist only once DataSource is
        // assigned.
        foreach (var item in this.listViewServizi.Items)
        {
            item.CheckState = ((CServizio)item.DataBoundItem).abilitato ? Telerik.WinControls.Enumerations.ToggleState.On : Telerik.WinControls.Enumerations.ToggleState.Off;
        }

        // Any result other than OK, including Annulla, ends here with an Annullata outcome and no
        // ticket.
        if (await this.ShowIntoPanelAsync(formRef.RenderingZone) != DialogResult.OK)
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Richiesta attivazione servizi annullata");
        }

        // Lists only services still checked, one per line, for example "- CODICE Nome Base - 10
        // €", or with nothing after the name when the service has no variants.
        string messaggio = $"Richiesta di attivazione dei seguenti servizi per la licenza {_profilo.codice_licenza}:\n" +
                           string.Join("\n", _servizi.Where(s => s.abilitato).Select(s => $"- {s.codice} {s.nome} {DescrizioneVariante(s)}"));

        using (UcParametriLancioTicket frmRichiesta = new UcParametriLancioTicket(formRef, OperazioniDisponibiliEnum.inviaRichiestaAttivazioneServizi, formRef))
        {
            CRispostaParametriLancio richiesta = await frmRichiesta.MostraForm(OperazioniDisponibiliEnum.inviaRichiestaAttivazioneServizi, false, false, true,
                                                                               false, false, false, false, "Richiesta attivazione servizi", messaggio, _profilo);
            // A null answer means the ticket screen was closed without sending, so it also counts
            // as cancelled.
            if (richiesta == null)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.Annullata, "Richiesta attivazione servizi annullata");
            }

            // The ticket is sent with the profile's licence code and password, in the
            // AttivazioneServizi group at medium priority.
            CEsitoOperazione esito = await new CGestioneTicketCrm().CreazioneTicketCrm(_profilo.codice_licenza, _profilo.password_licenza,
                richiesta.OggettoTicket, richiesta.MessaggioTicket, richiesta.AllegatiTicket, GruppiTicketEnum.AttivazioneServizi,
                PrioritaTicketEnum.Media, false, false, true);
            if (esito.IsOk)
            {
                esito.descrizione += "\n\nI servizi saranno attivi quando la licenza li riporterà (Aggiorna dati licenze).";
            }
            CUtility.CaronteMessageBox(esito);
            return esito;
        }
    }

    protected override bool Validazione(bool pSpostaInMultitab = true)
    {
        // With no service checked, or an empty list, a message is shown and the control stays
        // open, because cmdProcedi calls ChiudiOK only on true.
        if (!_servizi.Any(s => s.abilitato))
        {
            CUtility.CaronteMessageBox("Seleziona almeno un servizio da acquistare.", "");
            return false;
        }
        return true;
    }

    // Variante predefinita del servizio (catalogo del crm) con il suo prezzo
    private static string DescrizioneVariante(CServizio pServizio)
    {
        // Takes the variant whose Default is "1", otherwise the first one; for variants A (Default
        // "0") and B (Default "1") it picks B. Null or empty varianti gives an empty string.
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
        // The varianti column would hold a collection, so its cell text is replaced with the
        // chosen variant and its price.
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
            // Every bound field other than nome and varianti is hidden, so the list shows just two
            // columns.
            e.Column.Visible = false;
        }
    }
}
