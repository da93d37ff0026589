using SolteDex;
using Newtonsoft.Json;

using System.Text.Json.Serialization;

namespace SolteDex.Classi;


/// <summary>
/// Classe base per impostare i parametri di lancia di un'operazione di scraping
/// Ciascuna operazione potrà avere una suaclasse parametri distinta
/// </summary>
public class CParametriLancioOperazioneBase
{
    /// <summary>
    /// Serve se l'utenza consente di creare e gestire profili multipli. Accade tipicamente quando nel profilo
    /// tid_profilo=30 (ProfiloPrivatoEnum.caf30CaronteCaf)
    /// </summary>
    public bool AbilitaProfiliMultipli { get; set; }

    /// <summary>
    /// Permette di abilitare la multiselezione dei condomini
    /// Default ABILITATO
    /// </summary>
    public bool AbilitaCondominiMultipli { get; set; } = true;

    /// <summary>
    /// Se AbilitaCondominiMultipli è vero, permette la selezione dello stato dei condomini da selezionare
    /// </summary>
    public bool AbilitaSceltaDate { get; set; } = true;

    /// <summary>
    /// Se Vero, permette di disabilitare i check box e bottoni che servono per manipolare i condomini
    /// </summary>
    public bool AbilitaSceltaCondomini { get; set; } = true;

    /// <summary>
    /// Se Vero, prima di porre a vero il parametro pValoreDownloadCheckBox, controlla i parametri di lancio
    /// </summary>
    public bool UtilizzaUltimiParametriLancio { get; set; } = true;

    /// <summary>
    /// Se l'operazione produce files in locale, definirà la cartella dei files
    /// </summary>
    public string CartellaFiles { get; set; } = "";

    /// <summary>
    /// Alcune operazioni non richiedono né verifica credenziali né verifica autenticazione
    /// Ad esempio i download  e le scadenziere la non le effettuano
    /// </summary>
    public bool RichiedeCredenzialiAde { get; set; } = true;

    /// <summary>
    /// Indica se deve controllare i servizi per gestore e disabilitare i condomini senza il servizio
    /// </summary>
    public bool AbilitaControlloServiziNeiGestori { get; set; }

    /// <summary>
    /// Disabilita i condomini senza licenza
    /// </summary>
    public bool DisabilitaCondominiSenzaLicenza { get; set; } = true;

    /// <summary>
    /// Attivabile su profili CAF (profilo privato)
    /// </summary>
    public bool UsaSottoCartellaProfilo { get; set; } = true;

    /// <summary>
    /// Modalità di lancio operazione se asincrona o no
    /// </summary>
    public CModalitaLancioOperazioneEnum ModalitaLancioOperazione { get; set; } = CModalitaLancioOperazioneEnum.Asincrona;

    /// <summary>
    /// Starts false, unlike most flags above that start true; CartellaFiles is meant to hold the
    /// folder for the produced files.
    /// </summary>
    public bool ProduceFiles {  get; set; } 

    /// <summary>
    /// Starts false; an operation must set it explicitly.
    /// </summary>
    public bool MostraBrowser { get; set; }

    /// <summary>
    /// Attivo di default solo per le controparti WEBHO su profili CAF.
    /// </summary>
    public bool RichiediCodiceFiscale { get; set; }

    /// <summary>
    /// Indica se attivare o meno l'operazione verifica su caronte
    /// </summary>
    public bool AbilitaOperazioneVerifica { get; set; } 

    /// <summary>
    /// Filtro:Indica se limitare l'utilizzo delle funzionalità ai soli profili CAF.
    /// </summary>
    public bool SoloProfiliCaf { get; set; } 

    /// <summary>
    /// Abilita lo strumento per incollare le date da Excel
    /// </summary>
    public bool AbilitaIncollaDaExcel { get; set; }



}
