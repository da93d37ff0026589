/*
 * Wraps three calls to a DURC REST API made with RestSharp: reading the list of practices, marking
 * a tax code as having no DURC, and uploading a PDF. Each method builds a fresh RestClient on the
 * endpoint taken from Session settings at construction and sends the api-key-gestione header.
 * Every exception is caught. The list call shows a message box and returns null. The other two
 * return a (success, message) tuple whose message is empty whenever no exception occurred,
 * whatever the HTTP status.
 */
using static TestScrapingLauncher.Classi.AppCaronte;
using SolteDex.Classi;
using RestSharp;

namespace TestScrapingLauncher.Classi.API
{
    public class CRestApiHelperDurc
    {
        /// <summary>
        /// The constructor overwrites this value, so it never reaches a request.
        /// </summary>
        private string _baseEndPoint = "https://durc.example/v1";

        public CRestApiHelperDurc()
        {
            // The setting is read once here, so a later change to Session.settings does not affect
            // an instance that already exists.
            _baseEndPoint = Session.settings.url_api_durc;
        }

        public async Task<List<CApiDurcElencoPraticheResponse>> GetElencoPratiche(CancellationToken pCancellationToken)
        {
            try
            {
                RestClient restClient = new RestClient(_baseEndPoint);
                RestRequest request = new RestRequest("/gestione/elenco_pratiche");
                request.AddHeader("api-key-gestione", "API_KEY_PLACEHOLDER");
                // The JSON body is deserialized into the list. Any exception from the call,
                // cancellation included, goes to the catch, so callers must handle a null result
                // as well as a list.
                var response = await restClient.GetAsync<List<CApiDurcElencoPraticheResponse>>(request, pCancellationToken);
                return response;
            }
            catch (Exception ex)
            {
                CUtility.CaronteMessageBox("Errore durante la richiesta delle pratiche DURC:\n\r\n\r" + ex.Message, "Errore", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
        }

        public async Task<(bool, string)> DurcNonPresente(string cf, CancellationToken pCancellationToken)
        {
            try
            {
                RestClient restClient = new RestClient(_baseEndPoint);
                RestRequest request = new RestRequest($"/gestione/durc_non_presente/{cf}");
                request.AddHeader("api-key-gestione", "API_KEY_PLACEHOLDER");
                var response = await restClient.PatchAsync(request);
                // A failed request can come back either as IsSuccessful false with an empty
                // message or as an exception, which the catch turns into false plus the exception
                // text.
                return (response.IsSuccessful, "");
            }
            catch (Exception ex)
            {
                // Interpolating ex writes the whole exception text, stack trace included, into the
                // message.
                return (false, $"Errore durante la chiamata API '/gestione/durc_non_presente': {ex}");
            }
        }

        public async Task<(bool, string)> UploadDurc(string filePath, CancellationToken pCancellationToken)
        {
            try
            {
                RestClient restClient = new RestClient(_baseEndPoint);
                RestRequest request = new RestRequest("/gestione/upload", Method.Post);
                request.AddHeader("api-key-gestione", "API_KEY_PLACEHOLDER");
                request.AddHeader("accept", "application/json");
                request.AddHeader("Content-Type", "multipart/form-data");
                // The file at filePath is sent in the form field named pdf.
                request.AddFile("pdf", filePath, "application/pdf");
                // This forces a multipart body even though the request has no other parameters.
                request.AlwaysMultipartFormData = true;

                // ExecuteAsync returns the response for an HTTP error status instead of throwing,
                // so such failures give false with an empty message.
                var response = await restClient.ExecuteAsync(request);
                return (response.IsSuccessful, "");
            }
            catch (Exception ex)
            {
                return (false, $"Errore durante la chiamata API '/gestione/upload': {ex}");
            }
        }
    }
}
