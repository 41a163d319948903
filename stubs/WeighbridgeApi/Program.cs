/*
 * Stand-in for the weighbridge web service that the program calls in network mode
 * (TornetraSettings:isNetwork true); that service is not part of this code and can't be had here.
 * A small working replacement over the project's own workers: each route the Api_Repository
 * services call hands on to the LibraryDbWeighbridg worker that the matching local service uses
 * (ClassUser, ClassSubmitWeight, ClassReport, ClassExame, ClassList), on the database named by
 * TornetraSettings:UrlSql in the appsettings.json beside it. UserSoft/LoginUser mints a JWT with
 * JWtTokenGenerate; every other route needs a Bearer token that JWtValidToken accepts (roles are
 * not checked). A TornetraException answers 400 with its message as plain text.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Web.Jwt;
using LibraryDbWeighbridg.Worker;
using Microsoft.AspNetCore.Mvc;
using SharedProjectWeighbridge;

ClassMigrate.MigrateDb();

var app = WebApplication.CreateBuilder(args).Build();

app.Use(async (context, next) =>
{
    try
    {
        await next();
    }
    catch (TornetraException e)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        context.Response.ContentType = "text/plain; charset=utf-8";
        await context.Response.WriteAsync(e.Message);
    }
});

app.MapPost("/UserSoft/LoginUser", async (UserLoginModel login) =>
{
    var user = await new ClassUser().LoginUser(login);
    return new UserLoginResponseModel { IdUser = user.IdUser, UserName = user.UserName, NameFamily = user.NameFamily, TypeUser = user.TypeUser, Valid = user.Valid, Token = NewToken(user) };
});

var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
    context.HttpContext.Request.Headers.Authorization.ToString().Replace("Bearer ", string.Empty).ValidateToken()
        ? await next(context)
        : Results.Unauthorized());

api.MapGet("/UserSoft/Profile", (HttpRequest request, short? idUser) => new ClassUser().Profile(idUser ?? UserId(request)));
api.MapPost("/UserSoft/Add", (UserAdd user) => new ClassUser().Add(user));
api.MapPut("/UserSoft/Edit", (UserBaseEdit user, short idUser) => new ClassUser().Edit(user, idUser));
api.MapDelete("/UserSoft/Remove", (short idUser) => new ClassUser().Remove(idUser));
api.MapPut("/UserSoft/CheangPassByAdmin", ([FromBody] string password, short idUser) => new ClassUser().CheangPassByAdmin(password, idUser));
api.MapPut("/UserSoft/CheangPass", (CheangPass password, HttpRequest request) => new ClassUser().CheangPass(password, UserId(request)));
api.MapGet("/UserSoft/List", () => new ClassUser().List());

api.MapDelete("/Submit/Remove", (Guid id) => new ClassSubmitWeight().Remove(id));
api.MapPatch("/Submit/EditAll", (WeighbridgeRowEdit argo, Guid id) => new ClassSubmitWeight().EditAll(argo, id));
api.MapPut("/Submit/EditLoadingEmpty", (SubmitLoadingEmpty argo, Guid id) => new ClassSubmitWeight().EditLoadingEmpty(argo, id));
api.MapPut("/Submit/EditUnLoadingFill", (SubmitUnLoadingFill argo, Guid id) => new ClassSubmitWeight().EditUnLoadingFill(argo, id));
api.MapPost("/Submit/InsertLoadingEmpty", (SubmitLoadingEmpty argo) => new ClassSubmitWeight().InsertLoadingEmpty(argo));
api.MapPatch("/Submit/InsertUnLoadingEmpty", (SubmitUnLoadingEmpty argo) => new ClassSubmitWeight().InsertUnLoadingEmpty(argo));
api.MapPatch("/Submit/InsertLoadingFill", (SubmitLoadingFill argo) => new ClassSubmitWeight().InsertLoadingFill(argo));
api.MapPost("/Submit/InsertUnLoadingFill", (SubmitUnLoadingFill argo) => new ClassSubmitWeight().InsertUnLoadingFill(argo));
api.MapPost("/Submit/InsertLoadingTowWay", (WeighbridgeRowBase argo) => new ClassSubmitWeight().InsertLoadingTowWay(argo));
api.MapPost("/Submit/AddRelatedImg", (RelatedImgAdd argo) => new ClassSubmitWeight().AddRelatedImg(argo));
api.MapGet("/Submit/GiveImageByte", (Guid idImage) => new ClassSubmitWeight().GiveImageByte(idImage));
api.MapDelete("/Submit/RemoveRelatedImg", (Guid id) => new ClassSubmitWeight().RemoveRelatedImg(id));
api.MapGet("/Submit/ListImageOneWeight", (Guid idWeight) => new ClassSubmitWeight().ListImageOneWeight(idWeight));
api.MapGet("/Submit/GenerateUniqueDocumentNumber", () => new ClassSubmitWeight().MaxDucomentNumber());
api.MapPost("/Submit/GetPlateLastData", ([FromBody] string plateNumber) => plateNumber.LastViehicelTraffic());

api.MapPost("/Report/ReportCount", (FilterDbReportBase filter) => new ClassReport().CountReport(filter));
api.MapGet("/Report/GetDocumentById", (Guid documentId) => new ClassReport().GetDocumentById(documentId));
api.MapGet("/Report/StoreList", () => ClassList._storeList);
api.MapGet("/Report/ProdouctList", () => ClassList._prodouctList);
api.MapGet("/Report/SenderReceiverList", () => ClassList._senderReceiverList);
api.MapGet("/Report/TypeCargoVehicleList", () => ClassList._typeCargoVehicleList);
api.MapGet("/Report/ReportsEndTaskCartable", (byte argo) => new ClassReport().ReportsEndTaskCartable(argo));
api.MapGet("/Report/CartableLoading", () => new ClassReport().CartableLoading());
api.MapPost("/Report/Report", (FilterDbReport filter) => new ClassReport().Reports(filter));
api.MapGet("/Report/CartableUnLoading", () => new ClassReport().CartableUnLoading());

api.MapPost("/Exam/InsertExamForm", (ExamFormeBase argo) => new ClassExame().InsetExamForm(argo));
api.MapPatch("/Exam/EditExamForm", (ExamFormeBase argo, int id) => new ClassExame().EditExamForm(argo, id));
api.MapDelete("/Exam/RemoveExamForm", (int id) => new ClassExame().RemoveExamForm(id));
api.MapPost("/Exam/ReportAllExamCount", (ReportExamFilterBase filter) => new ClassExame().CountExamReport(filter));
api.MapPost("/Exam/InsertExam", (ExamBase argo) => new ClassExame().InsetExam(argo));
api.MapDelete("/Exam/RemoveExam", (int id) => new ClassExame().RemoveExam(id));
api.MapPatch("/Exam/UpdateExpertOpinion", (ExportOpinion argo) => new ClassExame().UpdateExportOpinion(argo));
// The workers yield IExamReport; each item is an ExamReport, cast so that all its fields are written.
api.MapPost("/Exam/ReportAllExam", (ReportExamFilter filter) => new ClassExame().ReportAllExam(filter).Cast<ExamReport>());
api.MapGet("/Exam/ReportExamForm", () => new ClassExame().ReportExamForm());
api.MapGet("/Exam/ReportExamOneWeigh", (Guid idWeigh) => new ClassExame().ReportExamOneWeigh(idWeigh).Cast<ExamReport>());

api.MapGet("/Token/ReloadToken", async (HttpRequest request) => NewToken(await new ClassUser().Profile(UserId(request))));

app.Run();

// A day, so that the program's idle-time reload (MainWindow's timer) finds the token still valid.
static string NewToken(UserSofANPR user) => new JWtTokenGenerate<UserSofANPR>(user).GenerateJWtToken(DateTime.UtcNow.AddDays(1));

static short UserId(HttpRequest request) =>
    short.Parse(request.Headers.Authorization.ToString().ParseClaimsFromJwt().First(i => i.Type == nameof(UserSofANPR.IdUser)).Value);
