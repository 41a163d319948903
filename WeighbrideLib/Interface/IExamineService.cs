/*
 * Contract for experiments and experiment types. Types are keyed by int ids and experiments are
 * linked to Guid documents. The service adds, edits and removes them, reports filtered results
 * with a matching count, and records expert opinions.
 */
using SharedProjectWeighbridge;

namespace WeighbrideLib.Interface
{
    public interface IExamineService
    {
        public Task AddExperiment(ExamBase experiment);
        public Task AddTypeOfExperiment(ExamFormeBase examineType);

        public Task DeleteTypeOfExperiment(int id);
        public Task EditTypeOfExperiment(ExamFormeBase examineType, int id);
        public IAsyncEnumerable<IExamReport> GetExperimentReport(ReportExamFilter filter);
        public Task<int> GetExamReportCount(ReportExamFilterBase filter);
        public IAsyncEnumerable<ExamFormeReport> GetExperimentsTypesList();
        public IAsyncEnumerable<IExamReport> GetExprimentsByDocumentId(Guid id);
        public Task DeleteExperiment(int id);

        public Task UpdateExpertOpinion(ExportOpinion expertOpinion);
    }
}
