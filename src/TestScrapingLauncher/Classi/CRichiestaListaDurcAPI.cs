/*
 * Defines the request body and the per-item response of a list API. Dates travel as strings and
 * states as integer codes, and applicativo defaults to "caronte".
 */
namespace TestScrapingLauncher.Classi
{
	public class CRichiestaListaDurcAPI
	{
		public string cod_cliente { get; set; }
		public string password { get; set; }

		public string applicativo { get; set; } = "caronte";

		public string da_data { get; set; }

		public string a_data { get; set; }

		public List<int> stati { get; set; }
	}

	public class CRichiestaListaDurcAPIResponse
	{
		public string cf { get; set; }

		public string data_richiesta { get; set; }

		public string sog_richiedente { get; set; }

		public int stato { get; set; }

		public string data_scadenza { get; set; }

		public string durc_id { get; set; }

		public string ragione_sociale { get; set; }

		public string pec_mittente { get; set; }
	}
}
