/*
 * Wraps a ClassReport so that report counts, single documents, and filtered or cartable report
 * streams reach callers through IReportService, while the store, product, sender/receiver and
 * vehicle-type lists come straight from static ClassList fields. Every database call follows the
 * same pattern: TornetraException is rethrown with its message, and any other error is logged
 * through LogSvave and, in most methods, replaced by an exception with a Persian message. The
 * streaming methods are async iterators, so the wrapped call runs only when the caller starts
 * enumerating, and items are passed on one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Interface;

namespace WeighbrideLib.Local_Repository;

public class ReportLocalService:IReportService
{

    /// <summary>
    /// The report source that every query goes through; it is set once in the constructor and never
    /// replaced.
    /// </summary>
    private readonly ClassReport reportService;

    public ReportLocalService(ClassReport reportService)
    {
        this.reportService=reportService;
    }

    public async Task<int> GetReportCount(FilterDbReportBase filter)
    {
        try
        {
           return await reportService.CountReport(filter);
        }
        catch (TornetraException e)
        {
            // Rebuilt with the same message, so callers can still tell domain errors apart from
            // the generic failure thrown below.
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetReportCount), e);
            // Any other error is logged under this method's name and surfaced only as a fixed
            // Persian message; the original exception is not attached.
            throw new Exception("خطا در دریافت گزارش !");
        }
    }

    public async Task<WeighbridgeRowReport?> GetDocumentById(Guid documentId)
    {
        try
        {
            // The lookup result is passed on as is, so a null from it reaches the caller
            // unchanged.
            return await reportService.GetDocumentById(documentId);
        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog("GetAllReports", e);
            throw new Exception("خطا در دریافت سند");
        }
    }

    /// <summary>
    /// The four list getters hand out the shared static ClassList collections in already-completed
    /// tasks; no query runs and nothing is copied here, so callers see whatever those fields hold
    /// at that moment.
    /// </summary>
    public Task<IEnumerable<string>> GetStoreList()
    {
        return Task.FromResult(ClassList._storeList.AsEnumerable());
    }

    public Task<IEnumerable<string?>> GetProductList()
    {
        return Task.FromResult(ClassList._prodouctList.AsEnumerable());
    }

    public Task<IEnumerable<string?>> GetSenderReciverList()
    {
        return Task.FromResult(ClassList._senderReceiverList.AsEnumerable());
    }
    
    public Task<IEnumerable<string?>> GetCarTypesList()
    {
        return Task.FromResult(ClassList._typeCargoVehicleList.AsEnumerable());
    }

    /// <summary>
    /// count is passed unchanged to ReportsEndTaskCartable; as a byte, it can only be 0 to 255.
    /// </summary>
    public async IAsyncEnumerable<WeighbridgeRowReport?> GetEndTaskCartableReport(byte count)
    {
        // Starting from an empty sequence means that if the generic catch below swallows an error,
        // the loop yields no items instead of failing.
        IAsyncEnumerable<WeighbridgeRowReport> reports = AsyncEnumerable.Empty<WeighbridgeRowReport>();
        try
        {
             reports = reportService.ReportsEndTaskCartable(count);

        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            // Unlike the loading and unloading cartables, this path only logs the error, so the
            // caller gets an empty stream.
            LogSvave.WriteLog("GetAllReports", e);
        }

        // Only the call that builds the sequence is inside the try; errors raised while items are
        // read here reach the caller without logging or wrapping.
        await foreach (var item in reports)
        {
            yield return item;
        }


    }

    public async IAsyncEnumerable<LoadingEmptyReport> GetLoadingCartableList()
    {
        IAsyncEnumerable<LoadingEmptyReport> reports = AsyncEnumerable.Empty<LoadingEmptyReport>();
        try
        {
            reports = reportService.CartableLoading();

        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetLoadingCartableList), e);
            // Here the error is rethrown, so the empty starting value is never enumerated after a
            // failure.
            throw new Exception("خطا در دریافت کارتابل بارگیری");
        }

        await foreach (var item in reports)
        {
            yield return item;
        }
    }


    public async IAsyncEnumerable<WeighbridgeRowReport?> GetReport(FilterDbReport filter)
    {
        IAsyncEnumerable<WeighbridgeRowReport> reports = AsyncEnumerable.Empty<WeighbridgeRowReport>();
        try
        {
             // The filter goes straight to Reports; failures other than TornetraException are
             // logged and give an empty result, as in GetEndTaskCartableReport.
             reports = reportService.Reports(filter);

        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog("GetAllReports", e);
        }

        await foreach (var item in reports)
        {
            yield return item;
        }


    }

    public async IAsyncEnumerable<UnLoadingReport> GetUnloadingCartableList()
    {
        IAsyncEnumerable<UnLoadingReport> reports = AsyncEnumerable.Empty<UnLoadingReport>();
        try
        {
            reports = reportService.CartableUnLoading();

        }
        catch (TornetraException e)
        {
            throw new TornetraException(e.Message);
        }
        catch (Exception e)
        {
            LogSvave.WriteLog(nameof(GetUnloadingCartableList), e);
            // Rethrows like the loading cartable, with its own Persian message.
            throw new Exception("خطا در دریافت کارتابل تخلیه");
        }

        await foreach (var item in reports)
        {
            yield return item;
        }
    }
} 
