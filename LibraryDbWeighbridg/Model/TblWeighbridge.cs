/*
 * Weighing record table. It indexes the date, document type, plate, product, store, remittance,
 * sender and receiver columns used for lookups. It owns the record's images and exam results and
 * points to the operator who made it.
 */
using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Model
{
    [Index(nameof(LoginDate), IsUnique = false)]
    [Index(nameof(LogOutDate), IsUnique = false)]
    [Index(nameof(TypeDocument), IsUnique = false)]
    [Index(nameof(PlateNumber), IsUnique = false)]
    [Index(nameof(ProdouctName), IsUnique = false)]
    [Index(nameof(Store), IsUnique = false)]
    [Index(nameof(RemittanceNumber), IsUnique = false)]
    [Index(nameof(SenderName), IsUnique = false)]
    [Index(nameof(ReceiverName), IsUnique = false)]
    [Index(nameof(DucomentNumber), IsUnique = true)]
    class TblWeighbridge:WeighbridgeRow
    {
        /// <summary>
        /// The collections start empty, so images and exam results can be attached to a new record
        /// before it is saved.
        /// </summary>
        public TblWeighbridge()
        {
            TblRelatedImgS = new HashSet<TblRelatedImg>();
            TblExamS = new HashSet<TblExam>();
        }
        public ICollection<TblRelatedImg> TblRelatedImgS { get; set; }
        public ICollection<TblExam > TblExamS { get; set; }
        public virtual TblUser TblUsertS { get; set; }
    }
}
