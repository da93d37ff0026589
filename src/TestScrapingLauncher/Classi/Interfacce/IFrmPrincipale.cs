/*
 * Contract between the main window and the launch operations. It exposes state the operations
 * share, such as the browser window, the last chosen profile and two cancellation sources. It also
 * offers UI feedback such as log lines, progress, a spinner and enabling of commands. Its async
 * workflows cover credentials, configuration, licenses, condominium extraction, sending subjects
 * to the CRM and buying operations. The SDI operations call InizializzaProgressoElaborazione
 * before any work and show FinestraBrowser when their launch parameters ask for the browser.
 */
using SolteDex;
using SolteDex.Classi;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher.Classi.Interfacce
{
    public interface IFrmPrincipale
    {
        FrmEdge FinestraBrowser { get; set; }
        string UltimoNomeProfiloScelto { get; set; }
        /// <summary>
        /// Two separate sources, one named for dialogs, so each can be cancelled without touching
        /// the other.
        /// </summary>
        CancellationTokenSource cancellationTokenSource { get; set; }
        CancellationTokenSource cancellationTokenSourceDialoghi { get; set; }
        bool BrowserInstanziato { get; set; }
        RadPanel RenderingZone { get; }
        CGestoreUserControl GestoreUserControl { get; set; }

        void InizializzaProgressoElaborazione(CLancioOperazioneBase pOperazione);
        void AbilitaDisabilitaComandiInterfaccia(bool pDisabilita);
        void Logga(string pTesto, Color pColore);
        void NotificaProgressoElaborazione(int pPercentualeAvanzamento, int pElemento, int pTotaleElementi, string pMessaggioDaFormattare = "Elaborati {0} di {1}", string pMessaggioPersonalizzato = "");
        void MostraNascondiSpinner(bool pMostra, string pTesto = "");
        void AbilitaDisabilitaComandoInterrompi(bool pAbilita);
        void SvuotaLog();
        void AbilitaDisabilitaMostraBrowserInBaseAProfilo(CConfigurazioneProfiloCaronte pProfilo, bool pAbilitaDisabilita);
        void DoEvents();
        Task<bool> VerificaEInizializzaPreLancio(CConfigurazioneProfiloCaronte profilo, string pFolderName);
        void AbilitaDisabilitaControlliInBaseAProfili(bool pAbilita, bool pForza = false);
        void ResettaProgressoElaborazione();
        Task<CEsitoOperazione> InviaSoggettiACrm(CConfigurazioneProfiloCaronte profilo, IProgress<CProgressoElaborazione> progress = null, bool pNonMostrareMessaggi = false);
        Task<CEsitoOperazione> VerificaCredenziali(string pUtente, string pPassword, string pPin, TipoLoginEnum pTipoLogin = default(TipoLoginEnum), bool pDeterminaScadenzaPwd = false);
        Task<CEsitoOperazione> CaricaConfigurazione(bool pVerificaSeEsistonoProfili = true);
        Task<bool> RicaricaDatiLicenze(bool pMessaggiConferma = true, CConfigurazioneProfiloCaronte pProfilo = null);
        Task<CEsitoOperazione> EstraiCondomini(CConfigurazioneProfiloCaronte profilo, bool pAggiornaAutomaticamenteAnagraficaProfilo = true, IProgress<CProgressoElaborazione> progress = null);
        Task<CEsitoOperazione> EstraiCondominiEAggiornaDati(CConfigurazioneProfiloCaronte profilo, IProgress<CProgressoElaborazione> progress);
        Task MostraBrowser(string pUrl = "");
        Form getForm();
        Task<CConfigurazioneProfiloCaronte> GetProfiloLicenziato(object pPadre, OperazioniDisponibiliEnum pOperazione = OperazioniDisponibiliEnum.nonDefinito, string pTitolo = "", string pSottoTitolo = "");
        (RadSvgImage radSvgImage, string nomeComando) GetIconaNomeOperazione(OperazioniDisponibiliEnum pOperazione);
        void AbilitaDisabilitaPanelLog(bool pAbilitaDisabilita);
        /// <summary>
        /// Two overloads, with and without the profile to buy for; both can preselect an operation
        /// and preselect none by default.
        /// </summary>
        Task<bool> AcquistaOperazioni(CConfigurazioneProfiloCaronte profilo, OperazioniDisponibiliEnum pOperazioneDaPreselezionare = OperazioniDisponibiliEnum.nonDefinito);
        Task<bool> AcquistaOperazioni(OperazioniDisponibiliEnum pOperazioneDaPreselezionare = OperazioniDisponibiliEnum.nonDefinito);
        /// <summary>
        /// SuspendLayout and ResumeLayout match the public methods of a Windows Forms control, so a
        /// form can satisfy them with its own.
        /// </summary>
        void SuspendLayout();
        void ResumeLayout();
    }
}
