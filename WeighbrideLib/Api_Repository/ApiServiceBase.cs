/*
 * Holds the injected IHttpClientFactory so derived services can create HttpClient instances for
 * their calls.
 */
using System.Net.Http;

namespace WeighbrideLib.Api_Repository
{
    public class ApiServiceBase
    {
        protected IHttpClientFactory _httpClientFactory;

        public ApiServiceBase(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }
    }
}
