/*
 * Checks the local report service against weighings written through the local weight service, so
 * each test first stores rows and then reads them back through report counts, pages, pick lists
 * and image calls. Png builds a tiny known image that the image test and NetworkTests both use, so
 * a stored picture can be checked after it comes back. Document numbers in the 1_000_1xx range and
 * plates starting "T1" keep these rows apart from the other test classes, which write to the same
 * database.
 */
using System.Drawing;
using System.Drawing.Imaging;
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Local_Repository;
using static Weighbridge.Tests.LocalWeightTests;

namespace Weighbridge.Tests;

/// <summary>
/// Joins the shared "db" xUnit collection, so these tests never run in parallel with the other
/// classes that use the same database.
/// </summary>
[Collection("db")]
public class LocalReportTests
{
    private readonly WeightLocalService weight = new(new ClassSubmitWeight());
    private readonly ReportLocalService report = new(new ClassReport());

    /// <summary>
    /// Builds a 4×4 PNG with a single red pixel at (1,1), so a round trip can be checked by that
    /// pixel's colour or by the width.
    /// </summary>
    internal static byte[] Png()
    {
        using var bitmap = new Bitmap(4, 4);
        bitmap.SetPixel(1, 1, Color.Red);
        using var stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        return stream.ToArray();
    }

    [Fact]
    public async Task ReportCountsAndPagesFinishedRowsWithinTheDateWindowAndFilters()
    {
        for (var i = 0; i < 3; i++)
            await weight.InsertTwowayLoading(Twoway(1_000_101 + i, "T1REP"));
        var unloading = await weight.InsertFullUnloading(UnloadingFill(1_000_111, "T1REP"));
        // Sets a window of one hour on each side of now, narrowed to this test's plate, so rows
        // left by other tests don't change the counts.
        FilterDbReport Filter(WeighType type) => new() { StartDate = DateTime.Now.AddHours(-1), EndDate = DateTime.Now.AddHours(1), PlateNumber = "T1REP", TypeDocument = type, Take = 10 };
        // Gives 3, not 4, because the open unloading has no empty weight yet and the report counts
        // only finished rows.
        Assert.Equal(3, await report.GetReportCount(Filter(WeighType.All)));
        // Finishing the unloading raises the count with WeighType.All to 4, while the TowWay
        // filter stays at 3.
        await weight.InsertEmptyUnloading(new SubmitUnLoadingEmpty { Id = unloading, EmptyWeight = 12000 });

        Assert.Equal(4, await report.GetReportCount(Filter(WeighType.All)));
        Assert.Equal(3, await report.GetReportCount(Filter(WeighType.TowWay)));
        // Only the unloading carries the product "Wheat", while the two-way rows carry "Sand", so
        // the product filter leaves 1.
        Assert.Equal(1, await report.GetReportCount(new FilterDbReportBase { StartDate = DateTime.Now.AddHours(-1), EndDate = DateTime.Now.AddHours(1), PlateNumber = "T1REP", ProdouctName = "Wheat" }));
        // A start date one minute in the future leaves every row just written before the window,
        // so the count is 0.
        Assert.Equal(0, await report.GetReportCount(new FilterDbReportBase { StartDate = DateTime.Now.AddMinutes(1), EndDate = DateTime.Now.AddHours(1), PlateNumber = "T1REP" }));

        var all = await report.GetReport(Filter(WeighType.All)).ToListAsync();
        var page = Filter(WeighType.All);
        page.Skip = 1;
        page.Take = 2;
        // Skip 1 and Take 2 must give the same ids as the full list with LINQ's Skip and Take, so
        // the report must return rows in the same order on both calls.
        Assert.Equal(all.Skip(1).Take(2).Select(i => i.Id), await report.GetReport(page).Select(i => i.Id).ToListAsync());
    }

    [Fact]
    public async Task ListsHoldTheValuesOfStoredWeighings()
    {
        var row = Twoway(1_000_121, "T1LIST");
        (row.Store, row.ProdouctName, row.SenderName, row.ReceiverName, row.TypeCargoVehicle) = ("T1Store", "T1Prod", "T1Send", "T1Recv", "T1Car");
        await weight.InsertTwowayLoading(row);

        Assert.Contains("T1Store", await report.GetStoreList());
        Assert.Contains("T1Prod", await report.GetProductList());
        Assert.Contains("T1Recv", await report.GetSenderReciverList());
        Assert.Contains("T1Send", await report.GetSenderReciverList());
        Assert.Contains("T1Car", await report.GetCarTypesList());
    }

    [Fact]
    public async Task ImagesAreAddedListedReadAndRemovedButAutoAddedOnesStay()
    {
        var document = await weight.InsertTwowayLoading(Twoway(1_000_131, "T1IMG"));
        var photo = await weight.AddImageToDocument(new RelatedImgAdd { IdWeigh = document, Pic = Png(), Name = "photo" });
        var camera = await weight.AddImageToDocument(new RelatedImgAdd { IdWeigh = document, Pic = Png(), Name = "camera", AutoAdd = true });

        // Both lists are sorted before comparing, because the test does not depend on the order in
        // which the service returns image ids.
        Assert.Equal(new[] { photo, camera }.Order(), (await weight.GetDocumentImages(document).ToListAsync()).Order());
        using (var image = new Bitmap(new MemoryStream(await weight.GetDocumentImageById(photo))))
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());
        // The file at the returned path must hold exactly the bytes of a freshly encoded Png(), so
        // the image is expected to be stored as sent.
        Assert.Equal(Png(), await File.ReadAllBytesAsync(await weight.GetImagePathById(photo)));

        await weight.RemoveDocumentImage(photo);
        // An image added with AutoAdd set can't be removed, and the test checks the exact message,
        // so changing that text breaks this test.
        Assert.Equal("تصاویر اتوماتیک قابل حذف نیستند", (await Assert.ThrowsAsync<TornetraException>(() => weight.RemoveDocumentImage(camera))).Message);
        Assert.Equal(new[] { camera }, await weight.GetDocumentImages(document).ToListAsync());
        await Assert.ThrowsAsync<TornetraException>(() => weight.GetDocumentImageById(photo));
    }
}
