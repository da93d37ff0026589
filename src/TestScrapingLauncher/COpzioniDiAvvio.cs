/*
 * Declares the command-line switches read with the CommandLine library: a debug flag, plus the
 * named-pipe channel and client id used when a launcher starts the program. All three are
 * optional.
 */
using CommandLine;

namespace TestScrapingLauncher;

/// <summary>
/// Opzioni di avvio dalla shell di comando
/// </summary>
public class COpzioniDiAvvio
{
    [Option('D', "Debug", Required = false, HelpText = "Esegui in modalità debug")]
    public bool Debug { get; set; }

    [Option('N', "NPName", Required = false, HelpText = "Il canale NamedPipe, per avvio da Launcher")]
    public string? NPName { get; set; }

    [Option('I', "NPClientID", Required = false, HelpText = "L'id NamedPipe, per avvio da Launcher")]
    public string? NPClientID { get; set; }

}
