/*
 * Checks the local weight service through its three flows, with the report service reading back
 * each stored row. A loading is weighed empty first and full later, an unloading full first and
 * empty later, and a two-way weighing is stored finished in one call. The static builders give
 * each flow a valid row and are reused by LocalReportTests through its static using. Document
 * numbers in the 1_000_0xx range and a plate per test matter, because a document number can't
 * repeat and a plate still in a cartable blocks a new unloading.
 */
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Local_Repository;

namespace Weighbridge.Tests;

[Collection("db")]
public class LocalWeightTests
{
    private readonly WeightLocalService weight = new(new ClassSubmitWeight());
    private readonly ReportLocalService report = new(new ClassReport());

    /// <summary>
    /// FkIdUser 1 is expected to be an existing user, and the driver name is built from the plate,
    /// which lets GetPlateLastData be checked later.
    /// </summary>
    internal static SubmitLoadingEmpty LoadingEmpty(long doc, string plate, int empty = 12000) => new()
    {
        DucomentNumber = doc, FkIdUser = 1, EmptyWeight = empty, NameDriver = "Driver " + plate, PlateNumber = plate, TypeCargoVehicle = "Truck"
    };

    internal static SubmitLoadingFill LoadingFill(Guid id, int full) => new()
    {
        Id = id, FullWeight = full, ProdouctName = "Cement", Store = "Store A", SenderName = "Factory", ReceiverName = "Buyer", Mony = 50
    };

    /// <summary>
    /// NetWeightRemittance 17000 sets the weight that the net weight is compared with, so a full
    /// weight of 31000 and an empty weight of 13000 give a net of 18000 and a difference of 1000.
    /// </summary>
    internal static SubmitUnLoadingFill UnloadingFill(long doc, string plate, int full = 30000) => new()
    {
        DucomentNumber = doc, FkIdUser = 1, FullWeight = full, NetWeightRemittance = 17000, NameDriver = "Driver " + plate, PlateNumber = plate,
        ProdouctName = "Wheat", Store = "Silo", SenderName = "Farm", ReceiverName = "Mill", TypeCargoVehicle = "Trailer"
    };

    /// <summary>
    /// With the default weights the net weight is 25000 − 10000 = 15000, and the transit and
    /// remittance numbers come from the document number, as in "RM-1000021".
    /// </summary>
    internal static WeighbridgeRowBase Twoway(long doc, string plate, int full = 25000, int empty = 10000) => new()
    {
        DucomentNumber = doc, FkIdUser = 1, FullWeight = full, EmptyWeight = empty, NameDriver = "Driver " + plate, PlateNumber = plate,
        ProdouctName = "Sand", Store = "Yard", SenderName = "Mine", ReceiverName = "Site", TypeCargoVehicle = "Tipper", Mony = 10,
        TransitNumber = "TR-" + doc, RemittanceNumber = "RM-" + doc
    };

    [Fact]
    public async Task LoadingRunsEmptyInEditThenFullOut()
    {
        var id = await weight.InsertEmptyLoading(LoadingEmpty(1_000_001, "T1LOAD"));
        Assert.Contains(await report.GetLoadingCartableList().ToListAsync(), i => i.Id == id);

        // An edit is allowed while the loading is still open in the cartable, and it moves the
        // empty weight from 12000 to 13000.
        await weight.EditEmptyLoading(LoadingEmpty(1_000_001, "T1LOAD", 13000), id);
        Assert.Equal(13000, (await report.GetDocumentById(id)).EmptyWeight);

        await weight.InsertFullLoading(LoadingFill(id, 40000));
        var done = await report.GetDocumentById(id);
        Assert.True(done.TaskEnd);
        // The net weight is the full weight minus the edited empty weight, 40000 − 13000 = 27000,
        // and the product comes from the full-weight step.
        Assert.Equal((WeighType.Loading, 40000, 27000, "Cement"), (done.TypeDocument, done.FullWeight, done.NetWeight, done.ProdouctName));
        Assert.DoesNotContain(await report.GetLoadingCartableList().ToListAsync(), i => i.Id == id);
        Assert.Contains(await report.GetEndTaskCartableReport(10).ToListAsync(), i => i.Id == id);
        // A second full weighing of a finished loading is refused, and the stored full weight must
        // stay 40000.
        await Assert.ThrowsAsync<TornetraException>(() => weight.InsertFullLoading(LoadingFill(id, 50000)));
        Assert.Equal(40000, (await report.GetDocumentById(id)).FullWeight);
    }

