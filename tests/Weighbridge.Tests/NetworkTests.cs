/*
 * Runs the weighbridge API inside the test process and drives it through the API client services,
 * which should behave like the local services in the other test classes. WeighbridgeApiHost is
 * created once for NetworkTests as a class fixture: it picks a free port, sets the base URL in the
 * static TORNETRASettings, starts the API and keeps the root token. Each test reads the bearer
 * token from TORNETRASettings.WeighbridgeToken, so the constructor resets it to root and tests
 * that switch users switch back before calls that need root. Document numbers 9_000_0xx and names
 * starting "N9" keep these rows apart from the local tests' rows.
 */
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using LibCoreStandard.ObjHelper;
using Microsoft.Extensions.DependencyInjection;
using SharedProjectWeighbridge;
using WeighbrideLib.Api_Repository;
using WeighbrideLib.Helper;

namespace Weighbridge.Tests;

/// <summary>
/// Hosts stubs/WeighbridgeApi on a free loopback port inside the test run, points TORNETRASettings
/// at it and logs in as root, as LoginWindow does in network mode. The client factory is
/// registered as App registers it.
/// </summary>
public class WeighbridgeApiHost
{
    /// <summary>
    /// Registers the named client "HttpClientWithSSLUntrusted" and no other setup, and every API
    /// service in these tests gets its clients from this factory.
    /// </summary>
    public IHttpClientFactory Factory { get; } = new ServiceCollection().AddHttpClient("HttpClientWithSSLUntrusted").Services
        .BuildServiceProvider().GetRequiredService<IHttpClientFactory>();

    public string RootToken { get; }

    public WeighbridgeApiHost()
    {
        // Port 0 makes the system pick a free loopback port, which is read from the bound endpoint
        // and put into the base URL.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        TORNETRASettings.WeighBridgeApiBaseUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        // The listener is stopped before the API starts, so the port is free for the API to bind.
        listener.Stop();
        // Finds the entry point of the WeighbridgeApi assembly, so the API runs in this process
        // and not as a separate program.
        var entryPoint = Assembly.Load("WeighbridgeApi").EntryPoint;
        // The entry point runs on a background thread because it blocks while the API serves, and
        // a background thread doesn't keep the test process alive after the run.
        new Thread(() => entryPoint.Invoke(null, [new[] { "--urls", TORNETRASettings.WeighBridgeApiBaseUrl }])) { IsBackground = true }.Start();
        // The root login is handed to DatabaseFixture.WaitFor, and its token is kept in RootToken
        // for the tests to use.
        RootToken = DatabaseFixture.WaitFor(() => Login("root", DatabaseFixture.RootPassword).GetAwaiter().GetResult().Token);
    }

    public Task<UserLoginResponseModel> Login(string user, string password) =>
        new UserApiService(Factory).AuthenticateApi(new UserLoginModel { Username = user, Password = password });
}

[Collection("db")]
public class NetworkTests : IClassFixture<WeighbridgeApiHost>
{
    private readonly WeighbridgeApiHost host;
    private readonly UserApiService users;
    private readonly WeightApiService weight;
    private readonly ReportApiService report;
    private readonly ExamineApiService exam;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with root's token even if the
    /// last test left another token in the static settings.
    /// </summary>
    public NetworkTests(WeighbridgeApiHost host)
    {
        this.host = host;
        (users, weight, report, exam) = (new(host.Factory), new(host.Factory), new(host.Factory), new(host.Factory));
        TORNETRASettings.WeighbridgeToken = host.RootToken;
    }

    private static WeighbridgeRowBase Twoway(long doc, string plate) => new()
    {
        DucomentNumber = doc, FkIdUser = 1, FullWeight = 25000, EmptyWeight = 10000, NameDriver = "Net driver", PlateNumber = plate,
        ProdouctName = "N9Sand", Store = "N9Yard", SenderName = "N9Mine", ReceiverName = "N9Site", TypeCargoVehicle = "N9Tipper"
    };

    [Fact]
    public async Task UsersAreKeptOverTheNetwork()
    {
        await users.AddUser(new UserAdd { UserName = "net9user", NameFamily = "Net user", Password = "Net9pass!@#", TypeUser = UserRole.Submit });
        var twice = await Assert.ThrowsAsync<TornetraException>(() =>
            users.AddUser(new UserAdd { UserName = "net9user", NameFamily = "Again", Password = "Net9pass!@#", TypeUser = UserRole.Submit }));
        Assert.Equal("نام کاربری تکراری است", twice.Message);
        var id = (await users.GetUsers().SingleAsync(i => i.UserName == "net9user")).IdUser;
        Assert.Equal("Net user", (await users.GetUserById(id)).NameFamily);

        await users.EditUser(new UserBaseEdit { UserName = "net9user2", NameFamily = "Edited", TypeUser = UserRole.Report }, id);
        await users.ChangePassByAdmin("Reset9pass!@#", id);
        var login = await host.Login("net9user2", "Reset9pass!@#");
        Assert.Equal((id, UserRole.Report), (login.IdUser, login.TypeUser));

        // Switches to the edited user's own token to show that a user with the Report role can
        // read its own record and change its own password.
        TORNETRASettings.WeighbridgeToken = login.Token;
        Assert.Equal("Edited", (await users.GetUserById(id)).NameFamily);
        await users.ChangePassword(new CheangPass { OldPassword = "Reset9pass!@#", Password = "Own9pass!@#" }, id);
        await host.Login("net9user2", "Own9pass!@#");

        // Goes back to root's token, because removing a user and listing all users are done as
        // root.
        TORNETRASettings.WeighbridgeToken = host.RootToken;
        await users.RemoveUser(id);
        Assert.DoesNotContain(await users.GetUsers().ToListAsync(), i => i.IdUser == id);
    }

