/*
 * Stored weigh record: a Guid key, a TaskEnd flag that the report values depend on, and the export
 * note and verdict.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class WeighbridgeRow: WeighbridgeRowEdit
{
    [Key]
    public Guid Id { get; set; }

    public bool TaskEnd { get; set; }

    [MaxLength(254)]
    public string ExportDis { get; set; } = string.Empty;

    public bool? ExportExamTokFrejectNnotset { get; set; } = null;
}
