/*
 * Wraps the weighbridge API's exam endpoints. Each method gets a client from the injected factory
 * and sets a bearer token read from TORNETRASettings for that call. It then sends one request to
 * WeighBridgeApiBaseUrl plus an /Exam path and passes the response to ApiResult, which turns it
 * into nothing, a single value or a stream of items. Form, exam and opinion inputs go through
 * ValidatorAtrrbute before any request is built. No state is kept between calls, so the methods
 * can be called in any order.
 */
using LibCoreStandard.Attribute;
using SharedProjectWeighbridge;
using System.Text.Json;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Newtonsoft.Json;
using System.Text;

namespace WeighbrideLib.Api_Repository;

public class ExamineApiService : ApiServiceBase, IExamineService
{
    public ExamineApiService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task AddTypeOfExperiment(ExamFormeBase examineType)
    {
        // The validator instance is thrown away, so only its constructor's work on examineType
        // matters. It runs before the client is created, so nothing is sent if it throws.
        _ = new ValidatorAtrrbute<ExamFormeBase>(examineType);

        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        // The token is read on every call and the header is set only on the client just created,
        // so a changed WeighbridgeToken applies from the next request on.
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // PostAsJsonAsync serializes with System.Text.Json web defaults, so property names are
        // sent in camelCase.
        var result = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/InsertExamForm", examineType);

        await new ApiResult<String>().GetResultAsVoid(result);
    }

    public async Task EditTypeOfExperiment(ExamFormeBase examineType, int id)
    {
        _ = new ValidatorAtrrbute<ExamFormeBase>(examineType);

        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // Unlike the POST methods, this body is built with Newtonsoft's default settings, which
        // keep property names as declared. Switching serializers here would change the JSON the
        // PATCH endpoint receives.
        StringContent uploadString = new StringContent(JsonConvert.SerializeObject(examineType), Encoding.UTF8, "application/json");
        // The form id goes in the query string and the new form content goes in the body.
        var result = await httpClient.PatchAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Exam/EditExamForm?id={id}", uploadString);

        await new ApiResult<String>().GetResultAsVoid(result);
    }

    public async Task DeleteTypeOfExperiment(int id)
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        var result = await httpClient.DeleteAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Exam/RemoveExamForm?id={id}");

        await new ApiResult<String>().GetResultAsVoid(result);
    }
    public async Task<int> GetExamReportCount(ReportExamFilterBase filter)
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // The filter is sent as a POST body, and ApiResult<int> reads the count from the response.
        var result = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/ReportAllExamCount", filter);

        return await new ApiResult<int>().GetResultAsObject(result);
    }

    public async Task AddExperiment(ExamBase experiment)
    {
        _ = new ValidatorAtrrbute<ExamBase>(experiment);

        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        var result = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/InsertExam", experiment);

        await new ApiResult<String>().GetResultAsVoid(result);
    }
    public async Task DeleteExperiment(int id)
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // An exam is removed by its own id, on a different path from RemoveExamForm.
        var result = await httpClient.DeleteAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Exam/RemoveExam?id={id}");

        await new ApiResult<String>().GetResultAsVoid(result);
    }
    public async Task UpdateExpertOpinion(ExportOpinion expertOpinion)
    {
        _ = new ValidatorAtrrbute<ExportOpinion>(expertOpinion);

        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        StringContent uploadString = new StringContent(JsonConvert.SerializeObject(expertOpinion), Encoding.UTF8, "application/json");
        // This uses the same Newtonsoft body as EditTypeOfExperiment, but the URL carries no id,
        // so the endpoint gets only what is serialized from expertOpinion.
        var result = await httpClient.PatchAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/UpdateExpertOpinion", uploadString);

        await new ApiResult<String>().GetResultAsVoid(result);
    }

    /// <summary>
    /// Because this is an async iterator, no request is sent until the caller starts enumerating,
    /// and each new enumeration sends a new POST. Items are read as ExamReport and yielded as
    /// IExamReport.
    /// </summary>
    public async IAsyncEnumerable<IExamReport> GetExperimentReport(ReportExamFilter filter)
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        var result = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/ReportAllExam", filter);

        await foreach (var item in new ApiResult<ExamReport>().GetReusltAsAsyncList(result))
            yield return item;
    }

    public async IAsyncEnumerable<ExamFormeReport> GetExperimentsTypesList()
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // This is a plain GET with no filter, so every form type the endpoint returns is streamed
        // back.
        var result = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Exam/ReportExamForm");

        await foreach (var item in new ApiResult<ExamFormeReport>().GetReusltAsAsyncList(result))
            yield return item;
    }

    public async IAsyncEnumerable<IExamReport> GetExprimentsByDocumentId(Guid id)
    {
        var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
        // The Guid is written in its default hyphenated form as the idWeigh query value.
        var result = await httpClient.GetAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/Exam/ReportExamOneWeigh?idWeigh={id}");

        await foreach (var item in new ApiResult<ExamReport>().GetReusltAsAsyncList(result))
            yield return item;
    }
}