    [Fact]
    public async Task WeighingsReportsAndImagesGoOverTheNetwork()
    {
        var loading = await weight.InsertEmptyLoading(new SubmitLoadingEmpty { DucomentNumber = 9_000_001, FkIdUser = 1, EmptyWeight = 12000, NameDriver = "N9 loader", PlateNumber = "N9LOAD", TypeCargoVehicle = "N9Truck" });
        Assert.Contains(await report.GetLoadingCartableList().ToListAsync(), i => i.Id == loading);
        await weight.EditEmptyLoading(new SubmitLoadingEmpty { DucomentNumber = 9_000_001, FkIdUser = 1, EmptyWeight = 13000, NameDriver = "N9 loader", PlateNumber = "N9LOAD", TypeCargoVehicle = "N9Truck" }, loading);
        await weight.InsertFullLoading(new SubmitLoadingFill { Id = loading, FullWeight = 40000, ProdouctName = "N9Cement", Store = "N9Store", SenderName = "N9Sender", ReceiverName = "N9Buyer" });
        var loaded = await report.GetDocumentById(loading);
        Assert.Equal((true, WeighType.Loading, 27000), (loaded.TaskEnd, loaded.TypeDocument, loaded.NetWeight));

        var unloading = await weight.InsertFullUnloading(new SubmitUnLoadingFill { DucomentNumber = 9_000_002, FkIdUser = 1, FullWeight = 30000, NetWeightRemittance = 17000, NameDriver = "N9 unloader", PlateNumber = "N9UNLD", ProdouctName = "N9Wheat", Store = "N9Silo", SenderName = "N9Farm", ReceiverName = "N9Mill" });
        Assert.Contains(await report.GetUnloadingCartableList().ToListAsync(), i => i.Id == unloading);
        await weight.EditFullUnloading(new SubmitUnLoadingFill { DucomentNumber = 9_000_002, FkIdUser = 1, FullWeight = 31000, NetWeightRemittance = 17000, NameDriver = "N9 unloader", PlateNumber = "N9UNLD", ProdouctName = "N9Wheat", Store = "N9Silo", SenderName = "N9Farm", ReceiverName = "N9Mill" }, unloading);
        await weight.InsertEmptyUnloading(new SubmitUnLoadingEmpty { Id = unloading, EmptyWeight = 13000 });
        var unloaded = await report.GetDocumentById(unloading);
        Assert.Equal((true, WeighType.UnLoading, 18000), (unloaded.TaskEnd, unloaded.TypeDocument, unloaded.NetWeight));

        // 9_000_002 already belongs to the unloading above, so the API must return the same
        // duplicate message as the local service.
        var duplicate = await Assert.ThrowsAsync<TornetraException>(() => weight.InsertEmptyLoading(new SubmitLoadingEmpty { DucomentNumber = 9_000_002, FkIdUser = 1, EmptyWeight = 12000, NameDriver = "N9", PlateNumber = "N9DUP" }));
        Assert.Equal("شماره بارنامه ارسالی تکراری است", duplicate.Message);

        var twoway = await weight.InsertTwowayLoading(Twoway(9_000_003, "N9TWO"));
        var row = await report.GetDocumentById(twoway);
        await weight.EditDocument(new WeighbridgeRowEdit { DucomentNumber = 9_000_004, FkIdUser = 1, FullWeight = 26000, EmptyWeight = 10000, NameDriver = "N9 edited", PlateNumber = "N9TWO", ProdouctName = "N9Sand", Store = "N9Yard", SenderName = "N9Mine", ReceiverName = "N9Site", TypeDocument = WeighType.TowWay, LoginDate = row.LoginDate, LogOutDate = row.LogOutDate }, twoway);
        // Net after the edit is 26000 − 10000 = 16000, and the new document number 9_000_004 must
        // be stored.
        Assert.Equal((9_000_004L, 16000), ((await report.GetDocumentById(twoway)).DucomentNumber, (await report.GetDocumentById(twoway)).NetWeight));
        // The next number must be above 9_000_004, the largest number this test has written.
        Assert.True(await weight.GenerateUniqueDocumentNumber() > 9_000_004);
        Assert.Equal("N9 loader", (await weight.GetPlateLastData("N9LOAD")).NameDriver);
        Assert.Null(await weight.GetPlateLastData("N9NONE"));

        // Asks for the last 255 finished rows, enough to contain the unloading finished in this
        // test.
        Assert.Contains(await report.GetEndTaskCartableReport(255).ToListAsync(), i => i.Id == unloading);
        var filter = new FilterDbReport { StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1), PlateNumber = "N9LOAD", Take = 10 };
        Assert.Equal(1, await report.GetReportCount(filter));
        Assert.Equal(loading, (await report.GetReport(filter).SingleAsync()).Id);
        Assert.Contains("N9Store", await report.GetStoreList());
        Assert.Contains("N9Cement", await report.GetProductList());
        Assert.Contains("N9Farm", await report.GetSenderReciverList());
        Assert.Contains("N9Tipper", await report.GetCarTypesList());

