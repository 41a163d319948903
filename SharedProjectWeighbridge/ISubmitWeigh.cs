/*
 * The views the submit models share: IShareWeighBaseALl for every first weighing, IUsAllFill for
 * every cargo (full) side, and one interface per submit step.
 */
namespace SharedProjectWeighbridge;

public interface IShareWeighBaseALl
{
    long DucomentNumber { get; set; }
    short FkIdUser { get; set; }
    string Discripton { get; set; }
    string MobileNumber { get; set; }
}

public interface IUsAllFill : IOnlyFillUs
{
    int FullWeight { get; set; }
    string RemittanceNumber { get; set; }
    string SenderName { get; set; }
    string ReceiverName { get; set; }
}

public interface ISubmitLoadingEmpty : IShareWeighBaseALl, IVehicleTraffic, IOnlyEmptytUs
{
}

public interface ISubmitLoadingFill : IUsAllFill
{
    Guid Id { get; set; }
    int Mony { get; set; }
}

public interface ISubmitUnLoadingEmpty : IOnlyEmptytUs
{
    Guid Id { get; set; }
    int Mony { get; set; }
}

public interface ISubmitUnLoadingFill : IShareWeighBaseALl, IVehicleTraffic, IUsAllFill
{
    int NetWeightRemittance { get; set; }
}