    [Fact]
    public async Task UnloadingRunsFullInEditThenEmptyOut()
    {
        var id = await weight.InsertFullUnloading(UnloadingFill(1_000_011, "T1UNLD"));
        Assert.Contains(await report.GetUnloadingCartableList().ToListAsync(), i => i.Id == id);

        await weight.EditFullUnloading(UnloadingFill(1_000_011, "T1UNLD", 31000), id);
        Assert.Equal(31000, (await report.GetDocumentById(id)).FullWeight);

        await weight.InsertEmptyUnloading(new SubmitUnLoadingEmpty { Id = id, EmptyWeight = 13000, Mony = 20 });
        var done = await report.GetDocumentById(id);
        // Net is 31000 − 13000 = 18000, and the difference from the remittance weight is 18000 −
        // 17000 = 1000.
        Assert.Equal((true, WeighType.UnLoading, 18000, 1000), (done.TaskEnd, done.TypeDocument, done.NetWeight, done.DifNetWeight));
        Assert.DoesNotContain(await report.GetUnloadingCartableList().ToListAsync(), i => i.Id == id);
    }

    [Fact]
    public async Task TwowayIsFinishedAtOnceThenEditedAndDeleted()
    {
        var id = await weight.InsertTwowayLoading(Twoway(1_000_021, "T1TWO"));
        var row = await report.GetDocumentById(id);
        // A two-way row comes back finished at once with a net of 25000 − 10000 = 15000.
        Assert.Equal((true, WeighType.TowWay, 15000, "RM-1000021"), (row.TaskEnd, row.TypeDocument, row.NetWeight, row.RemittanceNumber));

        var edit = new WeighbridgeRowEdit
        {
            DucomentNumber = 1_000_022, FkIdUser = 1, FullWeight = 26000, EmptyWeight = 10000, NameDriver = "New driver", PlateNumber = "T1TWO",
            ProdouctName = "Gravel", Store = "Yard", SenderName = "Mine", ReceiverName = "Site", TypeDocument = WeighType.TowWay,
            LoginDate = row.LoginDate, LogOutDate = row.LoginDate.AddMinutes(5)
        };
        await weight.EditDocument(edit, id);
        row = await report.GetDocumentById(id);
        Assert.Equal((1_000_022L, 16000, "Gravel"), (row.DucomentNumber, row.NetWeight, row.ProdouctName));

        // A logout date one minute before the login date must be refused.
        edit.LogOutDate = row.LoginDate.AddMinutes(-1);
        await Assert.ThrowsAsync<TornetraException>(() => weight.EditDocument(edit, id));

        await weight.DeleteDocument(id);
        await Assert.ThrowsAsync<TornetraException>(() => report.GetDocumentById(id));
        // After deletion both reading and deleting the same id fail, so a second delete does not
        // pass silently.
        await Assert.ThrowsAsync<TornetraException>(() => weight.DeleteDocument(id));
    }

