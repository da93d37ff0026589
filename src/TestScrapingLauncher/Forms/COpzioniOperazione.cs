/*
 * Holds one selectable operation's state: enum value, linked button, popup image, selection flag,
 * prices, launch wizard and help text; name, button and operation come from the primary
 * constructor.
 */
using SolteDex.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli.Wizards;
using Telerik.WinControls;

namespace TestScrapingLauncher.Forms;

public class COpzioniOperazione(string pNomeOperazione, DalriNixRadButton pBottone, OperazioniDisponibiliEnum pOperazione)
{
	public OperazioniDisponibiliEnum operazione { get; set; } = pOperazione;
	public DalriNixRadButton bottoneRiferimento { get; set; } = pBottone;
	public RadSvgImage immagineSvgPopup { get; set; }
	public bool selezionata { get; set; }
	public double prezzo_annuale { get; set; }
	public double rateo { get; set; }
	public ILancioWizard WizardLancio { get; set; }
	public string nomeOperazione { get; set; } = pNomeOperazione;
	/// <summary>
	/// Starts true, so an operation counts as licensed until set otherwise.
	/// </summary>
	public bool operazioneLicenziata { get; set; } = true;
	public string testoHelp { get; set; } = "";
}
