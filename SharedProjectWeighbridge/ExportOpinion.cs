/*
 * Carries a note of up to 254 characters and a three-state verdict (null, true or false) that
 * starts null, keyed by a weigh record's Guid.
 */
using System.ComponentModel.DataAnnotations;
namespace SharedProjectWeighbridge;

public class ExportOpinion
{
    public Guid IdWeigh { get; set; }
    

    [MaxLength(254)]

    public string ExportDis { get; set; } = string.Empty;

    public bool? ExportExamTokFrejectNnotset { get; set; }= null;

}
