/*
 * Wraps the weighbridge server's Report endpoints behind IReportService. Each method creates a
 * named client from the factory held by the base class, attaches the bearer token from
 * TORNETRASettings, and sends a GET or a JSON POST to a path under WeighBridgeApiBaseUrl. It then
 * hands the HttpResponseMessage to ApiResult<T>, which turns it into a single value, a list or an
 * async stream. No state is kept between calls, and the settings are read again on every request.
 */
using SharedProjectWeighbridge;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;

namespace WeighbrideLib.Api_Repository
{
    public class ReportApiService : ApiServiceBase, IReportService
    {
        /// <summary>
        /// The factory is only passed to the base class, which exposes it as _httpClientFactory for
        /// every method below.
        /// </summary>
        public ReportApiService(IHttpClientFactory httpClientFactory)
            : base(httpClientFactory)
        {
        }

        public async Task<int> GetReportCount(FilterDbReportBase filter)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            // Setting the header on DefaultRequestHeaders only affects this call's client, because
            // IHttpClientFactory returns a new HttpClient from each CreateClient call. The token
            // is read at call time, so a changed setting applies to the next request.
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // The filter is serialized into the JSON request body, so its properties travel as the
            // body rather than the query string.
            var response = await httpClient.PostAsJsonAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Report/ReportCount", filter);

            return await new ApiResult<int>().GetResultAsObject(response);
        }


        public async Task<WeighbridgeRowReport> GetDocumentById(System.Guid documentId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // The Guid is interpolated in its default hyphenated hex form, which needs no URL
            // escaping.
            var response = await httpClient.GetAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Report/GetDocumentById?documentId={documentId}");

            return await new ApiResult<WeighbridgeRowReport>().GetResultAsObject(response);
        }

        public async Task<IEnumerable<string>> GetStoreList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/StoreList");

            // ApiResult is typed by the element type string, and the call asks it for a list of
            // those elements.
            return await new ApiResult<string>().GetReusltAsList(response);
        }



        public async Task<IEnumerable<string>> GetProductList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/ProdouctList");

            return await new ApiResult<string>().GetReusltAsList(response);
        }

        public async Task<IEnumerable<string>> GetSenderReciverList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/SenderReceiverList");

            return await new ApiResult<string>().GetReusltAsList(response);
        }


        public async Task<IEnumerable<string>> GetCarTypesList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/TypeCargoVehicleList");

            return await new ApiResult<string>().GetReusltAsList(response);
        }






        /// <summary>
        /// Count is a byte, so only 0 to 255 can be requested. For example, count 10 produces the
        /// query ?argo=10.
        /// </summary>
        public async IAsyncEnumerable<WeighbridgeRowReport> GetEndTaskCartableReport(byte count)
        {
            // As an async iterator, this body does not run when the method is called. The client
            // is created and the request is sent only when the caller starts enumerating, and
            // again on each new enumeration.
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var response = await httpClient.GetAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Report/ReportsEndTaskCartable?argo={count}");

            var reports = new ApiResult<WeighbridgeRowReport>().GetReusltAsAsyncList(response);
            // Items are re-yielded one at a time as ApiResult produces them, so the caller can
            // process rows before the whole sequence has been consumed.
            await foreach (var item in reports)
            {
                yield return item;
            }
        }

        public async IAsyncEnumerable<LoadingEmptyReport> GetLoadingCartableList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // As in the other streaming methods, this GET is deferred until the first await
            // foreach step.
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/CartableLoading");

            var reports = new ApiResult<LoadingEmptyReport>().GetReusltAsAsyncList(response);
            await foreach (var item in reports)
            {
                yield return item;
            }
        }



        public async IAsyncEnumerable<WeighbridgeRowReport> GetReport(FilterDbReport filter)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // Because the method body is deferred, the filter is serialized only when enumeration
            // begins. Any changes made to the same filter object after the call but before
            // enumeration are what get sent.
            var response = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/Report", filter);

            var reports = new ApiResult<WeighbridgeRowReport>().GetReusltAsAsyncList(response);
            await foreach (var item in reports)
            {
                yield return item;
            }
        }

        public async IAsyncEnumerable<UnLoadingReport> GetUnloadingCartableList()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // The response rows are read into UnLoadingReport, so their shape must match that type
            // for ApiResult to produce items.
            var response = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Report/CartableUnLoading");

            var reports = new ApiResult<UnLoadingReport>().GetReusltAsAsyncList(response);
            await foreach (var item in reports)
            {
                yield return item;
            }
        }
    }
}
