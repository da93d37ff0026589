/*
 * Runs an async job while showing a small non-modal waiting window centred over an owner form.
 * Each MostraForm* variant wraps the caller's job in a lambda that receives the window, so Esegui
 * can pass it the window's cancellation token or progress reporter, and the job decides whether to
 * use them. Esegui disables the owner, shows the window, awaits the job and turns any exception
 * into an error result. It then restores the owner's previous Enabled state and closes the window.
 */
using SolteDex.Classi;
using System.Threading;

namespace TestScrapingLauncher.Forms;

/// <summary>
/// Finestrella di attesa sopra la finestra che la apre: la barra animata con un testo (lo spinner di FrmIniziale) e i MostraForm* che eseguono
/// un lavoro mostrandola, con l'avanzamento se il lavoro lo comunica e il pulsante Annulla se il lavoro accetta un CancellationToken.
/// </summary>
public class FrmProgress : Form
{
	private readonly Label lblTesto = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
	private readonly ProgressBar prgAvanzamento = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Style = ProgressBarStyle.Marquee };
	private readonly Button cmdAnnulla = new Button { Text = "Annulla", Dock = DockStyle.Bottom, Visible = false };
	/// <summary>
	/// Cancelled only by the Annulla button; the job receives its token only through the
	/// CancellationToken overload of MostraForm.
	/// </summary>
	private readonly CancellationTokenSource _annullamento = new CancellationTokenSource();
	private readonly IProgress<CProgressoElaborazione> _avanzamento;

	public FrmProgress(Form pProprietario)
	{
		Text = CIstanzaScraping.nomeProdotto;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		ControlBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.Manual;
		Size = new Size(380, 140);
		Controls.Add(lblTesto);
		Controls.Add(prgAvanzamento);
		Controls.Add(cmdAnnulla);
		// Cancellation is cooperative: the window stays open until the job returns, and disabling
		// the button makes a second click do nothing.
		cmdAnnulla.Click += (s, e) =>
		{
			_annullamento.Cancel();
			cmdAnnulla.Enabled = false;
			lblTesto.Text = "Annullamento in corso...";
		};
		// Progress<T> posts reports to the synchronization context current here, so a job
		// reporting from another thread still updates the controls on that context.
		_avanzamento = new Progress<CProgressoElaborazione>(MostraAvanzamento);
		Owner = pProprietario;
		InizializzaPosizioneForm(pProprietario);
	}

	/// <summary>Al centro della finestra pForm</summary>
	public void InizializzaPosizioneForm(Form pForm)
	{
		if (pForm != null)
		{
			// Example: owner 800x600 at (100,50) and this window 380x140 give (100+210, 50+230) =
			// (310,280).
			Location = new Point(pForm.Left + (pForm.Width - Width) / 2, pForm.Top + (pForm.Height - Height) / 2);
		}
	}

	/// <summary>Avvia (pMostra) o ferma l'animazione, con il testo dato; la finestra la mostra e nasconde chi la usa</summary>
	public void MostraNascondiSpinner(bool pMostra, string pTesto)
	{
		lblTesto.Text = pTesto;
		prgAvanzamento.Style = ProgressBarStyle.Marquee;
		// Speed 0 stops the animation but keeps the marquee style.
		prgAvanzamento.MarqueeAnimationSpeed = pMostra ? 30 : 0;
	}

	private void MostraAvanzamento(CProgressoElaborazione pProgresso)
	{
		prgAvanzamento.Style = ProgressBarStyle.Continuous;
		// Clamped because Value outside the default 0..100 range throws: 150 becomes 100, -5
		// becomes 0.
		prgAvanzamento.Value = Math.Max(0, Math.Min(100, pProgresso.PercentualeAvanzamento));
		// A custom message wins; otherwise {0} is the item number and {1} the total, so "Elemento
		// {0} di {1}" with 3 and 10 gives "Elemento 3 di 10". A null template gives empty text.
		lblTesto.Text = !string.IsNullOrEmpty(pProgresso.MessaggioPersonalizzato) ? pProgresso.MessaggioPersonalizzato
			: string.Format(pProgresso.MessaggioDaFormattare ?? "", pProgresso.NumeroElemento, pProgresso.TotaleElementi);
	}

	public static Task<CEsitoOperazione> MostraForm(string pTitolo, string pTesto, Form pProprietario, Func<Task<CEsitoOperazione>> pLavoro)
	{
		return Esegui(pTitolo, pTesto, pProprietario, false, frm => pLavoro());
	}

	public static Task<CEsitoOperazione> MostraForm(string pTitolo, string pTesto, Form pProprietario, Func<CancellationToken, Task<CEsitoOperazione>> pLavoro)
	{
		return Esegui(pTitolo, pTesto, pProprietario, true, frm => pLavoro(frm._annullamento.Token));
	}

	public static Task<CEsitoOperazione> MostraFormConParametroOggetto<T>(string pTitolo, string pTesto, Form pProprietario, T pOggetto,
		Func<T, IProgress<CProgressoElaborazione>, Task<CEsitoOperazione>> pLavoro)
	{
		return Esegui(pTitolo, pTesto, pProprietario, false, frm => pLavoro(pOggetto, frm._avanzamento));
	}

	public static Task<CEsitoOperazione> MostraFormConParametroOggettoEBool<T>(string pTitolo, string pTesto, Form pProprietario, T pOggetto, bool pValore,
		Func<T, IProgress<CProgressoElaborazione>, bool, Task<CEsitoOperazione>> pLavoro)
	{
		return Esegui(pTitolo, pTesto, pProprietario, false, frm => pLavoro(pOggetto, frm._avanzamento, pValore));
	}

	/// <summary>Esegue il lavoro con la finestra aperta e la finestra proprietaria disattivata; un'eccezione diventa un esito di errore</summary>
	private static async Task<CEsitoOperazione> Esegui(string pTitolo, string pTesto, Form pProprietario, bool pAnnullabile, Func<FrmProgress, Task<CEsitoOperazione>> pLavoro)
	{
		using (FrmProgress frm = new FrmProgress(pProprietario))
		{
			frm.Text = string.IsNullOrEmpty(pTitolo) ? CIstanzaScraping.nomeProdotto : pTitolo;
			frm.cmdAnnulla.Visible = pAnnullabile;
			frm.MostraNascondiSpinner(true, pTesto);
			// Keeps the earlier state so an owner that was already disabled stays disabled
			// afterwards.
			bool proprietarioAttivo = pProprietario?.Enabled ?? false;
			if (pProprietario != null)
			{
				pProprietario.Enabled = false;
			}
			// Show rather than ShowDialog, so the await does not block and the message loop keeps
			// running; input to the owner is blocked by disabling it instead.
			frm.Show();
			try
			{
				return await pLavoro(frm);
			}
			catch (Exception ex)
			{
				// A thrown OperationCanceledException also lands here, so callers always get a
				// result and never an exception.
				CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.errore, pTesto);
				esito.AssegnaEsitoDaEccezione(ex, pTesto);
				return esito;
			}
			finally
			{
				if (pProprietario != null)
				{
					pProprietario.Enabled = proprietarioAttivo;
				}
				frm.Close();
			}
		}
	}
}