    [Fact]
    public async Task NextDocumentNumberAndLastPlateDataComeFromStoredRows()
    {
        await weight.InsertTwowayLoading(Twoway(1_000_031, "T1LAST"));
        var next = await weight.GenerateUniqueDocumentNumber();
        // The next number only has to be above the largest number stored so far, and it is used
        // straight away for a new row to show that it is free.
        Assert.True(next > 1_000_031);
        await weight.InsertTwowayLoading(Twoway(next, "T1NEXT"));

        var last = await weight.GetPlateLastData("T1LAST");
        Assert.Equal(("Driver T1LAST", "Tipper"), (last.NameDriver, last.TypeCargoVehicle));
        // A plate with no stored row gives null rather than an error.
        Assert.Null(await weight.GetPlateLastData("T1NONE"));
    }

    [Fact]
    public async Task WeighingRulesRefuseBadInput()
    {
        var loading = await weight.InsertEmptyLoading(LoadingEmpty(1_000_041, "T1RULE"));
        var unloading = await weight.InsertFullUnloading(UnloadingFill(1_000_042, "T1RUL2"));

        async Task Refused(Func<Task> call, string message) => Assert.Equal(message, (await Assert.ThrowsAsync<TornetraException>(call)).Message);

        // Each refusal is matched by its exact message, and the messages for the loading and the
        // two-way duplicate differ by one space, so both texts have to be kept as they are.
        await Refused(() => weight.InsertEmptyLoading(LoadingEmpty(1_000_041, "T1OTHER")), "شماره بارنامه ارسالی تکراری است");
        await Refused(() => weight.InsertTwowayLoading(Twoway(1_000_042, "T1OTHER")), "شماره بارنامه  ارسالی تکراری است");
        await Refused(() => weight.EditEmptyLoading(LoadingEmpty(1_000_042, "T1RULE"), loading), "شماره بارنامه ارسالی تکراری است");
        // T1RULE still has an open loading in the cartable, so a new unloading for the same plate
        // is refused until that process is finished.
        await Refused(() => weight.InsertFullUnloading(UnloadingFill(1_000_043, "T1RULE")), "این شماره پلاک در کارتابل است . ابتدا فرایند قبلی را کامل کنید ");
        // Full 12050 against empty 12000 differs by 50 kg, and the same 50 kg gap is tried for the
        // unloading (30000 − 29950) and the two-way row (10050 − 10000).
        await Refused(() => weight.InsertFullLoading(LoadingFill(loading, 12050)), "اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        await Refused(() => weight.InsertEmptyUnloading(new SubmitUnLoadingEmpty { Id = unloading, EmptyWeight = 29950 }), "اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        await Refused(() => weight.InsertTwowayLoading(Twoway(1_000_044, "T1OTHER", 10050, 10000)), "اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        await Refused(() => weight.InsertFullLoading(LoadingFill(unloading, 40000)), "سند از نوع تخلیه است این عملیات قابل انجام نیست");
        await Refused(() => weight.InsertEmptyUnloading(new SubmitUnLoadingEmpty { Id = loading, EmptyWeight = 1000 }), "سند از نوع بارگیری است این عملیات قابل انجام نیست");
        // An empty weight of 0 must be refused.
        await Refused(() => weight.InsertEmptyLoading(LoadingEmpty(1_000_045, "T1VAL", 0)), "وزن خالی بین 100 تا 100000 مجاز است ");

        var open = await report.GetDocumentById(unloading);
        // EditDocument is refused for an unloading that is still open, and open rows are changed
        // through the edit calls of their own flow.
        await Refused(() => weight.EditDocument(open, unloading), "فرایند کامل نشده از این بخش قابل ثبت نیست");
        await weight.InsertFullLoading(LoadingFill(loading, 30000));
        // Once the loading is finished, its empty-weight edit is refused.
        await Refused(() => weight.EditEmptyLoading(LoadingEmpty(1_000_041, "T1RULE"), loading), "فرایند پایان یافته از این بخش قابل ثبت نیست");
        // After the loading is finished, the plate may start a new loading, so the cartable check
        // only blocks plates with an open process.
        await weight.InsertEmptyLoading(LoadingEmpty(1_000_046, "T1RULE"));
    }
}
