/*
 * Empty-weight entry for an unloading record identified by Id, validated to 100 through 100000,
 * with an integer Mony.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class
    SubmitUnLoadingEmpty : ISubmitUnLoadingEmpty
{

    public Guid Id { get; set; }
    [Range(StaticHellper.MinWeight,StaticHellper.MaxWeight,ErrorMessage ="وزن خالی بین 100 تا 100000 مجاز است ")]
    public int EmptyWeight { get; set; }

    public int Mony { get; set; }

}
