/*
 * Contract for logging in locally or through the API and for managing user accounts. Accounts are
 * keyed by short ids, which also select the user for password changes.
 */
using SharedProjectWeighbridge;

namespace WeighbrideLib.Interface
{
    public interface IUserService
    {
        public Task<UserSofANPR> AuthenticateLocal(UserLoginModel loginModel);
        public Task<UserLoginResponseModel> AuthenticateApi(UserLoginModel loginModel);
        public Task AddUser(UserAdd user);
        public Task ChangePassByAdmin(string password, short userId);
        public Task ChangePassword(CheangPass password, short userId);
        public Task EditUser(UserBaseEdit user, short userId);
        public Task<UserSofANPR> GetUserById(short userId);
        public IAsyncEnumerable<UserSofANPR> GetUsers();
        public Task RemoveUser(short userId);
    }
}
