/*
 * Tests the exam flow through the local services over the shared seeded database. Exam forms carry
 * a unit and a min–max range. Exams are graded against their form's range, once per form and weigh
 * document. Exam reports are counted and paged by time window, and the expert opinion is written
 * onto a weigh document. Documents are made by InsertTwowayLoading from rows built by Twoway in
 * LocalWeightTests, and rule breaks surface as TornetraException.
 */
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Local_Repository;
using static Weighbridge.Tests.LocalWeightTests;

namespace Weighbridge.Tests;

/// <summary>
/// Joins the db collection, so one DatabaseFixture database is shared with the other tests in it.
/// Form names carry a T1 prefix and counts are taken relative to a starting value, so rows from
/// other tests don't disturb the checks.
/// </summary>
[Collection("db")]
public class LocalExamTests
{
    /// <summary>
    /// Each service wraps a new worker over the fixture's database.
    /// </summary>
    private readonly ExamineLocalService examine = new(new ClassExame());
    private readonly WeightLocalService weight = new(new ClassSubmitWeight());
    private readonly ReportLocalService report = new(new ClassReport());

    /// <summary>
    /// SingleAsync throws if no form or more than one has the name, so these form names must be
    /// unique in the database.
    /// </summary>
    private async Task<ExamFormeReport> Form(string name) => await examine.GetExperimentsTypesList().SingleAsync(i => i.NameExam == name);

    [Fact]
    public async Task ExamFormsAreAddedEditedListedAndRemovedWithinTheirRules()
    {
        await examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Moisture", Unit = "%", MinValue = 2, MaxValue = 8 });
        await examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Ash", Unit = "%", MinValue = 0, MaxValue = 1 });
        var form = await Form("T1Moisture");

        // Editing keeps the form's id and replaces its unit and range, here % 2–8 to g 3–9.
        await examine.EditTypeOfExperiment(new ExamFormeBase { NameExam = "T1Moisture", Unit = "g", MinValue = 3, MaxValue = 9 }, form.Id);
        Assert.Equal(("g", 3f, 9f), ((await Form("T1Moisture")).Unit, (await Form("T1Moisture")).MinValue, (await Form("T1Moisture")).MaxValue));

        // Refused here: a name already used, editing another form onto that name, a range whose
        // min equals its max, and an empty unit.
        await Assert.ThrowsAsync<TornetraException>(() => examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Ash", Unit = "%", MinValue = 0, MaxValue = 1 }));
        await Assert.ThrowsAsync<TornetraException>(() => examine.EditTypeOfExperiment(new ExamFormeBase { NameExam = "T1Ash", Unit = "%", MinValue = 0, MaxValue = 1 }, form.Id));
        await Assert.ThrowsAsync<TornetraException>(() => examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Flat", Unit = "%", MinValue = 5, MaxValue = 5 }));
        await Assert.ThrowsAsync<TornetraException>(() => examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1NoUnit", Unit = "", MinValue = 0, MaxValue = 5 }));

        await examine.DeleteTypeOfExperiment(form.Id);
        Assert.DoesNotContain(await examine.GetExperimentsTypesList().ToListAsync(), i => i.Id == form.Id);
    }

    [Fact]
    public async Task ExamsAreGradedListedReportedAndRemovedOncePerFormAndDocument()
    {
        await examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Protein", Unit = "%", MinValue = 10, MaxValue = 12 });
        await examine.AddTypeOfExperiment(new ExamFormeBase { NameExam = "T1Gluten", Unit = "%", MinValue = 20, MaxValue = 30 });
        var protein = await Form("T1Protein");
        var gluten = await Form("T1Gluten");
        var document = await weight.InsertTwowayLoading(Twoway(1_000_201, "T1EXAM"));
        // Counted before adding, because the database may already hold exams from other tests in
        // this window.
        var countBefore = await examine.GetExamReportCount(new ReportExamFilterBase { StartDate = DateTime.Now.AddHours(-1), EndDate = DateTime.Now.AddHours(1) });

        // Protein 13 lies above its 10–12 range and gluten 25 inside 20–30. A second protein exam
        // for the same document is refused, as is removing a form that has exams.
        await examine.AddExperiment(new ExamBase { FkIdWeigh = document, FkIdUser = 1, FkIdExamFrome = protein.Id, ValueExame = 13 });
        await examine.AddExperiment(new ExamBase { FkIdWeigh = document, FkIdUser = 1, FkIdExamFrome = gluten.Id, ValueExame = 25 });
        await Assert.ThrowsAsync<TornetraException>(() => examine.AddExperiment(new ExamBase { FkIdWeigh = document, FkIdUser = 1, FkIdExamFrome = protein.Id, ValueExame = 11 }));
        await Assert.ThrowsAsync<TornetraException>(() => examine.DeleteTypeOfExperiment(protein.Id));

        var exams = await examine.GetExprimentsByDocumentId(document).Cast<ExamReport>().ToListAsync();
        Assert.Equal(ExamNormal.High, exams.Single(i => i.NameExame == "T1Protein").NormalVaue);
        // NameUserSubmit is the name the seeded database holds for user 1.
        Assert.Equal((ExamNormal.Normal, 25f, "مدیر ارشد"), (exams.Single(i => i.NameExame == "T1Gluten").NormalVaue, exams.Single(i => i.NameExame == "T1Gluten").ValueExame, exams[0].NameUserSubmit));

        var window = new ReportExamFilter { StartDate = DateTime.Now.AddHours(-1), EndDate = DateTime.Now.AddHours(1), Take = 100 };
        Assert.Equal(countBefore + 2, await examine.GetExamReportCount(window));
        Assert.Equal(countBefore + 2, await examine.GetExperimentReport(window).CountAsync());
        // Skipping all but one of the countBefore + 2 rows leaves exactly one.
        window.Skip = countBefore + 1;
        Assert.Single(await examine.GetExperimentReport(window).ToListAsync());
        // A window starting a minute ahead excludes the exams just stamped now.
        Assert.Equal(0, await examine.GetExamReportCount(new ReportExamFilterBase { StartDate = DateTime.Now.AddMinutes(1), EndDate = DateTime.Now.AddHours(1) }));

        // Removing one of the two exams leaves one for the document.
        await examine.DeleteExperiment(exams[0].Id);
        Assert.Single(await examine.GetExprimentsByDocumentId(document).ToListAsync());
    }

    [Fact]
    public async Task ExpertOpinionIsStoredOnTheDocument()
    {
        var document = await weight.InsertTwowayLoading(Twoway(1_000_211, "T1OPIN"));
        // The opinion text and flag are read back from the document row, and an id with no
        // document is refused.
        await examine.UpdateExpertOpinion(new ExportOpinion { IdWeigh = document, ExportDis = "rejected: wet", ExportExamTokFrejectNnotset = false });
        var row = await report.GetDocumentById(document);
        Assert.Equal(("rejected: wet", (bool?)false), (row.ExportDis, row.ExportExamTokFrejectNnotset));
        await Assert.ThrowsAsync<TornetraException>(() => examine.UpdateExpertOpinion(new ExportOpinion { IdWeigh = Guid.NewGuid() }));
    }
}
