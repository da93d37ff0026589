/*
 * Stores the parameters of one earlier launch (profile names, subject tax codes, date range, year,
 * F24 file type, output folder and option flags) and is the value type of
 * CConfigurazioneDTO.dictUltimiParametriLancio.
 */
using System;
using System.Collections.Generic;
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Automapper.Dto
{
    public class CUltimiParametriLancioDTO
    {
        [BsonId]
        public int Id { get; set; }
        public List<string> listaNomiProfili { get; set; } = new List<string>();
        public List<string> listaCfSoggetti { get; set; } = new List<string>();
        public DateTime dataDa { get; set; }
        public DateTime dataA { get; set; }
        public int Anno { get; set; }
        public TipoFileF24Enum tipoFileF24 { get; set; }
        public bool DownloadFile { get; set; }
        public string Cartella { get; set; } = null!;
        public bool VerificaDurc { get; set; }
        public bool EscludiSDITmax { get; set; }
        public bool SuddividiPerSDI { get; set; }
        public bool SalvaPDF { get; set; }
        /// <summary>
        /// CreaCartellaPerSoggetto and AdesioneAutomatica default to true, and every other bool
        /// here defaults to false.
        /// </summary>
        public bool CreaCartellaPerSoggetto { get; set; } = true;
        public bool Convertip7mInXml { get; set; }
        public bool FattureEmesse { get; set; }
        public bool AdesioneAutomatica { get; set; } = true;
    }
}
