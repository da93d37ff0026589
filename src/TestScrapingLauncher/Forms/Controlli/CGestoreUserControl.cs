using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;
using SolteDex.Classi;


namespace TestScrapingLauncher.Forms.Controlli
{
    /// <summary>
    /// Stack of user controls shown in RenderingZone of FrmIniziale. Only the last one is visible;
    /// the ones below are hidden but kept.
    /// </summary>
    public class CGestoreUserControl
    {
        private List<UcBase> userControlStack { get; set; } = new List<UcBase>();

        
        /// <summary>
        /// Null when the stack is empty.
        /// </summary>
        private UcBase CurrentUserControl => userControlStack.LastOrDefault();
        private FrmIniziale _formRef;

        public CGestoreUserControl(FrmIniziale pFormRef)
        {
            // Alleghiamo il form di riferimento
            this._formRef = pFormRef;
        }


        /// <summary>
        /// Metodo che serve ad indicarci se la form è aperta oppure no.
        /// </summary>
        public bool IsOpened(Type userControlType)
        {            

            foreach (UcBase userControl in userControlStack)
            {
                // Exact type match: a subclass of userControlType does not count.
                if (userControl.GetType() == userControlType) return true;                
            }

            return false;
        }

        public List<T> GetUcBaseFromType<T>() where T : UcBase
        {
            // Unlike IsOpened, this also matches subclasses of T. The order is that of the stack,
            // bottom first.
            return this.userControlStack.Where(uc => uc is T).Cast<T>().ToList();
        }


        /// <summary>
        /// Visualizziamo un nuovo UseControl
        /// </summary>
        public void ShowUserControl(UcBase newControl)
        {

            // The previous top is hidden, not removed, so GoBackToPreviousUserControl can show it
            // again.
            if (CurrentUserControl != null)
                CurrentUserControl.Visible = false;


            if (newControl is IShowableUserControl showableUC)
            {
                // BeforeShown runs before the control is in the stack or in RenderingZone.
                showableUC.BeforeShown();
            }

            // Aggiungo alla pila
            this.userControlStack.Add(newControl);

            // ---- logging ---
            LogDebuggingInfo(StackActionEnum.Add, newControl);


            // Imposto proprietà
            newControl.Dock = DockStyle.Fill;
            newControl.Visible = true;

            // Lo aggiungo al controller dentro alla Main form
            _formRef.RenderingZone.Controls.Add(newControl);


            newControl.BringToFront();
            newControl.PerformLayout();
            _formRef.RenderingZone.PerformLayout();

                        
            // A modal control disables the main form's commands. Any other control re-enables
            // them, even if a modal one lies below it.
            if (newControl.Modale)
            {
                _formRef.AbilitaDisabilitaComandiInterfaccia(false);
            }
            else
            { 
                _formRef.AbilitaDisabilitaComandiInterfaccia(true);
            }



            if (newControl is IShowableUserControl showableUC2)
            {
                // AfterShown runs once the control is docked, in front and laid out.
                showableUC2.AfterShown();
            }
        }


        private enum StackActionEnum { Add, Remove, Generic }
        /// <summary>
        /// Metodo che logga uno stack con i nomi dei componenti caricati nel form
        /// </summary>
        private void LogDebuggingInfo(StackActionEnum pAction, TestScrapingLauncher.Controlli.UcBase pUserControl)
        {
            // Logs only when running from Visual Studio. A failure while logging is logged in red
            // and not propagated.
            try
            {
                // Esci subito se non stai eseguendo da Visual Studio
                if (!CIstanzaScraping.EsecuzioneDaVisualStudio)
                    return;

                string actionText = pAction switch
                {
                    StackActionEnum.Add => "Aggiungo",
                    StackActionEnum.Remove => "Rimuovo",
                    _ => "Azione generica"
                };

                string stackSnapshot = string.Join(" -> ",
                    userControlStack.Select(uc => uc.GetType().Name)
                );

                string currentUCName = pUserControl?.GetType().Name ?? "n.d.";

                _formRef?.Logga($"      ==> {actionText} usercontrol: {currentUCName}, stack count: {userControlStack.Count} Stack attuale: {stackSnapshot}",
                                System.Drawing.Color.Blue);

            }
            catch (Exception ex)
            {
                // In caso di errori nel logging, non bloccare il flusso reale
                _formRef?.Logga($"Errore durante il logging dello stack: {ex.Message}", System.Drawing.Color.Red);
            }
        }




        /// <summary>
        /// Funzione che ci ritorna alla pagina precedente
        /// rimuove l'attuale e rende l'altra visibile
        /// </summary>
        public void GoBackToPreviousUserControl()
        {
            // Controlliamo che nello contro ci sia almeno un oggetto
            if (this.userControlStack.Count() >= 1)
            {
                // Recuperiamo l'ultima posizione attuale e la rimuoviamo
                UcBase removedControl = CurrentUserControl;
                // If the same instance was pushed twice, Remove takes its lower entry.
                userControlStack.Remove(removedControl);

                // ---- logging ---
                LogDebuggingInfo(StackActionEnum.Remove, removedControl);

                // The control now on top becomes visible. The removed one leaves RenderingZone but
                // is not disposed here.
                if (CurrentUserControl != null)
                    CurrentUserControl.Visible = true;


                // Lo togliamo la controllo
                _formRef.RenderingZone.Controls.Remove(removedControl);

            }


            // Commands are re-enabled even with an empty stack, and even if the control now on top
            // is modal.
            _formRef.AbilitaDisabilitaComandiInterfaccia(true);
        }


        /// <summary>
        /// Chiude tutti gli usercontrol
        /// </summary>
        public void CloseAllUserControls()
        {

            // Each control is disposed. The stack is cleared only after the loop, since changing a
            // list inside its foreach throws.
            foreach (UcBase usc in this.userControlStack)
            {
                // Lo togliamo la controllo
                _formRef.RenderingZone.Controls.Remove(usc);
                usc.Dispose();
            }

            this.userControlStack.Clear();


            // ---- logging ---
            LogDebuggingInfo(StackActionEnum.Generic, null);


            _formRef.AbilitaDisabilitaComandiInterfaccia(true);

        }


    }
}
