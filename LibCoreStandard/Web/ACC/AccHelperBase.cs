using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LibCoreStandard.Web.ACC
{
    public abstract class AccHelperBase
    {

        public abstract List<AccItem> EmptyAccList();

        /// <summary>
        /// این کلاس برای درج اطلاعات کاربر در دسترسی های موجود استفاده می شود
        /// </summary>
        /// <param name="jsonAcc"></param>
        /// <returns></returns>
        public List<AccItem> UpdateAccListWithUserInfo(string jsonAcc)
        {
            if (string.IsNullOrEmpty(jsonAcc))
                return EmptyAccList();

            var userAcc = JsonConvert.DeserializeObject<List<AccItem>>(jsonAcc);
            return EmptyAccList().Select(i =>
                 new AccItem
                 {
                     Name = i.Name,
                     Alias = i.Alias,
                     Status = userAcc.Any(u => u.Name == i.Name) ? userAcc.FirstOrDefault(u => u.Name == i.Name).Status : (byte)0,
                 }).ToList();
        }

        /// <summary>
        /// این متد یک لیست از دسترسی ها را برگشت میدهد که همه ی انها فعال هستند
        /// </summary>
        public List<AccItem> SetAllPermitionsForRoot()
        {
            var allEmpty = EmptyAccList();
            return allEmpty.Select(i => new AccItem
            {
                Name = i.Name,
                Alias = i.Alias,
                Status = 15,
            }).ToList();
        }

        /// <summary>
        /// این متد یک لیست از دسترسی ها را برگشت میدهد که همه ی انها فقط خواندنی هستند
        /// </summary>
        public List<AccItem> SetReadOnlyAllPermitions()
        {
            var allEmpty = EmptyAccList();
            return allEmpty.Select(i => new AccItem
            {
                Name = i.Name,
                Alias = i.Alias,
                Status = 8,
            }).ToList();
        }

        /// <summary>
        /// این متد دسترسی های موجود را به صورت جیسون بازگشت می دهد
        /// </summary>
        /// <returns></returns>
        public string emptyAccJson()
        {
            return JsonConvert.SerializeObject(EmptyAccList());
        }

        public abstract bool AccValidation(string name, AccStatusTypes actionType);
    }
}
