/*
 * Stores and reads the lab-test data of a truck-weighing system: test types with their allowed
 * range, one test result per type for each weighing ticket, and the export decision on a ticket.
 * Each method opens its own short-lived ModelDb, checks its input against the database, then saves
 * or queries, so calls share no state and need no order. Rule failures are raised as
 * TornetraException before anything is saved. The report methods stream their rows through
 * IAsyncEnumerable, so the database context stays open until the caller finishes or disposes the
 * enumeration.
 */
using LibCoreStandard.Attribute;
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Model;
using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LibraryDbWeighbridg.Worker
{
    /// <summary>
    /// واحد کاری آزمایش
    /// </summary>
    public class ClassExame
    {
        /// <summary>
        /// افزودن نوع آزمایش
        /// </summary>
        /// <param name="argo"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task InsetExamForm(ExamFormeBase argo)
        {
            // The instance is discarded, so any attribute check it makes has to happen inside its
            // constructor, before any database work.
            new ValidatorAtrrbute<ExamFormeBase>(argo);

            // Equal bounds are rejected too, so the range must be strictly positive: Min 10 with
            // Max 10 throws, and Min 10 with Max 10.5 passes.
            if (argo.MaxValue <= argo.MinValue)
                throw new TornetraException("بیشترین اندازه نمی تواند کوچکتر از کمترین اندازه باشد");

            using ModelDb db = new();
            // Test type names must be unique across the table; the check runs before the insert,
            // in a separate query.
            if (await db.TblExamFormDs.AnyAsync(i => i.NameExam == argo.NameExam))
                throw new TornetraException("نام آزمایش تکراری است");

            TblExamForm tbl = new()
            {
                NameExam = argo.NameExam,
                MaxValue = argo.MaxValue,
                MinValue = argo.MinValue,
                Unit = argo.Unit
            };
            // The generated Id is not returned; callers find the new type again through
            // ReportExamForm.
            await db.TblExamFormDs.AddAsync(tbl);
            await db.SaveChangesAsync();
        }
        /// <summary>
        /// ویرایش نوع آزمایش
        /// </summary>
        /// <param name="argo"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task EditExamForm(ExamFormeBase argo, int id)
        {
            // Same validation and range rule as InsetExamForm, so a type can never be edited into
            // an empty or inverted range.
            new ValidatorAtrrbute<ExamFormeBase>(argo);

            if (argo.MaxValue <= argo.MinValue)
                throw new TornetraException("بیشترین اندازه نمی تواند کوچکتر از کمترین اندازه باشد");

            using ModelDb db = new();
            // The record being edited is left out of the check, so keeping its own name passes,
            // while taking another type's name throws.
            if (await db.TblExamFormDs.AnyAsync(i => i.NameExam == argo.NameExam && i.Id != id))
                throw new TornetraException("نام آزمایش تکراری است");

            // The duplicate-name check runs first, so an unknown id with a clashing name reports
            // the name error rather than the invalid id.
            TblExamForm? tbl = await db.TblExamFormDs.FirstOrDefaultAsync(i => i.Id == id);

            if (tbl == null)
                throw new TornetraException("کد ارسالی معتبر نیست");


            // Changing the range does not recheck results already recorded against this type.
            tbl.NameExam = argo.NameExam;
            tbl.MaxValue = argo.MaxValue;
            tbl.MinValue = argo.MinValue;
            tbl.Unit = argo.Unit;
            await db.SaveChangesAsync();
        }
        /// <summary>
        /// حذف نوع آزمایش
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task RemoveExamForm(int id)
        {
            using ModelDb db = new();
            TblExamForm? tbl = await db.TblExamFormDs.FirstOrDefaultAsync(i => i.Id == id);
            if (tbl == null)
                throw new TornetraException("کد ارسالی معتبر نیست");

            // A type that still has recorded results cannot be removed; delete those results with
            // RemoveExam first. This check runs synchronously, unlike the other queries.
            if (db.TblExamDs.Any(i => i.FkIdExamFrome == id))
                throw new TornetraException("برای کد فوق آزمایش ثبت شده ");

            db.TblExamFormDs.Remove(tbl);
            await db.SaveChangesAsync();
        }
        /// <summary>
        /// افزودن آزمایش
        /// </summary>
        /// <param name="argo"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task InsetExam(ExamBase argo)
        {
            using ModelDb db = new();
            // The result must point at an existing test type.
            if (!await db.TblExamFormDs.AnyAsync(i => i.Id == argo.FkIdExamFrome))
                throw new TornetraException("نوع آزمایش معتبر نیست");

            // Enforces at most one result per test type for each weighing ticket; a second attempt
            // for the same pair throws instead of overwriting.
            if (await db.TblExamDs.AnyAsync(i => i.FkIdWeigh == argo.FkIdWeigh && i.FkIdExamFrome == argo.FkIdExamFrome))
                throw new TornetraException("این نوع آزمایش برای این سند قبلا ثبت شده است");

            // The test time comes from the server's local clock, not from the input, and the value
            // is stored without being compared with the type's Min/Max.
            TblExam tbl = new()
            {
                DateExame = DateTime.Now,
                FkIdExamFrome = argo.FkIdExamFrome,
                FkIdUser = argo.FkIdUser,
                FkIdWeigh = argo.FkIdWeigh,
                ValueExame = argo.ValueExame,
            };
            await db.TblExamDs.AddAsync(tbl);
            await db.SaveChangesAsync();
        }
        /// <summary>
        /// حذف آزمایش
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task RemoveExam(int id)
        {
            using ModelDb db = new();
            TblExam? tbl = await db.TblExamDs.FirstOrDefaultAsync(i => i.Id == id);

            if (tbl == null)
                throw new TornetraException("کد ارسالی معتبر نیست");

            db.TblExamDs.Remove(tbl);
            await db.SaveChangesAsync();
        }
        /// <summary>
        /// به روز رسانی تایید های صادلت
        /// </summary>
        /// <param name="argo"></param>
        /// <returns></returns>
        /// <exception cref="TornetraException"></exception>
        public async Task UpdateExportOpinion(ExportOpinion argo)
        {
            using ModelDb db = new();
            // The weighing ticket is looked up by IdWeigh; both export fields are overwritten
            // together on every call.
            TblWeighbridge? tblWeighbridge = await db.TblWeight.FirstOrDefaultAsync(i => i.Id == argo.IdWeigh);
            if (tblWeighbridge == null)
                throw new TornetraException("کد بار ارسالی یافت نشد");

            tblWeighbridge.ExportDis = argo.ExportDis;
            tblWeighbridge.ExportExamTokFrejectNnotset = argo.ExportExamTokFrejectNnotset;
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// تعداد آزمایش ها
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async Task<int> CountExamReport(ReportExamFilterBase filter)
        {
            using ModelDb db = new();
            // Both bounds are exclusive, so a result stamped exactly at StartDate or EndDate is
            // not counted. It uses the same window as ReportAllExam before paging, so it gives the
            // total for working out pages.
            return await db.TblExamDs.Where(e => e.DateExame > filter.StartDate && e.DateExame < filter.EndDate).CountAsync();
        }

        /// <summary>
        /// گزارش آزمايش برای یک حواله 
        /// </summary>
        /// <param name="idWeigh"></param>
        /// <returns></returns>
        public async IAsyncEnumerable<IExamReport> ReportExamOneWeigh(Guid idWeigh)
        {
            using ModelDb db = new();
            // Selects every result for one ticket. Each row is projected into ExamReport with its
            // type's range and unit and the recording user's NameFamily. No ordering is applied.
            IAsyncEnumerable<ExamReport> data = db.TblExamDs.Where(i => i.FkIdWeigh == idWeigh)
                .Include(i => i.TblExamFormS)
                .Include(i => i.TblUserS)
                .Select(i => new ExamReport(
                    new ExamFormeBase
                    {
                        MaxValue = i.TblExamFormS.MaxValue,
                        MinValue = i.TblExamFormS.MinValue,
                        NameExam = i.TblExamFormS.NameExam,
                        Unit = i.TblExamFormS.Unit
                    },
                    i.ValueExame,
                    i.TblUserS.NameFamily)
                {
                    Id = i.Id,
                    FkIdExamFrome = i.FkIdExamFrome,
                    DateExame = i.DateExame,
                    FkIdUser = i.FkIdUser,
                    FkIdWeigh = i.FkIdWeigh,
                    ValueExame = i.ValueExame,
                }).AsAsyncEnumerable();
            // Rows are yielded as they arrive; db is disposed only when this loop ends or the
            // caller stops enumerating.
            await foreach (ExamReport item in data)
                yield return item;
        }

        /// <summary>
        /// گزارش آزمایش
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async IAsyncEnumerable<IExamReport> ReportAllExam(ReportExamFilter filter)
        {
            using ModelDb db = new();
            // Uses the same exclusive date window as CountExamReport. Ordering before Skip/Take
            // makes the pages consistent: Skip 20 with Take 10 yields the 21st to 30th results by
            // date. Rows with the same DateExame have no fixed order among themselves.
            IAsyncEnumerable<ExamReport> data = db.TblExamDs.Where(e => e.DateExame > filter.StartDate && e.DateExame < filter.EndDate).OrderBy(e => e.DateExame)
                .Include(i => i.TblExamFormS)
                .Include(i => i.TblUserS)
                .Skip(filter.Skip).Take(filter.Take)
                .Select(i => new ExamReport(
                    new ExamFormeBase
                    {
                        MaxValue = i.TblExamFormS.MaxValue,
                        MinValue = i.TblExamFormS.MinValue,
                        NameExam = i.TblExamFormS.NameExam,
                        Unit = i.TblExamFormS.Unit
                    },
                    i.ValueExame,
                    i.TblUserS.NameFamily)
                {
                    // The raw key fields are copied next to the joined type data, so a caller can
                    // match a row back to its ticket, type and user.
                    Id = i.Id,
                    FkIdExamFrome = i.FkIdExamFrome,
                    DateExame = i.DateExame,
                    FkIdUser = i.FkIdUser,
                    FkIdWeigh = i.FkIdWeigh,
                    ValueExame = i.ValueExame,
                }).AsAsyncEnumerable();

            await foreach (ExamReport item in data)
                yield return item;
        }

        /// <summary>
        /// بازیابی نوع آزمایش
        /// </summary>
        /// <returns></returns>
        public async IAsyncEnumerable<ExamFormeReport> ReportExamForm()
        {
            using ModelDb db = new();
            // Returns every test type without filtering or ordering; Id is included so callers can
            // pass it to EditExamForm, RemoveExamForm or InsetExam.
            IAsyncEnumerable<ExamFormeReport> data = db.TblExamFormDs.Select(i => new ExamFormeReport
            {
                Id = i.Id,
                MaxValue = i.MaxValue,
                MinValue = i.MinValue,
                Unit = i.Unit,
                NameExam = i.NameExam
            }).AsAsyncEnumerable();
            await foreach (ExamFormeReport item in data)
                yield return item;
        }
    }
}
