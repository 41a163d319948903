/*
 * Adapts a ClassUser instance to IUserService for local use, with each method forwarding to
 * exactly one ClassUser call. TornetraException is passed on as a new TornetraException with the same
 * message, without logging. Any other exception is logged through LogSvave.WriteLog under a method
 * tag and replaced by a fixed Persian message, so callers see only that message. The injected
 * ClassUser is the only shared state, and no call order is required.
 */
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WeighbrideLib.Interface;
using SharedProjectWeighbridge;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using static System.Net.Mime.MediaTypeNames;
using System.Collections.Generic;
using System.Linq;

namespace WeighbrideLib.Local_Repository
{
    /// <summary>
    /// The primary constructor parameter is copied into a readonly field, so every method uses the
    /// same ClassUser instance for the service's lifetime.
    /// </summary>
    public class UserLocalService(ClassUser userService) : IUserService
    {
        private readonly ClassUser userService = userService;
        #region Authenticate
        public async Task<UserSofANPR?> AuthenticateLocal(UserLoginModel loginModel)
        {
            try
            {
                return await userService.LoginUser(loginModel);

            }
            catch (TornetraException tornetraEx)
            {
                // The new exception carries only the message, so that text reaches the caller
                // unchanged.
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {

                // The original exception survives only in the log, because the thrown replacement
                // has no inner exception.
                LogSvave.WriteLog("Authenticate", ex);
                throw new Exception("خطا در ورود به نرم افزار");
            }

        }

        #endregion

        #region Profile
        public async Task<UserSofANPR?> GetUserById(short userId)
        {
            try
            {
               // The ClassUser result is returned as is, including null.
               return await userService.Profile(userId);
            }
            catch (TornetraException tornetraEx)
            {

                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("GetUserById", ex);
                throw new Exception("خطا در دریافت اطلاعات کاربر");
            }
        }

        #endregion
        #region Add 
        public async Task AddUser(UserAdd user)
        {
            try
            {
                await userService.Add(user);
            }
            catch (TornetraException tornetraEx)
            {
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("AddUser", ex);
                throw new Exception("خطا در ثبت کاربر جدید");
            }
        }
        #endregion

        #region Edit 
        public async Task EditUser(UserBaseEdit user, short userId)
        {
            try
            {
                await userService.Edit(user, userId);
            }
            catch (TornetraException tornetraEx)
            {
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {

                // The log tag here is "Edit", not the method name.
                LogSvave.WriteLog("Edit", ex);
                throw new Exception("خطا در ویرایش کاربر");
            }
        }
        #endregion

        #region Remove 
        public async Task RemoveUser(short userId)
        {
            try
            {
                await userService.Remove(userId);
            }
            catch (TornetraException tornetraEx)
            {

                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("Remove", ex);
                throw new Exception("خطا در حذف کاربر");
            }
        }
        #endregion

        #region change password
        public async Task ChangePassword(CheangPass password, short userId)
        {
            try
            {
                await userService.CheangPass(password, userId);

            }
            catch (TornetraException tornetraEx)
            {
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {

                LogSvave.WriteLog("ChangePassword", ex);
                throw new Exception("خطا در تغییر کلمه عبور");
            }
        }
        #endregion

        public async Task ChangePassByAdmin(string password, short userId)
        {
            try
            {
                await userService.CheangPassByAdmin(password, userId);

            }
            catch (TornetraException tornetraEx)
            {
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {

                // This uses the same log tag and message as ChangePassword, so log entries from
                // the two methods look the same.
                LogSvave.WriteLog("ChangePassword", ex);
                throw new Exception("خطا در تغییر کلمه عبور");
            }
        }

        /// <summary>
        /// This method is not async, so the exception is thrown directly by the call instead of
        /// being stored in a returned task.
        /// </summary>
        public Task<UserLoginResponseModel?> AuthenticateApi(UserLoginModel loginModel)
        {
            throw new NotImplementedException("این تابع فقط در حالت شبکه کاربرد دارد");
        }

        /// <summary>
        /// نمایش همه کاربران
        /// </summary>
        public async IAsyncEnumerable<UserSofANPR> GetUsers()
        {
            // The query starts as an empty sequence so it is definitely assigned before the loop,
            // even though every catch path throws.
            IAsyncEnumerable<UserSofANPR> query= AsyncEnumerable.Empty<UserSofANPR>();
            // The try block covers only the call to List(), because C# does not allow yield return
            // inside a try block that has a catch clause. As an async iterator, this body does not
            // run until the caller starts enumerating.
            try
            {
                query = userService.List();
            }
            catch (TornetraException tornetraEx)
            {
                throw new TornetraException(tornetraEx.Message);
            }
            catch (Exception ex)
            {

                LogSvave.WriteLog("GetUsers", ex);
                    throw new Exception("خطا در دریافت لیست کاربران");
            }
            // Exceptions raised while the items are being enumerated occur outside the try block,
            // so they reach the caller without logging or the Persian message.
            await foreach (var item in query)
            {
                yield return item;
            }
        }

    }
}
