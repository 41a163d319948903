/*
 * Forwards each weighbridge document, image and plate operation to a remote HTTP API under the
 * Submit route of TORNETRASettings.WeighBridgeApiBaseUrl. Every method follows the same sequence.
 * It constructs the validator on any input model, creates a client from the factory by the name
 * "HttpClientWithSSLUntrusted", attaches TORNETRASettings.WeighbridgeToken as a Bearer header and
 * sends one request. It then hands the response to ApiResult, which yields either nothing or a
 * typed value. No state is kept between calls; the token and base URL are read from the settings
 * on each call, so changes there apply to the next request.
 */
using LibCoreStandard.Attribute;
using LibCoreStandard.ObjHelper;
using Newtonsoft.Json;
using SharedProjectWeighbridge;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;

namespace WeighbrideLib.Api_Repository
{
    /// <summary>
    /// The factory from the primary constructor is passed to ApiServiceBase, and the methods reach
    /// it through the base's _httpClientFactory rather than the parameter.
    /// </summary>
    public class WeightApiService(IHttpClientFactory httpClientFactory) : ApiServiceBase(httpClientFactory), IWeightService
    {
        public async Task DeleteDocument(Guid id)
        {
            // IHttpClientFactory.CreateClient returns a new HttpClient per call, so the
            // authorization header set next belongs only to this method's client instance.
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
             scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // The Guid is interpolated in its default hyphenated form, which needs no URL
            // escaping, e.g. id=3f2504e0-4f89-11d3-9a0c-0305e82c3301.
            var response = await client.DeleteAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/Remove?id={id}");

            // The string type argument is not returned; the caller gets only a completed task once
            // ApiResult has processed the response.
            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task EditDocument(WeighbridgeRowEdit argo, Guid id)
        {
            // The validator is built with the model before any client is created or anything is
            // sent, so whatever checking it does runs ahead of the request; the instance itself is
            // discarded.
            new ValidatorAtrrbute<WeighbridgeRowEdit>(argo);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            // Serialized with Newtonsoft.Json into a UTF-8 JSON body, unlike the PutAsJsonAsync
            // and PostAsJsonAsync calls below, which use System.Text.Json; serializer attributes
            // on a model are honored only by their own library.
            var content = new StringContent(JsonConvert.SerializeObject(argo), Encoding.UTF8, "application/json");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                 scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // Sent as PATCH to EditAll, with the document id in the query string and the edited
            // fields in the body.
            var response = await client.PatchAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/EditAll?id={id}", content);

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task EditEmptyLoading(SubmitLoadingEmpty emptyLoading, Guid loadingId)
        {
            new ValidatorAtrrbute<SubmitLoadingEmpty>(emptyLoading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                 scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // PUT with a System.Text.Json body; the loading id travels in the query string, not
            // inside the model.
            var response = await client.PutAsJsonAsync(
                $"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/EditLoadingEmpty?id={loadingId}", emptyLoading);

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task EditFullUnloading(SubmitUnLoadingFill fullUnloading, Guid unloadingId)
        {
            new ValidatorAtrrbute<SubmitUnLoadingFill>(fullUnloading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                       scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // Same PUT pattern as EditEmptyLoading, addressed by the unloading id.
            var response = await client.PutAsJsonAsync(
                $"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/EditUnLoadingFill?id={unloadingId}", fullUnloading);

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task<Guid> InsertEmptyLoading(SubmitLoadingEmpty emptyLoading)
        {
            new ValidatorAtrrbute<SubmitLoadingEmpty>(emptyLoading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                       scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.PostAsJsonAsync(
                TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/InsertLoadingEmpty", emptyLoading);

            // ApiResult<Guid> reads the identifier of the inserted record from the response and
            // returns it to the caller.
            return await new ApiResult<Guid>().GetResultAsObject(response);
        }

        public async Task InsertEmptyUnloading(SubmitUnLoadingEmpty emptyUnloading)
        {
            new ValidatorAtrrbute<SubmitUnLoadingEmpty>(emptyUnloading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            var content = new StringContent(JsonConvert.SerializeObject(emptyUnloading), Encoding.UTF8, "application/json");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
              scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // Although it inserts, this call is a PATCH with a Newtonsoft body and returns no id,
            // unlike the POST in InsertEmptyLoading.
            var response = await client.PatchAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/InsertUnLoadingEmpty", content);

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task InsertFullLoading(SubmitLoadingFill fullLoading)
        {
            new ValidatorAtrrbute<SubmitLoadingFill>(fullLoading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            var content = new StringContent(JsonConvert.SerializeObject(fullLoading), Encoding.UTF8, "application/json");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
             scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // Same PATCH pattern as InsertEmptyUnloading; no identifier comes back.
            var response = await client.PatchAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/InsertLoadingFill", content);

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        public async Task<Guid> InsertFullUnloading(SubmitUnLoadingFill fullUnloading)
        {
            new ValidatorAtrrbute<SubmitUnLoadingFill>(fullUnloading);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
             scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.PostAsJsonAsync(
                TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/InsertUnLoadingFill", fullUnloading);

            // Returns the Guid that ApiResult reads from the POST response, as InsertEmptyLoading
            // does.
            return await new ApiResult<Guid>().GetResultAsObject(response);
        }

        public async Task<Guid> InsertTwowayLoading(WeighbridgeRowBase argo)
        {
            new ValidatorAtrrbute<WeighbridgeRowBase>(argo);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                    scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // The route segment InsertLoadingTowWay is used verbatim, and the base row model is
            // posted as the body.
            var response = await client.PostAsJsonAsync(
             TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/InsertLoadingTowWay", argo);

            return await new ApiResult<Guid>().GetResultAsObject(response);
        }

        public async Task<Guid> AddImageToDocument(RelatedImgAdd image)
        {
            new ValidatorAtrrbute<RelatedImgAdd>(image);

            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
              scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // The explicit type argument makes System.Text.Json serialize by the declared
            // RelatedImgAdd type.
            var response = await client.PostAsJsonAsync<RelatedImgAdd>(
                TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/AddRelatedImg", image);

            return await new ApiResult<Guid>().GetResultAsObject(response);
        }

        public async Task<byte[]> GetDocumentImageById(Guid imageId)
        {
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
             scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.GetAsync(
                $"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/GiveImageByte?idImage={imageId}");

            // The image comes back as one byte array read by ApiResult, so the whole image is held
            // in memory.
            return await new ApiResult<byte[]>().GetResultAsObject(response);
        }

        /// <summary>
        /// Not marked async, so the exception below is thrown directly at the call site rather than
        /// being stored in a returned task.
        /// </summary>
        public Task<string> GetImagePathById(Guid ImageId)
        {
            // Every call throws TornetraException; this implementation offers no image path.
            throw new TornetraException("این تابع فقط در حالت محلی صدا زده میشود");
        }

        public async Task RemoveDocumentImage(Guid imageId)
        {
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
            scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.DeleteAsync(
                $"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/RemoveRelatedImg?id={imageId}");

            await new ApiResult<string>().GetResultAsVoid(response);
        }

        /// <summary>
        /// As an async iterator, nothing runs until the caller starts enumerating; the client is
        /// created and the request sent on the first MoveNextAsync.
        /// </summary>
        public async IAsyncEnumerable<Guid> GetDocumentImages(Guid documentId)
        {
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
            scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.GetAsync(
                $"{TORNETRASettings.WeighBridgeApiBaseUrl}/Submit/ListImageOneWeight?idWeight={documentId}");

            // Each Guid is yielded as the ApiResult sequence produces it rather than being
            // collected into a list here.
            IAsyncEnumerable<Guid> images = new ApiResult<Guid>().GetReusltAsAsyncList(response);
            await foreach (Guid item in images)
                yield return item;
        }

        public async Task<long> GenerateUniqueDocumentNumber()
        {
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
            scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            var response = await client.GetAsync(
                TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/GenerateUniqueDocumentNumber");

            // Uniqueness is left to the API endpoint; this method only returns the long that
            // ApiResult reads.
            return await new ApiResult<long>().GetResultAsObject(response);
        }

        public async Task<IVehicleTraffic> GetPlateLastData(string plateNumber)
        {
            var client = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                 scheme: "Bearer", parameter: TORNETRASettings.WeighbridgeToken);
            // The plate string is posted as the JSON body, so it arrives as a quoted JSON string
            // such as "12A34567" rather than as a query value.
            var response = await client.PostAsJsonAsync(
                TORNETRASettings.WeighBridgeApiBaseUrl + "/Submit/GetPlateLastData", plateNumber);

            // ApiResult reads into the concrete VehicleTraffic type, and the value is returned
            // through the IVehicleTraffic interface.
            return await new ApiResult<VehicleTraffic>().GetResultAsObject(response);
        }
    }
}
