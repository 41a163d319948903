/*
 * Asks the weighbridge API to reload the bearer token. ReloadToken sends an authenticated GET to
 * /Token/ReloadToken using the current TORNETRASettings token, then returns the response as it
 * comes out of ApiResult's JSON string conversion.
 */
using LibCoreStandard;
using System.Threading.Tasks;
using System;
using WeighbrideLib.Interface;
using WeighbrideLib.Helper;

namespace WeighbrideLib.Api_Repository
{
    public class TokenService : ApiServiceBase, ITokenService
    {
        public TokenService(System.Net.Http.IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }
        public async Task<string> ReloadToken()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            // The token is read from settings on every call, so the request carries whatever value
            // is current at that moment.
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/Token/ReloadToken");
            return await new ApiResult<string>().GetResultAsJsonString(res);
        }
    }
}
