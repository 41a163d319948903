/*
 * Wraps the weighbridge API's user endpoints: login, profile lookup, add, edit, remove, password
 * changes and listing. Each call creates a named client from the factory and sends the request to
 * a path under WeighBridgeApiBaseUrl. Every call except the login first attaches the current
 * TORNETRASettings token as a bearer header. The response then goes to a fresh ApiResult, which
 * turns it into an object, an async list or no value. AuthenticateLocal has no remote form here
 * and always throws.
 */
using System.Collections.Generic;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SharedProjectWeighbridge;
using WeighbrideLib.Interface;
using WeighbrideLib.Helper;
using LibCoreStandard.Attribute;

namespace WeighbrideLib.Api_Repository
{
    public class UserApiService : ApiServiceBase, IUserService
    {
        public UserApiService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }
        public async Task<UserLoginResponseModel> AuthenticateApi(UserLoginModel loginModel)
        {
            // The validator instance is discarded, so only its constructor's handling of
            // loginModel matters, and that runs before any request is sent.
            _ = new ValidatorAtrrbute<UserLoginModel>(loginModel);
            // Unlike every other call in this class, no Authorization header is set before this
            // request is sent.
            var res = await _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted").PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/UserSoft/LoginUser", loginModel);
            return await new ApiResult<UserLoginResponseModel>().GetResultAsObject(res);
        }

        public async Task<UserSofANPR> GetUserById(short userId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // The id goes into the query string as idUser, so a userId of 7 yields
            // /UserSoft/Profile?idUser=7.
            var res = await httpClient.GetAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/UserSoft/Profile?idUser={userId}");
            return await new ApiResult<UserSofANPR>().GetResultAsObject(res);
        }
        public async Task AddUser(UserAdd user)
        {
            // CreateClient returns a new HttpClient each time, so setting DefaultRequestHeaders
            // here affects only the requests made by this method.
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.PostAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/UserSoft/Add", user);
            // GetResultAsVoid returns no payload, so the caller learns only of failure, in
            // whatever way ApiResult reports it.
            await new ApiResult<string>().GetResultAsVoid(res);
        }
        public async Task EditUser(UserBaseEdit user, short userId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.PutAsJsonAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/UserSoft/Edit?idUser={userId}", user);
            await new ApiResult<string>().GetResultAsVoid(res);
        }
        public async Task RemoveUser(short userId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.DeleteAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/UserSoft/Remove?idUser={userId}");
            await new ApiResult<string>().GetResultAsVoid(res);
        }
        public async Task ChangePassByAdmin(string password, short userId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            // The bare password string is serialized as the JSON body, so it is sent as a quoted
            // JSON string rather than as a field inside an object.
            var res = await httpClient.PutAsJsonAsync($"{TORNETRASettings.WeighBridgeApiBaseUrl}/UserSoft/CheangPassByAdmin?idUser={userId}", password);
            await new ApiResult<string>().GetResultAsVoid(res);
        }
        public async Task ChangePassword(CheangPass password, short userId)
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.PutAsJsonAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/UserSoft/CheangPass", password);
            await new ApiResult<string>().GetResultAsVoid(res);
        }
        /// <summary>
        /// This method is not async, so the exception is raised as soon as it is called instead of
        /// being stored in a returned task.
        /// </summary>
        public Task<UserSofANPR> AuthenticateLocal(UserLoginModel loginModel)
        {
            throw new NotImplementedException("این تابع فقط در حالت محلی کاربرد دارد");
        }

        /// <summary>
        /// As an async iterator, it sends no request until the caller starts enumerating. Each user
        /// produced by ApiResult's async list is then passed on as it arrives.
        /// </summary>
        public async IAsyncEnumerable<UserSofANPR> GetUsers()
        {
            var httpClient = _httpClientFactory.CreateClient("HttpClientWithSSLUntrusted");
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TORNETRASettings.WeighbridgeToken);
            var res = await httpClient.GetAsync(TORNETRASettings.WeighBridgeApiBaseUrl + "/UserSoft/List");
            var users = new ApiResult<UserSofANPR>().GetReusltAsAsyncList(res);
            await foreach (var user in users)
            {
                yield return user;
            }
        }
    }
}
