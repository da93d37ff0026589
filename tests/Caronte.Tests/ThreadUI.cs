using System.Windows.Forms;
using Xunit;

namespace Caronte.Tests
{
    // Il thread delle finestre, come quello del programma: uno solo per tutti i test (mono instrada le continuazioni di WinForms
    // al primo thread che ne crea il contesto), STA e con il ciclo dei messaggi sempre attivo. Esegui vi porta un lavoro asincrono:
    // le finestre create lì vi restano e gli await tornano su quel thread.
    internal static class ThreadUI
    {
        private static readonly SynchronizationContext _contesto = Avvia();

        /// <summary>
        /// Starts the UI thread and returns its context only after the thread has created it, so
        /// _contesto is never null.
        /// </summary>
        private static SynchronizationContext Avvia()
        {
            SynchronizationContext contesto = null;
            using ManualResetEventSlim pronto = new ManualResetEventSlim();
            Thread ui = new Thread(() =>
            {
                contesto = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(contesto);
                // Signalled after SetSynchronizationContext, so when Wait returns, contesto is
                // already assigned.
                pronto.Set();
                // Run with no form keeps the message loop alive for the whole process.
                // IsBackground lets the process exit without stopping it.
                Application.Run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            pronto.Wait();
            return contesto;
        }

        // Durante il lavoro risponde alle finestre modali che si aprono (messaggi, dialoghi): pRisposta riceve ciascuna; se manca, le chiude
        public static System.Windows.Forms.Timer RispondiAlleFinestre(Action<Form> pRisposta = null)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            // Every 200 ms it looks only at modal forms of this thread (InvokeRequired false).
            // ToList copies the list because closing a form changes OpenForms.
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired).ToList().ForEach(pRisposta ?? (f => f.Close()));
            timer.Start();
            // Meant for a using: disposing the timer stops the answers.
            return timer;
        }

        public static void Esegui(Action pLavoro, int pSecondi = 60) => Esegui(() => { pLavoro(); return Task.CompletedTask; }, pSecondi);

        public static void Esegui(Func<Task> pLavoro, int pSecondi = 60)
        {
            TaskCompletionSource<bool> fine = new TaskCompletionSource<bool>();
            // Post queues the work on the UI thread. The TaskCompletionSource carries the result
            // or exception back, and Wait rethrows it wrapped in an AggregateException.
            _contesto.Post(async _ =>
            {
                try
                {
                    await pLavoro();
                    fine.SetResult(true);
                }
                catch (Exception ex)
                {
                    fine.SetException(ex);
                }
            }, null);
            // After pSecondi seconds (60 by default), a stuck UI thread fails the test instead of
            // hanging the run.
            Assert.True(fine.Task.Wait(TimeSpan.FromSeconds(pSecondi)), "lavoro sul thread delle finestre fermo");
        }
    }
}