        var image = await weight.AddImageToDocument(new RelatedImgAdd { IdWeigh = twoway, Name = "N9 photo", Pic = LocalReportTests.Png() });
        // The document had no images before, so the list must hold only the one just added.
        Assert.Equal([image], await weight.GetDocumentImages(twoway).ToListAsync());
        using (var back = new Bitmap(new MemoryStream(await weight.GetDocumentImageById(image))))
            Assert.Equal(4, back.Width);
        await weight.RemoveDocumentImage(image);
        Assert.Empty(await weight.GetDocumentImages(twoway).ToListAsync());

        await weight.DeleteDocument(twoway);
        Assert.Equal("سند مورد نظر یافت نشد", (await Assert.ThrowsAsync<TornetraException>(() => report.GetDocumentById(twoway))).Message);
    }

    [Fact]
    public async Task ExamsGoOverTheNetwork()
    {
        var document = await weight.InsertTwowayLoading(Twoway(9_000_011, "N9EXAM"));
        await exam.AddTypeOfExperiment(new ExamFormeBase { NameExam = "N9Moisture", MinValue = 2, MaxValue = 5, Unit = "%" });
        var form = (await exam.GetExperimentsTypesList().SingleAsync(i => i.NameExam == "N9Moisture")).Id;
        // The edit raises MaxValue from 5 to 6, so the value 7 added next is still above the
        // range.
        await exam.EditTypeOfExperiment(new ExamFormeBase { NameExam = "N9Moisture", MinValue = 2, MaxValue = 6, Unit = "%" }, form);

        await exam.AddExperiment(new ExamBase { FkIdUser = 1, FkIdExamFrome = form, FkIdWeigh = document, ValueExame = 7 });
        var result = (ExamReport)await exam.GetExprimentsByDocumentId(document).SingleAsync();
        // The value 7 is above the edited range of 2 to 6, so the result is expected to be
        // ExamNormal.High.
        Assert.Equal(("N9Moisture", ExamNormal.High, form), (result.NameExame, result.NormalVaue, result.FkIdExamFrome));
        var filter = new ReportExamFilter { StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1), Take = 1000 };
        Assert.Contains(await exam.GetExperimentReport(filter).ToListAsync(), i => ((ExamReport)i).Id == result.Id);
        Assert.True(await exam.GetExamReportCount(filter) >= 1);

        // The expert opinion is stored on the weighing itself and read back through
        // GetDocumentById.
        await exam.UpdateExpertOpinion(new ExportOpinion { IdWeigh = document, ExportDis = "N9 rejected", ExportExamTokFrejectNnotset = false });
        var opinion = await report.GetDocumentById(document);
        Assert.Equal(("N9 rejected", false), (opinion.ExportDis, opinion.ExportExamTokFrejectNnotset));

        await exam.DeleteExperiment(result.Id);
        Assert.Empty(await exam.GetExprimentsByDocumentId(document).ToListAsync());
        await exam.DeleteTypeOfExperiment(form);
        Assert.DoesNotContain(await exam.GetExperimentsTypesList().ToListAsync(), i => i.Id == form);
    }

    [Fact]
    public async Task TokenIsRequiredAndReloads()
    {
        // Replaces the root token with one from ReloadToken, and the users call that follows shows
        // the new token is accepted.
        TORNETRASettings.WeighbridgeToken = await new TokenService(host.Factory).ReloadToken();
        Assert.Contains(await users.GetUsers().ToListAsync(), i => i.UserName == "root");

        // An empty token must make an authorized call fail with TornetraException.
        TORNETRASettings.WeighbridgeToken = string.Empty;
        await Assert.ThrowsAsync<TornetraException>(() => users.GetUsers().ToListAsync().AsTask());
        // A wrong password must give the exact login error message, so a login failure is not
        // reported as some other exception.
        Assert.Equal("نام کاربری یا کلمه عبور نادرست است", (await Assert.ThrowsAsync<TornetraException>(() => host.Login("root", "wrong"))).Message);
    }
}
