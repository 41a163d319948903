using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Local_Repository;

namespace Weighbridge.Tests;

[Collection("db")]
public class SmokeTests
{
    [Fact]
    public async Task RootLogsIn()
    {
        var user = await new UserLocalService(new ClassUser()).AuthenticateLocal(new UserLoginModel { Username = "root", Password = DatabaseFixture.RootPassword });
        Assert.Equal(UserRole.Admin, user.TypeUser);
    }
}
