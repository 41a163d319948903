/*
 * Adds the string AccJson and a picture byte array, mapped to an image-typed column, to
 * BaseOperatorUser; both are serialized as data members.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LibCoreStandard.Attribute;

namespace LibCoreStandard.ObjHelper.AllUserInDb
{
    [DataContract()]
    public class UserSoftBase<T> : BaseOperatorUser<T>
    {
        [DataMember()]
        public string AccJson { get; set; }

        [DataMember()]
        [Column(TypeName = "image")]
        public byte[] UserImage { get; set; }


    }
}
