using MelreRenDLL;
using Microsoft.Web.WebView2.WinForms;
using SolteDex.Classi;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher
{
    /// <summary>
    /// Pagina web dentro la zona centrale di FrmIniziale (notizie, video dimostrativi, CRM, siti dei servizi): un WebView2 guidato
    /// da un CGestoreBrowser, come quello di FrmEdge. Le operazioni la usano come IBrowserHost e la guidano da OnAfterShow.
    /// </summary>
    public class UcBrowser : UcBase, IBrowserHost
    {
        private readonly WebView2 webBrowser = new WebView2();
        private readonly RadLabel lblTitolo = new RadLabel();
        private readonly TextBox txtIndirizzo = new TextBox();
        private readonly RadButton cmdOrdina = new RadButton();
        private readonly RadButton cmdFinestra = new RadButton();
        private readonly RadButton cmdChiudi = new RadButton();

        private CConfigurazioneProfiloCaronte _profilo;
        private OperazioniDisponibiliEnum _operazione;
        private string _indirizzo = "";

        public CGestoreBrowser GestoreBrowser { get; }

        /// <summary>Mostra il pulsante per ordinare il servizio dell'operazione (pagine dimostrative)</summary>
        public bool AttivaOrdine { get; set; }

        public UcBrowser(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre, CConfigurazioneProfiloCaronte pProfilo = null)
            : base(pForm, pOperazione, pPadre)
        {
            _operazione = pOperazione;
            _profilo = pProfilo;
            Modale = false;

            FlowLayoutPanel pnlComandi = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(2) };
            ImpostaPulsante(cmdChiudi, "Chiudi", async (s, e) => await ChiudiOK());
            ImpostaPulsante(cmdFinestra, "Apri in una finestra", (s, e) => new FrmBrowserPopup(this).Show(formRef));
            ImpostaPulsante(cmdOrdina, "Ordina il servizio...", CmdOrdina_Click);
            lblTitolo.Margin = new Padding(3, 8, 3, 3);
            txtIndirizzo.ReadOnly = true;
            txtIndirizzo.Width = 400;
            txtIndirizzo.Margin = new Padding(3, 6, 3, 3);
            pnlComandi.Controls.AddRange(new Control[] { cmdChiudi, cmdFinestra, cmdOrdina, txtIndirizzo, lblTitolo });

            webBrowser.Dock = DockStyle.Fill;
            // visibile solo quando il motore del browser è partito: senza runtime WebView2 il controllo non si disegna
            webBrowser.Visible = false;
            webBrowser.CoreWebView2InitializationCompleted += (s, e) => webBrowser.Visible = e.IsSuccess;
            Controls.Add(webBrowser);
            Controls.Add(pnlComandi);

            GestoreBrowser = new CGestoreBrowser(webBrowser);
            GestoreBrowser.UrlCambiato += url => txtIndirizzo.Text = url;
        }

        private static void ImpostaPulsante(RadButton pPulsante, string pTesto, EventHandler pClick)
        {
            pPulsante.Text = pTesto;
            pPulsante.AutoSize = true;
            pPulsante.Click += pClick;
        }

        /// <summary>
        /// Mostra la pagina e, se pUsername non è vuoto, vi apre quell'indirizzo (chi lancia un'operazione lo lascia vuoto e naviga da OnAfterShow)
        /// </summary>
        public async Task<DialogResult> MostraForm(string pUsername, CConfigurazioneProfiloCaronte pProfilo, OperazioniDisponibiliEnum pOperazione)
        {
            _indirizzo = pUsername ?? "";
            _profilo = pProfilo ?? _profilo;
            _operazione = pOperazione;
            lblTitolo.Text = formRef.GetIconaNomeOperazione(pOperazione).nomeComando;
            cmdOrdina.Visible = AttivaOrdine;

            return await ShowIntoPanelAsync(formRef.RenderingZone);
        }

        protected override async void OnAfterShown()
        {
            if (_indirizzo == "")
            {
                return;
            }

            CEsitoOperazione esito = await GestoreBrowser.InizializzaWebBrowser();
            if (!esito.IsOk)
            {
                CUtility.CaronteMessageBox(esito);
                return;
            }
            await GestoreBrowser.NavigaVersoPagina(_indirizzo);
        }

        private async void CmdOrdina_Click(object sender, EventArgs e)
        {
            if (_profilo != null)
            {
                await formRef.AcquistaOperazioni(_profilo, _operazione);
            }
            else
            {
                await formRef.AcquistaOperazioni(_operazione);
            }
        }
    }
}
