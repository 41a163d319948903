/*
 * Runs read-only reporting queries over the weighing table, TblWeight, through a fresh ModelDb
 * context that each public method opens and disposes itself. Filter builds the one shared
 * predicate for finished weighings, so CountReport and Reports always count and page over the same
 * rows. The cartable methods stream unfinished loading or unloading jobs, and
 * ReportsEndTaskCartable streams the most recently finished ones. GetDocumentById fetches a single
 * record regardless of its state. Every query uses AsNoTracking, so returned rows are never
 * attached to a context for later saving.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Model;
using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Worker;

/// <summary>
/// Holds no fields, so calls share nothing but the database; each method's context lives only for
/// that call or enumeration.
/// </summary>
public class ClassReport
{
    /// <summary>
    /// Builds an unexecuted query bound to the given db, so the caller must enumerate it before
    /// disposing that context; optional conditions are chained with Where and therefore combine as
    /// AND.
    /// </summary>
    private IQueryable<TblWeighbridge> Filter(FilterDbReportBase filter, ModelDb db)
    {
        // Only finished weighings qualify, and both date bounds are exclusive: a record logged in
        // exactly at StartDate or logged out exactly at EndDate is left out.
        var query = db.TblWeight.AsNoTracking().Where(i =>
            i.TaskEnd && i.LoginDate > filter.StartDate && i.LogOutDate < filter.EndDate);

        // Each text filter applies only when it is neither null nor empty, so an empty value means
        // "any"; when applied it is an exact equality match, not a partial search.
        if (!string.IsNullOrEmpty(filter.ProdouctName))
            query = query.Where(i => i.ProdouctName == filter.ProdouctName);
        if (!string.IsNullOrEmpty(filter.PlateNumber)) query = query.Where(i => i.PlateNumber == filter.PlateNumber);
        if (!string.IsNullOrEmpty(filter.SenderName)) query = query.Where(i => i.SenderName == filter.SenderName);
        if (!string.IsNullOrEmpty(filter.ReceiverName))
            query = query.Where(i => i.ReceiverName == filter.ReceiverName);
        if (!string.IsNullOrEmpty(filter.TypeCargoVehicle))
            query = query.Where(i => i.TypeCargoVehicle == filter.TypeCargoVehicle);
        if (!string.IsNullOrEmpty(filter.Store)) query = query.Where(i => i.Store == filter.Store);
        // A null document type or WeighType.All skips this condition, so both loading and
        // unloading records pass; any other value must match exactly.
        if (filter.TypeDocument != WeighType.All && filter.TypeDocument != null)
            query = query.Where(i => i.TypeDocument == filter.TypeDocument);
        return query;
    }

    /// <summary>
    /// Returns the total number of rows Reports would page over, ignoring Skip and Take, so a
    /// caller can work out page counts from the same filter.
    /// </summary>
    public async Task<int> CountReport(FilterDbReportBase filter)
    {
        // The await below completes the count before the using scope disposes the context.
        using var db = new ModelDb();

        return await Filter(filter, db).CountAsync();
    }

    /// <summary>
    /// Looks up any record by Id with no TaskEnd condition, so it returns open jobs as well as
    /// finished ones, copying every column into a WeighbridgeRowReport.
    /// </summary>
    public async Task<WeighbridgeRowReport> GetDocumentById(Guid documentId)
    {
        using var db = new ModelDb();

        var result = await db.TblWeight.AsNoTracking().FirstOrDefaultAsync(i => i.Id == documentId);

        // A missing Id throws TornetraException instead of returning null, so callers never receive
        // a null result.
        if (result == null) throw new TornetraException("سند مورد نظر یافت نشد");

        return new WeighbridgeRowReport
        {
            LoginDate = result.LoginDate,
            LogOutDate = result.LogOutDate,
            Discripton = result.Discripton,
            EmptyWeight = result.EmptyWeight,
            FullWeight = result.FullWeight,
            Id = result.Id,
            Mony = result.Mony,
            NameDriver = result.NameDriver,
            NationalCodeDriver = result.NationalCodeDriver,
            PlateNumber = result.PlateNumber,
            SenderName = result.SenderName,
            PlateNumberBack = result.PlateNumberBack,
            ReceiverName = result.ReceiverName,
            RemittanceNumber = result.RemittanceNumber,
            ProdouctName = result.ProdouctName,
            TaskEnd = result.TaskEnd,
            Store = result.Store,
            TransitNumber = result.TransitNumber,
            TypeCargoVehicle = result.TypeCargoVehicle,
            TypeDocument = result.TypeDocument,
            FkIdUser = result.FkIdUser,
            NetWeightRemittance = result.NetWeightRemittance,
            DucomentNumber = result.DucomentNumber,
            ExportExamTokFrejectNnotset = result.ExportExamTokFrejectNnotset,
            ExportDis = result.ExportDis,
            MobileNumber = result.MobileNumber
        };
    }

    /// <summary>
    /// Streams open loading jobs, unfinished with type Loading, oldest login first, with only the
    /// fields a first weighing fills, such as EmptyWeight, and no full weight or logout date.
    /// </summary>
    public async IAsyncEnumerable<LoadingEmptyReport> CartableLoading()
    {
        // Because this is an async iterator, the context stays open while the consumer enumerates
        // and is disposed when enumeration ends or the enumerator is disposed early.
        using var db = new ModelDb();

        // The Select is translated into the SQL query, so only the listed columns are read from
        // the database.
        await foreach (var report in db.TblWeight.AsNoTracking()
                           .Where(i => !i.TaskEnd && i.TypeDocument == WeighType.Loading)
                           .OrderBy(i => i.LoginDate).Select(i => new LoadingEmptyReport
                           {
                               LoginDate = i.LoginDate,
                               Discripton = i.Discripton,
                               EmptyWeight = i.EmptyWeight,
                               NameDriver = i.NameDriver,
                               NationalCodeDriver = i.NationalCodeDriver,
                               PlateNumber = i.PlateNumber,
                               PlateNumberBack = i.PlateNumberBack,
                               TransitNumber = i.TransitNumber,
                               TypeCargoVehicle = i.TypeCargoVehicle,
                               FkIdUser = i.FkIdUser,
                               Id = i.Id,
                               DucomentNumber = i.DucomentNumber,
                               ExportExamTokFrejectNnotset = i.ExportExamTokFrejectNnotset,
                               ExportDis = i.ExportDis,
                               MobileNumber = i.MobileNumber
                           }).AsAsyncEnumerable()) yield return report;
    }

    /// <summary>
    /// Streams open unloading jobs, unfinished with type UnLoading, oldest login first, with
    /// FullWeight plus product, sender, receiver, store and remittance details instead of
    /// EmptyWeight.
    /// </summary>
    public async IAsyncEnumerable<UnLoadingReport> CartableUnLoading()
    {
        using var db = new ModelDb();

        await foreach (var report in db.TblWeight.AsNoTracking()
                           .Where(i => !i.TaskEnd && i.TypeDocument == WeighType.UnLoading)
                           .OrderBy(i => i.LoginDate).Select(i => new UnLoadingReport
                           {
                               LoginDate = i.LoginDate,
                               Discripton = i.Discripton,
                               FullWeight = i.FullWeight,
                               NameDriver = i.NameDriver,
                               NationalCodeDriver = i.NationalCodeDriver,
                               PlateNumber = i.PlateNumber,
                               ProdouctName = i.ProdouctName,
                               RemittanceNumber = i.RemittanceNumber,
                               ReceiverName = i.ReceiverName,
                               PlateNumberBack = i.PlateNumberBack,
                               SenderName = i.SenderName,
                               TransitNumber = i.TransitNumber,
                               TypeCargoVehicle = i.TypeCargoVehicle,
                               Store = i.Store,
                               FkIdUser = i.FkIdUser,
                               Id = i.Id,
                               DucomentNumber = i.DucomentNumber,
                               NetWeightRemittance = i.NetWeightRemittance,
                               ExportExamTokFrejectNnotset = i.ExportExamTokFrejectNnotset,
                               ExportDis = i.ExportDis,
                               MobileNumber = i.MobileNumber
                           }).AsAsyncEnumerable()) yield return report;
    }

    /// <summary>
    /// Returns one page of the rows CountReport counts; filter is passed to Filter as a
    /// FilterDbReportBase and also supplies Skip and Take.
    /// </summary>
    public async IAsyncEnumerable<WeighbridgeRowReport> Reports(FilterDbReport filter)
    {
        using var db = new ModelDb();

        // Ordering by LoginDate comes before Skip and Take because paging over an unordered query
        // has no defined row order; for example, Skip 20 and Take 10 yield the 21st to 30th
        // matching rows by login time, and rows with equal LoginDate may change order between
        // calls.
        await foreach (var report in Filter(filter, db)
                           .OrderBy(i => i.LoginDate)
                           .Skip(filter.Skip)
                           .Take(filter.Take)
                           .Select(i => new WeighbridgeRowReport
                           {
                               LoginDate = i.LoginDate,
                               LogOutDate = i.LogOutDate,
                               Discripton = i.Discripton,
                               EmptyWeight = i.EmptyWeight,
                               FullWeight = i.FullWeight,
                               Id = i.Id,
                               Mony = i.Mony,
                               NameDriver = i.NameDriver,
                               NationalCodeDriver = i.NationalCodeDriver,
                               PlateNumber = i.PlateNumber,
                               SenderName = i.SenderName,
                               PlateNumberBack = i.PlateNumberBack,
                               ReceiverName = i.ReceiverName,
                               RemittanceNumber = i.RemittanceNumber,
                               ProdouctName = i.ProdouctName,
                               TaskEnd = i.TaskEnd,
                               Store = i.Store,
                               TransitNumber = i.TransitNumber,
                               TypeCargoVehicle = i.TypeCargoVehicle,
                               TypeDocument = i.TypeDocument,
                               FkIdUser = i.FkIdUser,
                               NetWeightRemittance = i.NetWeightRemittance,
                               DucomentNumber = i.DucomentNumber,
                               MobileNumber = i.MobileNumber,
                               ExportExamTokFrejectNnotset = i.ExportExamTokFrejectNnotset,
                               ExportDis = i.ExportDis
                           }).AsAsyncEnumerable()) yield return report;
    }

    /// <summary>
    /// Streams the countLast most recently finished jobs, newest logout first; because countLast is
    /// a byte, at most 255 rows come back, and 0 yields none.
    /// </summary>
    public async IAsyncEnumerable<WeighbridgeRowReport> ReportsEndTaskCartable(byte countLast)
    {
        using var db = new ModelDb();

        // No date or field filter applies here, only TaskEnd, so countLast 5 returns the last five
        // finished weighings of any type.
        await foreach (var report in db.TblWeight.AsNoTracking()
                           .Where(i => i.TaskEnd)
                           .OrderByDescending(i => i.LogOutDate)
                           .Take(countLast)
                           .Select(i => new WeighbridgeRowReport
                           {
                               LoginDate = i.LoginDate,
                               LogOutDate = i.LogOutDate,
                               Discripton = i.Discripton,
                               EmptyWeight = i.EmptyWeight,
                               FullWeight = i.FullWeight,
                               Id = i.Id,
                               Mony = i.Mony,
                               NameDriver = i.NameDriver,
                               NationalCodeDriver = i.NationalCodeDriver,
                               PlateNumber = i.PlateNumber,
                               SenderName = i.SenderName,
                               PlateNumberBack = i.PlateNumberBack,
                               ReceiverName = i.ReceiverName,
                               RemittanceNumber = i.RemittanceNumber,
                               ProdouctName = i.ProdouctName,
                               TaskEnd = i.TaskEnd,
                               Store = i.Store,
                               TransitNumber = i.TransitNumber,
                               TypeCargoVehicle = i.TypeCargoVehicle,
                               TypeDocument = i.TypeDocument,
                               FkIdUser = i.FkIdUser,
                               NetWeightRemittance = i.NetWeightRemittance,
                               DucomentNumber = i.DucomentNumber,
                               ExportExamTokFrejectNnotset = i.ExportExamTokFrejectNnotset,
                               ExportDis = i.ExportDis,
                               MobileNumber = i.MobileNumber
                           }).AsAsyncEnumerable()) yield return report;
    }
}
