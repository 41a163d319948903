/*
 * Contract for weighbridge report queries: loading and unloading cartables, filtered reports with
 * a count, single documents by Guid, and distinct lookup lists of stores, products, parties and
 * car types.
 */
using SharedProjectWeighbridge;

namespace WeighbrideLib.Interface
{
    public interface IReportService
    {
        public IAsyncEnumerable<LoadingEmptyReport> GetLoadingCartableList();
        public IAsyncEnumerable<WeighbridgeRowReport> GetReport(FilterDbReport filter);
        public Task<int> GetReportCount(FilterDbReportBase filter);
        public IAsyncEnumerable<UnLoadingReport> GetUnloadingCartableList();
        public Task<IEnumerable<string>> GetStoreList();
        public Task<IEnumerable<string>> GetProductList();
        public Task<IEnumerable<string>> GetSenderReciverList();
        public Task<IEnumerable<string>> GetCarTypesList();
        /// <summary>
        /// Because count is a byte, at most 255 rows can be requested.
        /// </summary>
        public IAsyncEnumerable<WeighbridgeRowReport> GetEndTaskCartableReport(byte count);
        public Task<WeighbridgeRowReport?> GetDocumentById(Guid documentId);
    }
}
