/*
 * Contract for obtaining a refreshed token string on demand.
 */
namespace WeighbrideLib.Interface
{
    public interface ITokenService
    {
        public Task<string> ReloadToken();
    }
}
