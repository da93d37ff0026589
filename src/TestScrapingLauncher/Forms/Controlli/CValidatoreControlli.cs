/*
 * Tracks a set of form controls by their Name, keeps one error message per control, and shows
 * those messages through an ErrorProvider icon and through a ToolTip drawn on the parent control
 * given to the constructor. Controls are registered with AggiungiControllo, given messages with
 * SetError, and the messages are joined by GetErrori and summed up by StatoErrore. MostraErrori,
 * MostraHelp and MostraTooltip share the single toolTip field and the ErroriVisibili flag, so each
 * new tooltip replaces the previous one, and delayedWork hides it after a delay. A control must be
 * registered before SetError, which ignores names it doesn't know.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TestScrapingLauncher.Forms.Controlli
{
    public class CValidatoreControlli
    {
        /// <summary>
        /// Keyed by Control.Name, so if two controls have the same Name they share one key and only
        /// the first one registered is tracked.
        /// </summary>
        private readonly Dictionary<string, CControlloDaValidare> dictControlli;
        private readonly ErrorProvider errorProvider;
        private readonly Control parentControlRef;
        /// <summary>
        /// Shared by every Mostra* method and replaced each time one of them shows text; only the
        /// Disposed handler added in MostraErrori sets it back to null.
        /// </summary>
        private ToolTip toolTip;
        /// <summary>
        /// True while a tooltip shown by this class counts as visible; MostraHelp and MostraTooltip
        /// use it as a toggle, hiding the visible tooltip and returning instead of showing a new
        /// one.
        /// </summary>
        private bool ErroriVisibili;

        /// <summary>
        /// TabPages that hold a control passed to SetError; a page is added on each SetError call,
        /// even one with an empty message, and the list is emptied only by ResettaStatoErrori.
        /// </summary>
        private readonly List<TabPage> listTabPages = new List<TabPage>();


        /// <summary>
        /// Counts the entries whose message is not empty: zero gives ok and one or more gives
        /// errore, so an empty dictionary also gives ok.
        /// </summary>
        public EsitoOperazioneEnum StatoErrore
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<string, CControlloDaValidare> entry in dictControlli)
                {
                    if (!string.IsNullOrEmpty(entry.Value.MessaggioErrore)) { count += 1; }
                }

                if (count <= 0) { return EsitoOperazioneEnum.ok; }
                else { return EsitoOperazioneEnum.errore; }
            }
        }
        public CValidatoreControlli(Control pParentControlRef)
        {
            errorProvider = new ErrorProvider();
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            parentControlRef = pParentControlRef;
            dictControlli = new Dictionary<string, CControlloDaValidare>();
        }
        /// <summary>
        /// Forgets all registered controls but leaves their Enter handlers attached and any icon
        /// already shown.
        /// </summary>
        public void Inizializza()
        {
            dictControlli.Clear();
        }
        public void AggiungiControllo(Control pControllo)
        {
            if (!dictControlli.ContainsKey(pControllo.Name))
            {
                CControlloDaValidare controllo = new CControlloDaValidare();
                controllo.controllo = pControllo;
                controllo.MessaggioErrore = "";
                dictControlli.Add(pControllo.Name, controllo);

                //lo stato degli errori viene resettato quando c'e' gotfocus su un controllo
                pControllo.Enter -= PControllo_Enter;
                // Removing before adding keeps a single subscription even when the same control is
                // registered again after Inizializza.
                pControllo.Enter += PControllo_Enter;
            }

        }


        private void PControllo_Enter(object sender, EventArgs e)
        {
            // Clears only the icon; the stored MessaggioErrore stays, so StatoErrore and GetErrori
            // still count the control until SetError or ResettaStatoErrori replaces the message.
            errorProvider.SetError(sender as Control, "");
        }
        /// <summary>
        /// Walks up the Parent chain and returns the nearest ancestor whose runtime type is exactly
        /// pTipo, so a subclass of TabPage does not match; returns null on reaching a control with
        /// no parent.
        /// </summary>
        Control CercaParentDelTipo(Control pControllo, Type pTipo)
        {
            if (pControllo.Parent == null) { return null; }
            if (pControllo.Parent.GetType() == pTipo) { return pControllo.Parent; }
            else
            {
                return CercaParentDelTipo(pControllo.Parent, pTipo);
            }
        }
        /// <summary>
        /// pTipoErrore is not read here. An empty pMessaggio clears the entry, so the control no
        /// longer counts in StatoErrore or GetErrori.
        /// </summary>
        public void SetError(Control pControllo, string pMessaggio, EsitoOperazioneEnum pTipoErrore = EsitoOperazioneEnum.errore)
        {
            if (dictControlli.ContainsKey(pControllo.Name))
            {
                CControlloDaValidare controllo = dictControlli[pControllo.Name];
                controllo.MessaggioErrore = pMessaggio;
                errorProvider.SetError(controllo.controllo, controllo.MessaggioErrore);
                var parent = CercaParentDelTipo(pControllo, typeof(TabPage)) as TabPage;
                if (parent != null) { listTabPages.Add(parent); }
            }
        }
        /// <summary>
        /// Empties every message through SetError and only afterwards clears listTabPages, because
        /// each of those SetError calls adds the containing TabPage again.
        /// </summary>
        public void ResettaStatoErrori()
        {
            foreach (KeyValuePair<string, CControlloDaValidare> entry in dictControlli)
            {
                SetError(entry.Value.controllo, "");
            }
            listTabPages.Clear();
            if (toolTip != null)
            {
                toolTip.Hide(parentControlRef);
            }
        }
        /// <summary>
        /// Example: messages "A", "" and "B" give "A" + NewLine + "B" + NewLine, in dictionary
        /// enumeration order. An empty result tells MostraErrori that there is nothing to show.
        /// </summary>
        public string GetErrori()
        {
            string result = "";
            foreach (KeyValuePair<string, CControlloDaValidare> entry in dictControlli)
            {
                if (!string.IsNullOrEmpty(entry.Value.MessaggioErrore))
                {
                    result += entry.Value.MessaggioErrore + System.Environment.NewLine;
                }
            }
            return result;
        }
        /// <summary>
        /// pSecondi 3 waits 3000 ms. Afterwards it hides whatever tooltip the field holds at that
        /// moment, which may be newer than the one shown before the wait, and skips the hide once
        /// the parent is disposed or disposing.
        /// </summary>
        async System.Threading.Tasks.Task delayedWork(int pSecondi)
        {
            await System.Threading.Tasks.Task.Delay(pSecondi * 1000);

            if ((toolTip != null) && (parentControlRef != null) && (!parentControlRef.IsDisposed) && (!parentControlRef.Disposing))
            {
                toolTip.Hide(parentControlRef);
                ErroriVisibili = false;
            }

        }

        /// <summary>
        /// pControlloPerTooltip is used only for its Disposed event. The text is placed at X =
        /// parent width minus 400 and Y = 100 in parent coordinates, so a parent 1000 px wide puts
        /// it at (600, 100). delayedWork(3) is not awaited, so the call returns at once and the
        /// text is hidden about 3 s later.
        /// </summary>
        public void MostraErrori(Control pControlloPerTooltip)
        {
            if ((ErroriVisibili) && (toolTip != null))
            {
                toolTip.Hide(this.parentControlRef);
            }
            string Errori = GetErrori();
            if (!string.IsNullOrEmpty(Errori))
            {
                toolTip = new ToolTip();
                // When the given control is disposed, this hides, disposes and nulls the current
                // tooltip; a new handler is attached on every call that finds errors to show.
                pControlloPerTooltip.Disposed += (s, e) =>
                {
                    if (toolTip != null)
                    {
                        toolTip.Hide(this.parentControlRef);
                        toolTip.Dispose();
                        toolTip = null;
                    }
                };
                toolTip.Active = true;
                toolTip.AutoPopDelay = 4000;
                toolTip.InitialDelay = 300;
                toolTip.IsBalloon = false;
                toolTip.ToolTipIcon = ToolTipIcon.Error;
                toolTip.Show(Errori, parentControlRef, parentControlRef.Width - 400, 100);
                ErroriVisibili = true;
                delayedWork(3);
            }
        }

        /// <summary>
        /// Same flow as MostraErrori, except that it disposes any previous tooltip first and
        /// attaches no Disposed handler.
        /// </summary>
        public void MostraErrori_New(Control pControlloPerTooltip)
        {
            if ((ErroriVisibili) && (toolTip != null))
            {
                toolTip.Hide(this.parentControlRef);
            }
            string Errori = GetErrori();
            if (!string.IsNullOrEmpty(Errori))
            {
                if (toolTip != null) { toolTip.Dispose(); }
                toolTip = new Telerik.WinControls.RadToolTip();
                toolTip.Active = true;
                toolTip.AutoPopDelay = 4000;
                toolTip.InitialDelay = 300;
                toolTip.IsBalloon = false;
                toolTip.ToolTipIcon = ToolTipIcon.Error;
                toolTip.Show(Errori, parentControlRef, parentControlRef.Width - 400, 100);
                ErroriVisibili = true;
                delayedWork(3);
            }
        }

        /// <summary>
        /// Toggle: if a tooltip is marked visible, it hides it and returns. Otherwise it shows
        /// pTestoHelp as an info balloon at the top-left corner of pControlloPerTooltip, converted
        /// from screen to parent coordinates, for pDuration ms. pScompareAutomaticamente is not
        /// read.
        /// </summary>
        public async void MostraHelp(Control pControlloPerTooltip, string pTestoHelp, bool pScompareAutomaticamente = false, int pDuration = 30000)
        {
            if ((ErroriVisibili) && (toolTip != null))
            {
                ErroriVisibili = false;
                toolTip.Hide(this.parentControlRef);
                return;
            }
            this.toolTip = new ToolTip();
            toolTip.Active = true;
            this.toolTip.AutoPopDelay = 4000;
            this.toolTip.InitialDelay = 300;
            this.toolTip.IsBalloon = true;
            this.toolTip.ToolTipIcon = ToolTipIcon.Info;
            this.toolTip.Show(pTestoHelp, parentControlRef, this.parentControlRef.PointToClient(pControlloPerTooltip.PointToScreen(new System.Drawing.Point(0, 0))), pDuration);
            ErroriVisibili = true;
            // The hide comes after 30 s whatever pDuration is; because the method is async void,
            // callers can't await it.
            await delayedWork(30);
        }

        /// <summary>
        /// Same toggle as MostraHelp, but it takes a screen point and converts it to parent client
        /// coordinates. The hide delay is durataMs / 1000 in integer division: 30000 gives 30 s and
        /// 2500 gives 2 s, while anything below 1000 gives 0 and the tooltip is hidden as soon as
        /// the method resumes.
        /// </summary>
        public async void MostraTooltip(string testo, int xScreen, int yScreen, int durataMs = 30000,
                                        ToolTipIcon icon = ToolTipIcon.Info, bool balloon = true)
        {
            if (ErroriVisibili && toolTip != null)
            {
                ErroriVisibili = false;
                toolTip.Hide(parentControlRef);
                return;
            }

            toolTip = new ToolTip();
            toolTip.Active = true;
            toolTip.AutoPopDelay = 4000;
            toolTip.InitialDelay = 300;
            toolTip.IsBalloon = balloon;
            toolTip.ToolTipIcon = icon;


            var refClientPoint = parentControlRef.PointToClient(new System.Drawing.Point(xScreen, yScreen));
            toolTip.Show(testo, parentControlRef, refClientPoint.X, refClientPoint.Y, durataMs);
            ErroriVisibili = true;

            await delayedWork(durataMs / 1000);
        }

        /// <summary>
        /// nessunafunzione, ok and any value not listed give Info, attenzione gives Warning and
        /// errore gives Error; toolTip must not be null when this runs.
        /// </summary>
        void SetTooltipIconDaTipo(EsitoOperazioneEnum pTipoErrore)
        {
            switch (pTipoErrore)
            {
                case EsitoOperazioneEnum.nessunafunzione:
                case EsitoOperazioneEnum.ok:
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    break;
                case EsitoOperazioneEnum.attenzione:
                    toolTip.ToolTipIcon = ToolTipIcon.Warning;
                    break;
                case EsitoOperazioneEnum.errore:
                    toolTip.ToolTipIcon = ToolTipIcon.Error;
                    break;
                default:
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    break;
            }
        }
        /// <summary>
        /// Recurses depth-first through pPadre and all its descendants, clearing each icon; the
        /// stored messages stay as they are.
        /// </summary>
        public void ClearErrorsOnAllControls(Control pPadre)
        {
            // con mono l'ErrorProvider aggiunge la sua icona tra i controlli del padre: non in un TabControl, che vuole solo pagine,
            // e il ciclo va fatto su una copia, o non finirebbe
            if (!(pPadre is TabPage))
                errorProvider.SetError(pPadre, "");
            foreach (Control ctrl in pPadre.Controls.Cast<Control>().ToList())
            {
                ClearErrorsOnAllControls(ctrl);
            }
        }
    }

    /// <summary>
    /// One registered control and its current message, where an empty string means no error.
    /// </summary>
    public class CControlloDaValidare
    {
        public Control controllo { get; set; }
        public string MessaggioErrore { get; set; }
    }

}
