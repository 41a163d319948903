using SharedProjectWeighbridge;

namespace WeighbrideLib.Interface
{
    public interface IWeightService
    {
        public Task<Guid> AddImageToDocument(RelatedImgAdd image);
        public Task DeleteDocument(Guid id);
        public Task EditDocument(WeighbridgeRowEdit argo, Guid id);
        public Task EditEmptyLoading(SubmitLoadingEmpty emptyLoading, Guid loadingId);
        public Task EditFullUnloading(SubmitUnLoadingFill fullUnloading, Guid unloadingId);
        public Task<byte[]> GetDocumentImageById(Guid imageId);
        public IAsyncEnumerable<Guid> GetDocumentImages(Guid documentId);
        /// <summary>
        /// این تابع رو جهت تغیری کار با یک النگوریتم عجیب و غریب بصورت محلی در TORNETRA باید بازنویسی کنید و در وب صدا نزنید
        /// </summary>
        /// <param name="ImageId">شناسه عکس</param>
        /// <returns></returns>
        public Task<string> GetImagePathById(Guid ImageId);
        public Task<Guid> InsertEmptyLoading(SubmitLoadingEmpty emptyLoading);
        public Task InsertEmptyUnloading(SubmitUnLoadingEmpty emptyUnloading);
        public Task InsertFullLoading(SubmitLoadingFill fullLoading);
        public Task<Guid> InsertFullUnloading(SubmitUnLoadingFill fullUnloading);
        public Task<Guid> InsertTwowayLoading(WeighbridgeRowBase argo);
        public Task RemoveDocumentImage(Guid imageId);

        public Task<long> GenerateUniqueDocumentNumber();

        /// <summary>
        /// تابع برای گرفتن اطلاعات آخرین پلاک استفاده میشود
        /// </summary>
        /// <param name="plateNumber"></param>
        /// <returns></returns>
        public Task<IVehicleTraffic?> GetPlateLastData(string plateNumber);
    }
}
