/*
 * Records truck weighings in TblWeight and their images in TblRelatedImgDs, with each public
 * method opening and disposing its own ModelDb, so no state is shared between calls. Unloading
 * takes two calls: InsertUnLoadingFill creates the row and returns its id, and
 * InsertUnLoadingEmpty completes it. Loading runs the other way, through InsertLoadingEmpty and
 * then InsertLoadingFill, while InsertLoadingTowWay writes a finished row in one call. A row is
 * open while TaskEnd is false: the stage edit methods accept only open rows, and EditAll accepts
 * only finished ones. Every write checks document-number uniqueness and, where two weights are
 * known, a gap of at least 100 before saving. After a successful save, the entered product, store,
 * party and vehicle values are passed to ClassList.
 */
using LibCoreStandard.ObjHelper;
using LibraryDbWeighbridg.Model;
using Microsoft.EntityFrameworkCore;
using System.Runtime.CompilerServices;
using SharedProjectWeighbridge;
using LibCoreStandard.Attribute;

namespace LibraryDbWeighbridg.Worker;


public class ClassSubmitWeight
{
    /// <summary>
    /// Starts a two-step unloading and returns the new row's Guid, which the caller later passes as
    /// argo.Id to InsertUnLoadingEmpty. It rejects a DucomentNumber already used by any row, and a
    /// PlateNumber that still has a row with TaskEnd false.
    /// </summary>
    public async Task<Guid> InsertUnLoadingFill(SubmitUnLoadingFill argo)
    {
        ValidatorAtrrbute<SubmitUnLoadingFill> validator = new (argo);

        using ModelDb db = new ModelDb();
        var idsub = Guid.NewGuid();


        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber))
        {
            throw new TornetraException("شماره بارنامه ارسالی تکراری است");
        }


        if (db.TblWeight.Any(i => i.TaskEnd == false && i.PlateNumber == argo.PlateNumber))
        {
            throw new TornetraException("این شماره پلاک در کارتابل است . ابتدا فرایند قبلی را کامل کنید ");
        }

        // EmptyWeight is fixed at 100 and LogOutDate at DateTime.MaxValue until the empty
        // weighing. TaskEnd is not assigned here; InsertUnLoadingEmpty is what sets it to true.
        await db.TblWeight.AddAsync(new()
        {
            Discripton = argo.Discripton,
            EmptyWeight = StaticHellper.MinWeight,
            FullWeight = argo.FullWeight,
            Id = idsub,
            LoginDate = DateTime.Now,
            LogOutDate = DateTime.MaxValue,
            Mony = 0,
            NameDriver = argo.NameDriver,
            NationalCodeDriver = argo.NationalCodeDriver,
            PlateNumber = argo.PlateNumber,
            PlateNumberBack = argo.PlateNumberBack,
            ProdouctName = argo.ProdouctName,
            ReceiverName = argo.ReceiverName,
            RemittanceNumber = argo.RemittanceNumber,
            SenderName = argo.SenderName,
            Store = argo.Store,
            TransitNumber = argo.TransitNumber,
            TypeCargoVehicle = argo.TypeCargoVehicle,
            TypeDocument = WeighType.UnLoading,
            FkIdUser = argo.FkIdUser,
            NetWeightRemittance = argo.NetWeightRemittance,
            DucomentNumber = argo.DucomentNumber,
            MobileNumber = argo.MobileNumber



        });

        await db.SaveChangesAsync();
        // These calls run only after SaveChangesAsync returns, so a failed insert adds nothing to
        // ClassList.
        ClassList.AddProdouct(argo.ProdouctName);
        ClassList.AddStore(argo.Store);
        ClassList.AddSenderReceiver(argo.SenderName);
        ClassList.AddSenderReceiver(argo.ReceiverName);
        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
        return idsub;

    }

    /// <summary>
    /// Completes an unloading row by writing the empty weight, the money and the exit time. The row
    /// must exist and must be of type UnLoading, or the call throws.
    /// </summary>
    public async Task InsertUnLoadingEmpty(SubmitUnLoadingEmpty argo)
    {
        ValidatorAtrrbute<SubmitUnLoadingEmpty> validator = new (argo);

        using ModelDb db = new ModelDb();

        var row = db.TblWeight.FirstOrDefault(i => i.Id == argo.Id);

        if (row is null)
        {
            throw new TornetraException("کد ارسالی معتبر نیست");
        }

        if (row.TypeDocument != WeighType.UnLoading)
        {
            throw new TornetraException("سند از نوع " + row.TypeDocument.TransDocType() + " است این عملیات قابل انجام نیست");
        }

        // The stored full weight minus the new empty weight must be at least 100. For example,
        // with 25000 stored, an empty weight of 24950 leaves 50 and is rejected, while 14950
        // leaves 10050 and passes. This check runs before the TaskEnd check, so a finished row
        // with a bad weight reports the weight error.
        if (row.FullWeight - argo.EmptyWeight < 100)
        {
            throw new TornetraException("اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        }

        if (row.TaskEnd == true)
        {
            throw new TornetraException("فرایند پایان یافته از این بخش قابل ثبت نیست");
        }

        // LogOutDate replaces the MaxValue set at insert. Setting TaskEnd to true closes the row,
        // which frees the plate for new inserts and leaves EditAll as the only way to edit it.
        row.LogOutDate = DateTime.Now;
        row.EmptyWeight = argo.EmptyWeight;
        row.Mony = argo.Mony;
        row.TaskEnd = true;


        await db.SaveChangesAsync();

    }

    /// <summary>
    /// Edits the first-stage fields of an open unloading row. The duplicate check skips the row
    /// itself, so resending its own DucomentNumber passes. Because that check runs before the null
    /// check, an unknown id combined with a taken number reports the duplicate error.
    /// </summary>
    public async Task EditUnLoadingFill(SubmitUnLoadingFill argo,Guid id)
    {
        ValidatorAtrrbute<SubmitUnLoadingFill> validator = new (argo);

        using ModelDb db = new ModelDb();

        var row = db.TblWeight.FirstOrDefault(i => i.Id ==id);

        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber && i.Id!=id))
        {
            throw new TornetraException("شماره بارنامه ارسالی تکراری است");
        }

        if (row is null)
        {
            throw new TornetraException("کد ارسالی معتبر نیست");
        }

        if (row.TypeDocument != WeighType.UnLoading)
        {
            throw new TornetraException("سند از نوع " + row.TypeDocument.TransDocType() + " است این عملیات قابل انجام نیست");
        }

        if (row.TaskEnd == true)
        {
            throw new TornetraException("فرایند پایان یافته از این بخش قابل ثبت نیست");
        }

        row.Discripton = argo.Discripton;
        // Resets EmptyWeight to the same 100 that InsertUnLoadingFill writes.
        row.EmptyWeight = StaticHellper.MinWeight;
        row.FullWeight = argo.FullWeight;
        row.NameDriver = argo.NameDriver;
        row.NationalCodeDriver = argo.NationalCodeDriver;
        row.PlateNumber = argo.PlateNumber;
        row.PlateNumberBack = argo.PlateNumberBack;
        row.ProdouctName = argo.ProdouctName;
        row.ReceiverName = argo.ReceiverName;
        row.RemittanceNumber = argo.RemittanceNumber;
        row.SenderName = argo.SenderName;
        row.Store = argo.Store;
        row.TransitNumber = argo.TransitNumber;
        row.TypeCargoVehicle = argo.TypeCargoVehicle;
        row.NetWeightRemittance = argo.NetWeightRemittance;
        row.MobileNumber = argo.MobileNumber;
        row.DucomentNumber = argo.DucomentNumber;


        await db.SaveChangesAsync();

        ClassList.AddProdouct(argo.ProdouctName);
        ClassList.AddStore(argo.Store);
        ClassList.AddSenderReceiver(argo.SenderName);
        ClassList.AddSenderReceiver(argo.ReceiverName);
        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
    }

    /// <summary>
    /// Starts a two-step loading with the empty weight and returns the new id for
    /// InsertLoadingFill. It applies the same document-number and open-plate checks as
    /// InsertUnLoadingFill.
    /// </summary>
    public async Task<Guid> InsertLoadingEmpty(SubmitLoadingEmpty argo)
    {
        ValidatorAtrrbute<SubmitLoadingEmpty> validator = new (argo);

        using ModelDb db = new ModelDb();

        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber))
        {
            throw new TornetraException("شماره بارنامه ارسالی تکراری است");
        }

        if (db.TblWeight.Any(i => i.TaskEnd == false && i.PlateNumber == argo.PlateNumber))
        {
            throw new TornetraException("این شماره پلاک در کارتابل است . ابتدا فرایند قبلی را کامل کنید ");
        }


        var idsub = Guid.NewGuid();

        // FullWeight is fixed at 100000 and the cargo fields are empty strings until
        // InsertLoadingFill supplies them. Only the vehicle type is passed to ClassList here.
        await db.TblWeight.AddAsync(new()
        {
            Discripton = argo.Discripton,
            EmptyWeight = argo.EmptyWeight,
            FullWeight = StaticHellper.MaxWeight,
            Id = idsub,
            LoginDate = DateTime.Now,
            LogOutDate = DateTime.MaxValue,
            Mony = 0,
            NameDriver = argo.NameDriver,
            NationalCodeDriver = argo.NationalCodeDriver,
            PlateNumber = argo.PlateNumber,
            PlateNumberBack = argo.PlateNumberBack,
            ProdouctName = String.Empty,
            ReceiverName = String.Empty,
            RemittanceNumber = String.Empty,
            SenderName = String.Empty,
            Store = String.Empty,
            TransitNumber = argo.TransitNumber,
            TypeCargoVehicle = argo.TypeCargoVehicle,
            TypeDocument = WeighType.Loading,
            FkIdUser=argo.FkIdUser,
            DucomentNumber=argo.DucomentNumber,
            MobileNumber= argo.MobileNumber



        });

        await db.SaveChangesAsync();
        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
        return idsub;
    }

    /// <summary>
    /// Completes a loading row with the full weight, the cargo details and the money, then derives
    /// the net weight. The row must exist, be of type Loading and still be open, or the call throws.
    /// </summary>
    public async Task InsertLoadingFill(SubmitLoadingFill argo)
    {
        ValidatorAtrrbute<SubmitLoadingFill> validator = new (argo);

        using ModelDb db = new ModelDb();

        var row = db.TblWeight.FirstOrDefault(i => i.Id == argo.Id);

        if (row is null)
        {
            throw new TornetraException("کد ارسالی معتبر نیست");
        }

        if (row.TypeDocument != WeighType.Loading)
        {
            throw new TornetraException("سند از نوع " + row.TypeDocument.TransDocType() + " است این عملیات قابل انجام نیست");
        }

        // The new full weight minus the stored empty weight must be at least 100. With 14000
        // stored, 14050 is rejected, while 30000 passes.
        if (argo.FullWeight - row.EmptyWeight < 100)
        {
            throw new TornetraException("اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        }

        if (row.TaskEnd == true)
        {
            throw new TornetraException("فرایند پایان یافته از این بخش قابل ثبت نیست");
        }

        row.LogOutDate = DateTime.Now;
        row.FullWeight = argo.FullWeight;
        row.Mony = argo.Mony;
        row.ProdouctName = argo.ProdouctName;
        row.ReceiverName = argo.ReceiverName;
        row.RemittanceNumber = argo.RemittanceNumber;
        row.SenderName = argo.SenderName;
        row.Store = argo.Store;
        row.TaskEnd = true;
        // This line runs after FullWeight is assigned, so it uses the new value: 30000 - 14000 =
        // 16000.
        row.NetWeightRemittance = row.FullWeight - row.EmptyWeight;

        await db.SaveChangesAsync();

        ClassList.AddProdouct(argo.ProdouctName);
        ClassList.AddStore(argo.Store);
        ClassList.AddSenderReceiver(argo.SenderName);
        ClassList.AddSenderReceiver(argo.ReceiverName);

    }

    /// <summary>
    /// Edits the first-stage fields of an open loading row. The duplicate and null checks run in
    /// the same order as in EditUnLoadingFill, so an unknown id with a taken number again reports
    /// the duplicate error.
    /// </summary>
    public async Task EditLoadingEmpty(SubmitLoadingEmpty argo,Guid id)
    {
        ValidatorAtrrbute<SubmitLoadingEmpty> validator = new (argo);

        using ModelDb db = new ModelDb();

        var row = db.TblWeight.FirstOrDefault(i => i.Id == id);

        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber&&i.Id!=id))
        {
            throw new TornetraException("شماره بارنامه ارسالی تکراری است");
        }


        if (row is null)
        {
            throw new TornetraException("کد ارسالی معتبر نیست");
        }

        if (row.TypeDocument != WeighType.Loading)
        {
            throw new TornetraException("سند از نوع " + row.TypeDocument.TransDocType() + " است این عملیات قابل انجام نیست");
        }

        if (row.TaskEnd == true)
        {
            throw new TornetraException("فرایند پایان یافته از این بخش قابل ثبت نیست");
        }

     


        row.Discripton = argo.Discripton;
        row.EmptyWeight = argo.EmptyWeight;
        // Writes the same 100000 as InsertLoadingEmpty, keeping the row in its first-stage shape.
        row.FullWeight =StaticHellper.MaxWeight;
        row.NameDriver = argo.NameDriver;
        row.NationalCodeDriver = argo.NationalCodeDriver;
        row.PlateNumber = argo.PlateNumber;
        row.PlateNumberBack = argo.PlateNumberBack;
        row.TransitNumber = argo.TransitNumber;
        row.TypeCargoVehicle = argo.TypeCargoVehicle;
        row.DucomentNumber = argo.DucomentNumber;
        row.MobileNumber = argo.MobileNumber;



        await db.SaveChangesAsync();

        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
    }

    /// <summary>
    /// Records a complete weighing in one call and returns its id. Only the weight gap and the
    /// DucomentNumber are checked; the plate is not.
    /// </summary>
    public async Task<Guid> InsertLoadingTowWay(WeighbridgeRowBase argo)
    {
        ValidatorAtrrbute<WeighbridgeRowBase> validator = new (argo);

        // This check runs before the database is opened, so a bad weight pair costs no query.
        if (argo.FullWeight - argo.EmptyWeight < 100)
        {
            throw new TornetraException("اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        }

        using ModelDb db = new ModelDb();

        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber ))
        {
            throw new TornetraException("شماره بارنامه  ارسالی تکراری است");
        }


        var idsub = Guid.NewGuid();

        // LoginDate and LogOutDate both get the current time, and TaskEnd is true, so the row is
        // finished at once and never counts as open. NetWeightRemittance is the difference of the
        // two weights.
        await db.TblWeight.AddAsync(new()
        {
            Discripton = argo.Discripton,
            EmptyWeight = argo.EmptyWeight,
            FullWeight = argo.FullWeight,
            Id = idsub,
            LoginDate = DateTime.Now,
            LogOutDate = DateTime.Now,
            Mony = argo.Mony,
            NameDriver = argo.NameDriver,
            NationalCodeDriver = argo.NationalCodeDriver,
            PlateNumber = argo.PlateNumber,
            PlateNumberBack = argo.PlateNumberBack,
            ProdouctName = argo.ProdouctName,
            ReceiverName = argo.ReceiverName,
            RemittanceNumber = argo.RemittanceNumber,
            SenderName = argo.SenderName,
            Store = argo.Store,
            TransitNumber = argo.TransitNumber,
            TypeCargoVehicle = argo.TypeCargoVehicle,
            TypeDocument = WeighType.TowWay,
            FkIdUser=argo.FkIdUser,
            TaskEnd=true,
            NetWeightRemittance = argo.FullWeight - argo.EmptyWeight,
           DucomentNumber = argo.DucomentNumber,
            MobileNumber= argo.MobileNumber


        });

        await db.SaveChangesAsync();
        ClassList.AddProdouct(argo.ProdouctName);
        ClassList.AddStore(argo.Store);
        ClassList.AddSenderReceiver(argo.SenderName);
        ClassList.AddSenderReceiver(argo.ReceiverName);
        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
        return idsub;
    }


    /// <summary>
    /// Suggests the next document number as one more than the largest stored one.
    /// </summary>
    public async Task<long> MaxDucomentNumber()
    {
        using ModelDb db = new ModelDb();

        // MaxAsync over no rows would throw for a non-nullable long, so an empty table returns 1
        // directly.
        if(!db.TblWeight.Any())
        {
            return 1;
        }
        long max = await db.TblWeight.MaxAsync(i => i.DucomentNumber);
        // A maximum of 0 is raised to 1, so the result is 2. For other values the result is simply
        // one more, for example 57 gives 58.
        if(max==0)
        {
            max++;
        }
        return max + 1;
    }


    /// <summary>
    /// Overwrites every field of a finished row, including TypeDocument and both dates.
    /// NetWeightRemittance is taken as sent and is not recomputed from the weights.
    /// </summary>
    public async Task EditAll(WeighbridgeRowEdit argo, Guid id)
    {
        ValidatorAtrrbute<WeighbridgeRowEdit> validator = new (argo);

        if (argo.FullWeight - argo.EmptyWeight < 100)
        {
            throw new TornetraException("اختلاف وزن خالی و وزن پر حداقل 100 کیلو مجاز است");
        }

        // Equal entry and exit times are allowed; only an exit earlier than the entry is rejected.
        if(argo.LogOutDate<argo.LoginDate)
        {
            throw new TornetraException("تاریخ خروج نمی تواند کمتر از ورود باشد");
        }

        using ModelDb db = new ModelDb();


        var row = db.TblWeight.FirstOrDefault(i => i.Id == id);

        if (db.TblWeight.Any(i => i.DucomentNumber == argo.DucomentNumber && i.Id != id))
        {
            throw new TornetraException("شماره بارنامه ارسالی تکراری است");
        }

        if (row is null)
        {
            throw new TornetraException("کد ارسالی معتبر نیست");
        }

        // Open rows are refused here and must be edited through the stage methods.
        if (row.TaskEnd == false)
        {
            throw new TornetraException("فرایند کامل نشده از این بخش قابل ثبت نیست");
        }

        row.Discripton = argo.Discripton;
        row.EmptyWeight = argo.EmptyWeight;
        row.FullWeight = argo.FullWeight;
        row.NameDriver = argo.NameDriver;
        row.NationalCodeDriver = argo.NationalCodeDriver ;
        row.PlateNumber = argo.PlateNumber;
        row.PlateNumberBack = argo.PlateNumberBack ;
        row.TransitNumber = argo.TransitNumber;
        row.TypeCargoVehicle =argo.TypeCargoVehicle ;
        row.TypeDocument = argo.TypeDocument;
        row.LogOutDate = argo.LogOutDate;
        row.LoginDate = argo.LoginDate;
        row.Mony = argo.Mony;
        row.ProdouctName = argo.ProdouctName;
        row.ReceiverName = argo.ReceiverName;
        row.RemittanceNumber = argo.RemittanceNumber;
        row.SenderName = argo.SenderName;
        row.Store = argo.Store;
        row.NetWeightRemittance = argo.NetWeightRemittance;
        row.DucomentNumber = argo.DucomentNumber;
        row.MobileNumber = argo.MobileNumber;


        await db.SaveChangesAsync();
        ClassList.AddProdouct(argo.ProdouctName);
        ClassList.AddStore(argo.Store);
        ClassList.AddSenderReceiver(argo.SenderName);
        ClassList.AddSenderReceiver(argo.ReceiverName);
        ClassList.AddTypeCargoVehicleList(argo.TypeCargoVehicle);
    }

    /// <summary>
    /// Deletes one weighing row by id, and throws if no row matches.
    /// </summary>
    public async Task Remove(Guid id)
    {
        using ModelDb db = new ModelDb();
        var row = await db.TblWeight.FirstOrDefaultAsync(i => i.Id == id);
        if (row == null)
        {
            throw new TornetraException("کد ارسالی یافت نشد");
        }
        db.TblWeight.Remove(row);
        await db.SaveChangesAsync();
    }


    /// <summary>
    /// Streams only the Ids of the images linked to the weighing. Because the using belongs to the
    /// iterator, the ModelDb stays open until the caller finishes or disposes the enumeration.
    /// </summary>
    public async IAsyncEnumerable<Guid> ListImageOneWeight(Guid idWeight)
    {
        using ModelDb db = new ModelDb();

        await foreach (var item in db.TblRelatedImgDs.Where(i => i.FkIdWeigh == idWeight).Select(i => i.Id).AsAsyncEnumerable())
        {
            yield return item;
        }

    }

    /// <summary>
    /// Looks up the image row and returns what ImageToBinaryAsService produces from its stored
    /// AdrPic. It throws if the id is unknown.
    /// </summary>
    public async Task<Byte[]?> GiveImageByte(Guid idImage)
    {
        using ModelDb db = new ModelDb();
        var img = await db.TblRelatedImgDs.FirstOrDefaultAsync(i => i.Id == idImage);
        if (img == null)
        {
            throw new TornetraException("کد ارسالی یافت نشد");
        }
        return img.AdrPic.ImageToBinaryAsService();


    }

    /// <summary>
    /// Returns the AdrPic value exactly as AddRelatedImg stored it, and throws if the id is
    /// unknown.
    /// </summary>
    public async Task<string?> GiveImagePhat(Guid idImage)
    {
        using ModelDb db = new ModelDb();
        var img = await db.TblRelatedImgDs.FirstOrDefaultAsync(i => i.Id == idImage);
        if (img == null)
        {
            throw new TornetraException("کد ارسالی یافت نشد");
        }
        return img.AdrPic;

    }


    /// <summary>
    /// Saves the picture bytes through ClassArshivImage.SaveImgeByte and stores the returned value
    /// in AdrPic, linked to IdWeigh, then returns the new image id. A missing argument or missing
    /// Pic is rejected before anything is written.
    /// </summary>
    public async Task<Guid> AddRelatedImg(RelatedImgAdd argo)
    {
        ValidatorAtrrbute<RelatedImgAdd> validator = new (argo);
        if (argo == null || argo.Pic is null)
        {
            throw new TornetraException("تصویر نمی تواند خالی باشد");
        }
        Guid id = Guid.NewGuid();
        using ModelDb db = new ModelDb();
        await db.TblRelatedImgDs.AddAsync(new()
        {
            AdrPic = ClassArshivImage.SaveImgeByte(argo.Pic),
            FkIdWeigh = argo.IdWeigh,
            Id = id,
            Name = argo.Name,
            AutoAdd = argo.AutoAdd

        });
        await db.SaveChangesAsync();


        return id;
    }

    /// <summary>
    /// Deletes an image row, but only one added with AutoAdd false; rows with AutoAdd true are
    /// always refused.
    /// </summary>
    public async Task RemoveRelatedImg(Guid id)
    {
        using ModelDb db = new ModelDb();
        var img = await db.TblRelatedImgDs.FirstOrDefaultAsync(i => i.Id == id);
        if (img == null)
        {
            throw new TornetraException("کد ارسالی یافت نشد");
        }
        if(img.AutoAdd)
        {
            throw new TornetraException("تصاویر اتوماتیک قابل حذف نیستند");
        }
        db.TblRelatedImgDs.Remove(img);
        await db.SaveChangesAsync();
    }


    /// <summary>
    /// Counts the rows whose LoginDate falls from today's midnight up to and including the next
    /// midnight, using local time.
    /// </summary>
    public async Task<int> GetTodaySubmitCount()
    {
        var startDate = DateTime.Now.Date;
        var endDate = DateTime.Now.Date.AddHours(24);

        using ModelDb db = new ModelDb();
        // The upper bound is inclusive, so an entry logged exactly at the next midnight also
        // counts. For example, on a given day the range starts at 00:00 and includes 24:00, which
        // is the next day's 00:00.
        return await db.TblWeight.AsNoTracking().Where(i => i.LoginDate >= startDate && i.LoginDate <= endDate).CountAsync();


    }
}
