/*
 * Image row tied to one weighing record and removed with it by cascade.
 */
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Model
{
    class TblRelatedImg : RelatedImg
    {
        public virtual TblWeighbridge TblWeighbridgeS { get; set; }
    }
     
}
