/*
 * Keeps in-memory lists of distinct store, product, sender/receiver and cargo-vehicle-type values
 * taken from the weight table. The static constructor fills them once, and callers can rebuild
 * them from the database or append single entries. It also finds the newest weighing for a plate
 * number and copies its driver and vehicle details into a VehicleTraffic. Separately, it applies
 * database migrations and then makes sure a valid root admin user exists. Each database call opens
 * its own ModelDb and disposes it when the method ends.
 */
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Model;
using SharedProjectWeighbridge;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;


namespace LibraryDbWeighbridg.Worker
{
    public static class ClassList
    {
        public static List<string> _storeList;
        public static List<string> _prodouctList;
        public static List<string> _senderReceiverList;
        public static List<string> _typeCargoVehicleList;
        /// <summary>
        /// Runs once, before ClassList is first used. If any reload throws here, the type
        /// initializer fails and later uses of ClassList throw TypeInitializationException.
        /// </summary>
        static ClassList()
        {
            _storeList = new List<string>();
            _prodouctList = new List<string>();
            _senderReceiverList = new List<string>();
            _typeCargoVehicleList = new List<string>();
            StoreReload();
            ProdouctReload();
            SenderReceiverReload();
            TypeCargoVehicleReload();
        }


        public static async Task<IVehicleTraffic?> LastViehicelTraffic(this string plateNumber)
        {
            using var db = new ModelDb();
            // Sorting by LogOutDate descending before FirstOrDefault makes the row with the latest
            // log-out win when a plate has several weighings. The result is null when the plate
            // has none.
            var lastWeigh = await db.TblWeight.AsNoTracking().OrderByDescending(i => i.LogOutDate).FirstOrDefaultAsync(i => i.PlateNumber == plateNumber);
            if (lastWeigh == null)
                return null;
            return new VehicleTraffic()
            {
                PlateNumber = plateNumber,
                NameDriver = lastWeigh.NameDriver,
                NationalCodeDriver = lastWeigh.NationalCodeDriver,
                PlateNumberBack = lastWeigh.PlateNumberBack,
                TransitNumber = lastWeigh.TransitNumber,
                TypeCargoVehicle = lastWeigh.TypeCargoVehicle,
            };
        }


        public static void StoreReload()
        {
            using var db = new ModelDb();
            // GroupBy followed by Key returns each non-empty store once. Whitespace-only values
            // pass this filter, although the Add methods reject them.
            _storeList = db.TblWeight.AsNoTracking().Where(i => !string.IsNullOrEmpty(i.Store)).Select(i => i.Store).GroupBy(i => i).Select(i => i.Key).ToList();
        }
        public static void ProdouctReload()
        {
            using var db = new ModelDb();
            _prodouctList = db.TblWeight.AsNoTracking().Where(i => !string.IsNullOrEmpty(i.ProdouctName)).Select(i => i.ProdouctName).GroupBy(i => i).Select(i => i.Key).ToList();
        }
        public static void SenderReceiverReload()
        {
            using var db = new ModelDb();
            List<string> senders = db.TblWeight.AsNoTracking().Where(i => !string.IsNullOrEmpty(i.SenderName)).Select(i => i.SenderName).GroupBy(i => i).Select(i => i.Key).ToList();
            List<string> receivers = db.TblWeight.AsNoTracking().Where(i => !string.IsNullOrEmpty(i.ReceiverName)).Select(i => i.ReceiverName).GroupBy(i => i).Select(i => i.Key).ToList();
            // Names are de-duplicated again after merging, so a name that is both a sender and a
            // receiver appears only once. For example, senders [A, B] and receivers [B, C] give
            // [A, B, C].
            senders.AddRange(receivers);
            _senderReceiverList = senders.GroupBy(i => i).Select(i => i.Key).ToList();
        }

        public static void TypeCargoVehicleReload()
        {
            using var db = new ModelDb();
            _typeCargoVehicleList = db.TblWeight.AsNoTracking().Where(i => !string.IsNullOrEmpty(i.TypeCargoVehicle)).Select(i => i.TypeCargoVehicle).GroupBy(i => i).Select(i => i.Key).ToList();
        }


        /// <summary>
        /// The same pattern is used in each Add method: null or blank input is ignored, and a value
        /// already in the list, compared by exact case-sensitive equality, is not added again. This
        /// keeps the list distinct without a database query.
        /// </summary>
        internal static void AddStore(string argo)
        {
            if (string.IsNullOrWhiteSpace(argo))
                return;
            if (_storeList.Any(i => i == argo))
                return;
            _storeList.Add(argo);
        }

        internal static void AddProdouct(string argo)
        {
            if (string.IsNullOrWhiteSpace(argo))
                return;
            if (_prodouctList.Any(i => i == argo))
                return;
            _prodouctList.Add(argo);
        }

        internal static void AddSenderReceiver(string argo)
        {
            if (string.IsNullOrWhiteSpace(argo))
                return;
            if (_senderReceiverList.Any(i => i == argo))
                return;
            _senderReceiverList.Add(argo);
        }

        internal static void AddTypeCargoVehicleList(string argo)
        {
            if (string.IsNullOrWhiteSpace(argo))
                return;
            if (_typeCargoVehicleList.Any(i => i == argo))
                return;
            _typeCargoVehicleList.Add(argo);
        }
    }
    public static class ClassMigrate
    {
        public static async void MigrateDb()
        {
            try
            {
                using var db = new ModelDb();
                // Migrations are applied first, so the user table exists before it is queried
                // below.
                await db.Database.MigrateAsync();

                // A missing root user is created as a valid admin with a hashed password. An
                // existing root user that has been disabled is re-enabled.
                var tblUser = await db.TblUserDs.FirstOrDefaultAsync(i => i.UserName == "root");
                if (tblUser == null)
                {
                    await db.TblUserDs.AddAsync(new TblUser()
                    {
                        UserName = "root",
                        NameFamily = "مدیر ارشد",
                        Password = "123qwe!@#".HashPassword(),
                        TypeUser = UserRole.Admin,
                        Valid = true
                    });

                    await db.SaveChangesAsync();
                }
                else if (!tblUser.Valid)
                {
                    tblUser.Valid = true;
                    await db.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                // Any failure during migration or seeding is written to the log and not rethrown.
                LogSvave.WriteLog(nameof(ClassMigrate) + "/" + nameof(MigrateDb), e);
            }
        }
    }
}
