/*
 * Turns a back-end HttpResponseMessage into a typed object, a list, an async stream, raw text or
 * nothing. Each public reader checks IsSuccessStatusCode first. On success it reads the body.
 * Otherwise it reads the body as text and passes the status and text to HandleHttpResponse, which
 * always throws TornetraException, so a failure never comes back as a return value. Only unexpected
 * statuses are logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using System.Text.Json;
using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace WeighbrideLib.Api_Repository
{
    public class ApiResult<T>
    {
        /// <summary>
        /// Used by the list and object readers: property names match regardless of case, and enums
        /// are read from their string names.
        /// </summary>
        private readonly JsonSerializerOptions _settingJson = new()
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// Maps a failed status to an exception. A 400 uses the server's body as the message, while
        /// 404 and 403 get fixed messages. Any other status, such as 500, is logged with its body
        /// before the general failure message is thrown.
        /// </summary>
        private void HandleHttpResponse(HttpStatusCode statusCode, string content)
        {
            if (statusCode == HttpStatusCode.BadRequest)
            {
                throw new TornetraException(content);
            }

            if (statusCode == HttpStatusCode.NotFound)
            {
                throw new TornetraException("داده مورد نظر یافت نشد");
            }

            if (statusCode == HttpStatusCode.Forbidden)
            {
                throw new TornetraException("دسترسی شما به این بخش محدود شده است");
            }

            LogSvave.WriteLog("ApiCall", content);

            throw new TornetraException("در عملکرد سیستم مشکلی رخ داده است");
        }


        /// <summary>
        /// Runs lazily as an async iterator, so neither the status check nor the read happens until
        /// the caller starts enumerating. A failure exception therefore appears at the first
        /// MoveNextAsync, not at this call. Reading uses ReadFromJsonAsync's default options rather
        /// than _settingJson.
        /// </summary>
        public async IAsyncEnumerable<T> GetReusltAsAsyncList(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                var values = await response.Content.ReadFromJsonAsync<IAsyncEnumerable<T>>()
                             ?? AsyncEnumerable.Empty<T>();

                await foreach (var v in values)
                {
                    yield return v;
                }
            }
            else
            {
                var statusCode = response.StatusCode;

                var content = await response.Content.ReadAsStringAsync();

                HandleHttpResponse(statusCode, content);
            }
        }

        public async Task<IEnumerable<T>> GetReusltAsList(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                using var responseStream = await response.Content.ReadAsStreamAsync();

                // A JSON null body gives an empty list instead of null.
                return await JsonSerializer.DeserializeAsync<List<T>>(responseStream, _settingJson)
                       ?? new List<T>();
            }

            var statusCode = response.StatusCode;

            var content = await response.Content.ReadAsStringAsync();

            HandleHttpResponse(statusCode, content);

            return null;
        }

        public async Task<T?> GetResultAsObject(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                var jsonString = await response.Content.ReadAsStringAsync();

                // A JSON null body yields default, and an empty body makes Deserialize throw
                // JsonException.
                return JsonSerializer.Deserialize<T>(jsonString, _settingJson);
            }

            var statusCode = response.StatusCode;

            var content = await response.Content.ReadAsStringAsync();

            HandleHttpResponse(statusCode, content);

            return default;
        }

        public async Task GetResultAsVoid(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var statusCode = response.StatusCode;

            var content = await response.Content.ReadAsStringAsync();

            HandleHttpResponse(statusCode, content);
        }

        public async Task<string> GetResultAsJsonString(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync() ?? string.Empty;
            }

            var statusCode = response.StatusCode;

            var content = await response.Content.ReadAsStringAsync();

            HandleHttpResponse(statusCode, content);

            return string.Empty;
        }
    }
}
