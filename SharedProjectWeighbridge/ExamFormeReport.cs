/*
 * Report shape for exam forms that adds nothing to ExamForme.
 */
namespace SharedProjectWeighbridge;

public class ExamFormeReport : ExamForme
{
   
}
