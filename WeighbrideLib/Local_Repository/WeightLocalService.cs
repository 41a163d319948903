/*
 * Adapts a ClassSubmitWeight instance to IWeightService for local use, one worker call per method,
 * wrapped like the other local services: a TornetraException keeps its message, anything else is
 * logged and replaced by a fixed Persian message. GetPlateLastData reads ClassList.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Interface;

namespace WeighbrideLib.Local_Repository;

/// <summary>
/// Callers can tell the two failure kinds apart by type: a TornetraException carries the worker's
/// message to show, while a plain Exception carries only fixed text, and its real cause stays in
/// the log.
/// </summary>
public class WeightLocalService(ClassSubmitWeight weightService) : IWeightService
{
    /// <summary>
    /// Set once from the primary constructor parameter; every method except GetPlateLastData goes
    /// through this field.
    /// </summary>
    private readonly ClassSubmitWeight weightService = weightService;

    public async Task<Guid> AddImageToDocument(RelatedImgAdd image)
    {
        try
        {
            return await weightService.AddRelatedImg(image);
        }
        catch (TornetraException e)
        {
            // This clause has to come before catch (Exception), since the compiler rejects a catch
            // that follows a catch of its base type. The new exception keeps only the message, so
            // the stack trace and inner exception of e are not passed on.
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(AddImageToDocument), e);
            // The original exception e reaches only the log; the caller gets a new Exception whose
            // sole content is this Persian message.
            throw new Exception("خطا در ثبت تصویر");
        }
    }

    public async Task DeleteDocument(Guid id)
    {
        try
        {
            await weightService.Remove(id);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(DeleteDocument), e);
            throw new Exception("خطا در حذف سند");
        }
    }

    /// <summary>
    /// The edit data comes first and the document Guid second, the same order EditAll takes them.
    /// </summary>
    public async Task EditDocument(WeighbridgeRowEdit argo, Guid id)
    {
        try
        {
            await weightService.EditAll(argo, id);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(EditDocument), e);
            throw new Exception("خطا در ویرایش سند");
        }
    }

    public async Task EditEmptyLoading(SubmitLoadingEmpty emptyLoading, Guid loadingId)
    {
        try
        {
            await weightService.EditLoadingEmpty(emptyLoading, loadingId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(EditEmptyLoading), e);
            throw new Exception("خطا در ویرایش بارگیری");
        }
    }

    public async Task EditFullUnloading(SubmitUnLoadingFill fullUnloading, Guid unloadingId)
    {
        try
        {
            await weightService.EditUnLoadingFill(fullUnloading, unloadingId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(EditFullUnloading), e);
            throw new Exception("خطا در ویرایش تخلیه");
        }
    }

    /// <summary>
    /// There are two ways to reach a stored image by its Guid: this method returns its bytes, and
    /// GetImagePathById below returns the path text from GiveImagePhat.
    /// </summary>
    public async Task<byte[]> GetDocumentImageById(Guid imageId)
    {
        try
        {
            return await weightService.GiveImageByte(imageId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetDocumentImageById), e);
            throw new Exception("خطا در دریافت تصویر");
        }
    }

    public async Task<string> GetImagePathById(Guid ImageId)
    {
        try
        {
            return await weightService.GiveImagePhat(ImageId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetImagePathById), e);
            throw new Exception("خطا در دریافت آدرس تصویر");
        }
    }

    public async Task<Guid> InsertEmptyLoading(SubmitLoadingEmpty emptyLoading)
    {
        try
        {
            return await weightService.InsertLoadingEmpty(emptyLoading);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(InsertEmptyLoading), e);
            throw new Exception("خطا در ثبت وزن خالی بارگیری");
        }
    }

    /// <summary>
    /// Returns no id; ISubmitUnLoadingEmpty, the view for this step, carries the Guid Id of an
    /// existing document and Mony instead of the base fields.
    /// </summary>
    public async Task InsertEmptyUnloading(SubmitUnLoadingEmpty emptyUnloading)
    {
        try
        {
            await weightService.InsertUnLoadingEmpty(emptyUnloading);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(InsertEmptyUnloading), e);
            throw new Exception("خطا در ثبت وزن خالی تخلیه");
        }
    }

    public async Task InsertFullLoading(SubmitLoadingFill fullLoading)
    {
        try
        {
            await weightService.InsertLoadingFill(fullLoading);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(InsertFullLoading), e);
            throw new Exception("خطا در ثبت وزن پر بارگیری");
        }
    }

    /// <summary>
    /// Of the unloading pair only this method returns a Guid; its interface ISubmitUnLoadingFill
    /// includes IShareWeighBaseALl, the first-weighing fields.
    /// </summary>
    public async Task<Guid> InsertFullUnloading(SubmitUnLoadingFill fullUnloading)
    {
        try
        {
            return await weightService.InsertUnLoadingFill(fullUnloading);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(InsertFullUnloading), e);
            throw new Exception("خطا در ثبت وزن پر تخلیه");
        }
    }

    /// <summary>
    /// Both weights arrive in one WeighbridgeRowBase, so a two-way weighing is stored in a single
    /// call that returns its Guid.
    /// </summary>
    public async Task<Guid> InsertTwowayLoading(WeighbridgeRowBase argo)
    {
        try
        {
            return await weightService.InsertLoadingTowWay(argo);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(InsertTwowayLoading), e);
            throw new Exception("خطا در ثبت توزین دوطرفه");
        }
    }

    public async Task RemoveDocumentImage(Guid imageId)
    {
        try
        {
            await weightService.RemoveRelatedImg(imageId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(RemoveDocumentImage), e);
            throw new Exception("خطا در حذف تصویر");
        }
    }

    /// <summary>
    /// Returns the value from MaxDucomentNumber unchanged; this wrapper does no arithmetic on it.
    /// </summary>
    public async Task<long> GenerateUniqueDocumentNumber()
    {
        try
        {
            return await weightService.MaxDucomentNumber();
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GenerateUniqueDocumentNumber), e);
            throw new Exception("خطا در دریافت شماره بارنامه");
        }
    }

    /// <summary>
    /// This method does not use weightService: it calls the LastViehicelTraffic extension on the
    /// plate string, and a null result passes straight through to the caller.
    /// </summary>
    public async Task<IVehicleTraffic?> GetPlateLastData(string plateNumber)
    {
        try
        {
            return await plateNumber.LastViehicelTraffic();
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetPlateLastData), e);
            throw new Exception("خطا در دریافت اطلاعات پلاک");
        }
    }

    /// <summary>
    /// As an async iterator, none of this body runs until the caller starts enumerating, so even
    /// the wrapped exceptions surface on the first MoveNextAsync, not at the call.
    /// </summary>
    public async IAsyncEnumerable<Guid> GetDocumentImages(Guid documentId)
    {
        IAsyncEnumerable<Guid> images = AsyncEnumerable.Empty<Guid>();
        try
        {
            images = weightService.ListImageOneWeight(documentId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetDocumentImages), e);
            throw new Exception("خطا در دریافت تصاویر سند");
        }

        // The loop sits outside the try because C# forbids yield return inside a try that has a
        // catch. As a result, errors raised while items are read here reach the caller unwrapped
        // and unlogged.
        await foreach (var item in images)
        {
            yield return item;
        }
    }
}
