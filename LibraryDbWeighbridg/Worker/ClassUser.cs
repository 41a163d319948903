/*
 * Manages user accounts in TblUserDs: checking logins, changing passwords, adding, editing,
 * removing and reading users. Each method opens and disposes its own ModelDb context, so no state
 * is kept between calls. Passwords are written only through HashPassword and checked only through
 * CheckPassword. A failed rule raises TornetraException before SaveChangesAsync runs, so nothing
 * from that call is written. The UserSofANPR objects returned to callers hold "-" or an empty
 * string in Password, never the stored hash.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Model;
using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Worker
{
    public class ClassUser
    {
        /// <summary>
        /// The user is matched on an exact UserName. An unknown name and a wrong password raise the
        /// same exception, so the caller cannot tell which of the two failed.
        /// </summary>
        public async Task<UserSofANPR> LoginUser(UserLoginModel userLogin)
        {
            using ModelDb db = new();
            var user = await db.TblUserDs.FirstOrDefaultAsync(i =>
                    i.UserName == userLogin.Username)
                ;
            // The null test comes first, and the || stops there, so CheckPassword is not reached
            // for a missing user.
            if (user == null || !userLogin.Password.CheckPassword(user.Password))
            {
                throw new TornetraException("نام کاربری یا کلمه عبور نادرست است");
            }

            // A hash stored in the old unsalted form is replaced at the first login.
            if (user.Password.IsOldPasswordHash())
            {
                // The plain password has just passed the check, so it is hashed again in the
                // current form. The entity is tracked by db, which lets SaveChangesAsync write the
                // new value.
                user.Password = userLogin.Password.HashPassword();
                await db.SaveChangesAsync();
            }

            return new UserSofANPR() { UserName = user.UserName, NameFamily = user.NameFamily, IdUser = user.IdUser, Password = "-", TypeUser = user.TypeUser, Valid = user.Valid };
        }

        /// <summary>
        /// The stored hash must accept OldPassword before Password is hashed and saved; an unknown
        /// iduser fails before any password check.
        /// </summary>
        public async Task CheangPass(CheangPass argo, short iduser)
        {
            using ModelDb db = new();
            var dbres = await db.TblUserDs.FirstOrDefaultAsync(i => i.IdUser == iduser);

            if (dbres == null)
            {
                throw new TornetraException("عدم توانایی در تشخیص کاربر");
            }

            if (!argo.OldPassword.CheckPassword(dbres.Password))
            {
                throw new TornetraException("کلمه عبور قدیمی معتبر نیست");
            }

            dbres.Password = argo.Password.HashPassword();
            await db.SaveChangesAsync();
        }

        public async Task CheangPassByAdmin(string pass, short idUser)
        {
            // The strength check runs before the database is opened, so any score below
            // PasswordScore.Medium is refused without a query. The message comes from
            // TransPasswordScore for that score.
            var scrore = PasswordAdvisor.CheckStrength(pass);
            if (scrore < PasswordScore.Medium)
            {
                throw new TornetraException(PasswordAdvisor.TransPasswordScore(scrore));
            }


            using ModelDb db = new();
            var dbres = await db.TblUserDs.FirstOrDefaultAsync(i => i.IdUser == idUser);

            if (dbres == null)
            {
                throw new TornetraException("عدم توانایی در تشخیص کاربر");
            }

            // Accounts with the Admin role cannot be reset through this method; the check comes
            // after the lookup, so an unknown id fails first.
            if (dbres.TypeUser == UserRole.Admin)
                throw new TornetraException("کاربر ارشد را نمی توانید از این طرق ویرایش کنید");


            dbres.Password = pass.HashPassword();
            await db.SaveChangesAsync();
        }

        public async Task Add(UserAdd argo)
        {
            var scrore = PasswordAdvisor.CheckStrength(argo.Password);
            if (scrore < PasswordScore.Medium)
            {
                throw new TornetraException(PasswordAdvisor.TransPasswordScore(scrore));
            }
            using ModelDb db = new();
            // Uniqueness is an exact UserName match against every existing row, run before the
            // insert.
            if (db.TblUserDs.Any(i => i.UserName == argo.UserName))
            {
                throw new TornetraException("نام کاربری تکراری است");
            }

            // A new user always starts with Valid set to true and a hashed password.
            await db.TblUserDs.AddAsync(new()
            {
                UserName = argo.UserName,
                NameFamily = argo.NameFamily,
                Password = argo.Password.HashPassword(),
                TypeUser = argo.TypeUser,
                Valid = true
            });

            await db.SaveChangesAsync();
        }

        public async Task Edit(UserBaseEdit argo, short idUser)
        {
            using ModelDb db = new();
            // The edited row itself is left out of the duplicate check, so keeping the current
            // name passes. Taking a name that another IdUser holds fails.
            if (db.TblUserDs.Any(i => i.UserName == argo.UserName && i.IdUser != idUser))
            {
                throw new TornetraException("نام کاربری تکراری است");
            }

            var dbres = await db.TblUserDs.FirstOrDefaultAsync(i => i.IdUser == idUser);
            if (dbres == null)
            {
                throw new TornetraException("کد کاربر معتبر نیست");
            }

            // The password is not changed here, and Valid is set to true whatever it was before.
            dbres.UserName = argo.UserName;

            dbres.TypeUser = argo.TypeUser;
            dbres.Valid = true;

            dbres.NameFamily = argo.NameFamily;

            await db.SaveChangesAsync();
        }
        public async Task Remove(short idUser)
        {
            using ModelDb db = new();


            // A user referenced by any TblWeight row through FkIdUser cannot be deleted, whatever
            // the role.
            if (db.TblWeight.Any(i => i.FkIdUser == idUser))
            {
                throw new TornetraException("این کاربر عملیات ثبت انجام داده قابل حذف نیست");
            }

            var dbres = await db.TblUserDs.FirstOrDefaultAsync(i => i.IdUser == idUser);
            if (dbres == null)
            {
                throw new TornetraException("کد کاربر معتبر نیست");
            }

            if (dbres.TypeUser == UserRole.Admin)
            {
                // The count includes the admin being removed. With one admin the removal is
                // refused; with two it goes ahead and leaves one.
                if (db.TblUserDs.Count(i=>i.TypeUser == UserRole.Admin) <2)
                {
                    throw new TornetraException("سیستم به حداقل یک کاربر مدیر نیاز دارد ");
                }

            }

            db.TblUserDs.Remove(dbres);
            await db.SaveChangesAsync();
        }

        public async Task<UserSofANPR> Profile(short idUser)
        {
            using ModelDb db = new();

            // The projection reads only the listed columns. Valid is reported as true and is not
            // read from the row.
            var user = await db.TblUserDs.Select(i => new UserSofANPR()
            {
                IdUser = i.IdUser,
                UserName = i.UserName,
                Password = string.Empty,
                TypeUser = i.TypeUser,
                Valid = true,
                NameFamily = i.NameFamily

            }).FirstOrDefaultAsync(i => i.IdUser == idUser);

            if (user == null)
            {
                throw new TornetraException("عدم توانایی در تشخیص کاربر");
            }

            return user;
        }
        /// <summary>
        /// Streams every user in the same shape as Profile. The context stays open until the
        /// enumeration ends or is disposed.
        /// </summary>
        public async IAsyncEnumerable<UserSofANPR> List()
        {

            using ModelDb db = new();
            await foreach (var user in db.TblUserDs.Select(i => new UserSofANPR()
            {
                IdUser = i.IdUser,
                UserName = i.UserName,
                Password = string.Empty,
                TypeUser = i.TypeUser,
                Valid = true,
                NameFamily = i.NameFamily

            }).AsAsyncEnumerable())
            {
                yield return user;
            }


        }
    }
}
