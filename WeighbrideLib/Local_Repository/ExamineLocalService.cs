/*
 * Exposes lab-test kinds and individual tests of a weighing to callers through IExamineService by
 * passing each request straight to a ClassExame instance supplied by the constructor. Every method
 * uses the same error rule: a TornetraException from the worker is raised again with its message
 * only, while any other exception is logged under a tag and replaced by a TornetraException with a
 * fixed Persian message. The three list methods are async iterators, so the worker call runs only
 * when the caller starts enumerating, not when the method is called.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WeighbrideLib.Interface;

namespace WeighbrideLib.Local_Repository
{
    public class ExamineLocalService : IExamineService
    {
        /// <summary>
        /// The only state this class keeps; every method delegates to this object.
        /// </summary>
        private readonly ClassExame examineService;
        public ExamineLocalService(ClassExame examineService)
        {
            this.examineService = examineService;
        }
        public async Task AddTypeOfExperiment(ExamFormeBase examineType)
        {
            try
            {
                await examineService.InsetExamForm(examineType);
            }
            catch (TornetraException e)
            {
                // A new exception is thrown rather than rethrowing, so callers receive the
                // worker's message but not its original stack trace.
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                // The log tag here is "AddTypeOfExperience", which differs from the method name,
                // so search logs by that text.
                LogSvave.WriteLog("AddTypeOfExperience", ex);
                throw new TornetraException("خطا در ثبت نوع آزمایش");

            }
        }

        public async Task EditTypeOfExperiment(ExamFormeBase examineType,int id)
        {
            try
            {
                await examineService.EditExamForm(examineType,id);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("EditTypeOfExperiment", ex);
                throw new TornetraException("خطا در ویرایش نوع آزمایش");

            }
        }

        public async Task DeleteTypeOfExperiment(int id)
        {
            try
            {
                await examineService.RemoveExamForm(id);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("DeleteTypeOfExperiment", ex);
                throw new TornetraException("خطا در حذف نوع آزمایش");

            }
        }
        /// <summary>
        /// Because this is an iterator, the try below runs on the caller's first MoveNextAsync, not
        /// when the method is called.
        /// </summary>
        public async IAsyncEnumerable<ExamFormeReport> GetExperimentsTypesList()
        {
            var data = AsyncEnumerable.Empty<ExamFormeReport>();
            try
            {
               // Only obtaining the sequence is guarded here. C# forbids yield return inside a try
               // that has a catch clause, so items are yielded after the try instead.
               data=examineService.ReportExamForm();
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("GetExperimentsTypesList", ex);
                throw new TornetraException("خطا در دریافت لیست نوع آزمایشات");

            }
            // Exceptions raised while items are read surface here and reach the caller without
            // being logged or replaced.
            await foreach (var item in data) yield return item;
        }

     
        public async Task<int> GetExamReportCount(ReportExamFilterBase filter)
        {
            try
            {
                return await examineService.CountExamReport(filter);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("GetReportCount", ex);
                // Unlike the other methods, this throws a plain Exception, so callers that catch
                // only TornetraException will miss this failure. It is logged as "GetReportCount".
                throw new Exception("خطا در دریافت گزارش !");
            }
        }

        public async Task AddExperiment(ExamBase experiment)
        {
            try
            {
                await examineService.InsetExam(experiment);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("AddExperiment", ex);
                throw new TornetraException("خطا در ثبت آزمایش");

            }
        }

        public async IAsyncEnumerable<IExamReport> GetExperimentReport(ReportExamFilter filter)
        {
            // Covariance allows an empty ExamReport sequence to stand in as
            // IAsyncEnumerable<IExamReport>. A successful call below replaces it.
            IAsyncEnumerable<IExamReport> data = AsyncEnumerable.Empty<ExamReport>();
            try
            {
                data = examineService.ReportAllExam(filter);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                // The "GetExperimentsList" tag is also used by GetExprimentsByDocumentId, so a log
                // entry with this tag may come from either method.
                LogSvave.WriteLog("GetExperimentsList", ex);
                throw new TornetraException("خطا در دریافت لیست آزمایشات");

            }
            await foreach (var item in data) yield return item;
        }
        public async Task DeleteExperiment(int id)
        {
            try
            {
                await examineService.RemoveExam(id);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                // Logged as "RemoveExperiment" rather than the method name.
                LogSvave.WriteLog("RemoveExperiment", ex);
                throw new TornetraException("خطا در حذف آزمایش");

            }
        }

        public async Task UpdateExpertOpinion(ExportOpinion expertOpinion)
        {
            try
            {
                await examineService.UpdateExportOpinion(expertOpinion);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("UpdateExpertOpinion", ex);
                throw new TornetraException("خطا در ثبت نظر کارشناس");

            }
        }

        /// <summary>
        /// The Guid identifies one weighing. Its tests are fetched lazily, with the same rule as
        /// the other list methods: only obtaining the sequence is wrapped, and failures while
        /// reading items pass through unchanged.
        /// </summary>
        public async IAsyncEnumerable<IExamReport> GetExprimentsByDocumentId(Guid id)
        {
            var data = AsyncEnumerable.Empty<IExamReport>();
            try
            {
                data = examineService.ReportExamOneWeigh(id);
            }
            catch (TornetraException e)
            {
                throw new TornetraException(e.Message);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("GetExperimentsList", ex);
                throw new TornetraException("خطا در دریافت آزمایشات");

            }
            await foreach (var item in data) yield return item;
        }
    }
}
