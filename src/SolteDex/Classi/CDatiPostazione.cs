/*
 * Plain data holder for one workstation, with no behaviour: machine name and code, activation and
 * last-access times, operating system, program and database versions, active flag and debug text.
 */
namespace SolteDex.Classi;
using System;

public class CDatiPostazione
{
    public string nomeMacchina { get; set; }
    public string codiceMacchina { get; set; }
    public DateTime dataAttivazione { get; set; }
    public DateTime dataUltimoAccesso { get; set; }
    public string sistemaOperativo { get; set; }
    public string versioneProgramma { get; set; }
    public string versioneDB { get; set; }
    public bool attiva { get; set; }
    public string debug { get; set; }
}
