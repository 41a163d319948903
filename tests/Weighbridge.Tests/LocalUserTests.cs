/*
 * Checks the local user service against the test database: login, adding, editing, listing and
 * removing users, password storage and rules that keep at least one admin. StoredPassword goes
 * around the service with raw SQLite to read or overwrite a stored password, which lets a test see
 * how passwords are stored and plant an MD5 hash. Each test removes the users it adds, and the
 * last test restores root's role in a finally block, because the database is shared with the other
 * classes in the "db" collection.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibraryDbWeighbridg.Worker;
using Microsoft.Data.Sqlite;
using SharedProjectWeighbridge;
using WeighbrideLib.Local_Repository;

namespace Weighbridge.Tests;

[Collection("db")]
public class LocalUserTests
{
    private readonly UserLocalService users = new(new ClassUser());

    private static UserLoginModel Login(string name, string pass) => new() { Username = name, Password = pass };

    /// <summary>
    /// With setTo null it returns the stored password of userName, and with setTo set it overwrites
    /// that password and returns null, since an UPDATE gives ExecuteScalar no row.
    /// </summary>
    private static string StoredPassword(string userName, string setTo = null)
    {
        using var con = new SqliteConnection("Data Source=" + DatabaseFixture.DbFile);
        con.Open();
        using var cmd = con.CreateCommand();
        // The UPDATE binds both $name and $pass, and the SELECT uses only $name, so binding $pass
        // as "" in read mode has no effect.
        cmd.CommandText = setTo == null ? "SELECT Password FROM TblUserDs WHERE UserName = $name" : "UPDATE TblUserDs SET Password = $pass WHERE UserName = $name";
        cmd.Parameters.AddWithValue("$name", userName);
        cmd.Parameters.AddWithValue("$pass", setTo ?? "");
        return cmd.ExecuteScalar() as string;
    }

    [Fact]
    public async Task RootLogsInAndAWrongPasswordIsRefused()
    {
        var root = await users.AuthenticateLocal(Login("root", DatabaseFixture.RootPassword));
        Assert.Equal(UserRole.Admin, root.TypeUser);
        await Assert.ThrowsAsync<TornetraException>(() => users.AuthenticateLocal(Login("root", "wrong-pass")));
    }

    [Fact]
    public async Task UsersAreAddedEditedListedAndRemoved()
    {
        await users.AddUser(new UserAdd { UserName = "t-clerk", NameFamily = "Clerk", Password = "Clerk123!", TypeUser = UserRole.Submit });
        var added = await users.GetUsers().SingleAsync(i => i.UserName == "t-clerk");
        Assert.Equal(UserRole.Submit, added.TypeUser);

        await users.EditUser(new UserBaseEdit { UserName = "t-clerk2", NameFamily = "Clerk Two", TypeUser = UserRole.Expert }, added.IdUser);
        var edited = await users.GetUserById(added.IdUser);
        Assert.Equal(("t-clerk2", "Clerk Two", UserRole.Expert), (edited.UserName, edited.NameFamily, edited.TypeUser));

        await users.RemoveUser(added.IdUser);
        Assert.DoesNotContain(await users.GetUsers().ToListAsync(), i => i.IdUser == added.IdUser);
    }

    [Fact]
    public async Task PasswordsAreStoredSaltedAndAnOldMd5HashIsReplacedAtLogin()
    {
        await users.AddUser(new UserAdd { UserName = "t-salt1", NameFamily = "Salt", Password = "Same123!", TypeUser = UserRole.Report });
        await users.AddUser(new UserAdd { UserName = "t-salt2", NameFamily = "Salt", Password = "Same123!", TypeUser = UserRole.Report });
        // Two users with the same password must end up with different stored values, which shows
        // that each stored password is salted.
        Assert.NotEqual(StoredPassword("t-salt1"), StoredPassword("t-salt2"));
        Assert.NotEqual("Same123!".GetMd5Hash(), StoredPassword("t-salt1"));

        // Writes the plain MD5 hash of the password straight into the row, so the next login meets
        // a stored value in the older format.
        StoredPassword("t-salt2", setTo: "Same123!".GetMd5Hash());
        var id = (await users.AuthenticateLocal(Login("t-salt2", "Same123!"))).IdUser;
        // After that login the MD5 value must be gone, so a successful login replaces it with the
        // new format, and the next login with the same password must still work.
        Assert.NotEqual("Same123!".GetMd5Hash(), StoredPassword("t-salt2"));
        await users.AuthenticateLocal(Login("t-salt2", "Same123!"));
        await Assert.ThrowsAsync<TornetraException>(() => users.AuthenticateLocal(Login("t-salt2", "Other123!")));

        await users.RemoveUser(id);
        await users.RemoveUser((await users.AuthenticateLocal(Login("t-salt1", "Same123!"))).IdUser);
    }

    [Fact]
    public async Task OwnPasswordChangeNeedsTheOldOneAndAdminResetsOthers()
    {
        await users.AddUser(new UserAdd { UserName = "t-pass", NameFamily = "Pass", Password = "First123!", TypeUser = UserRole.Report });
        var id = (await users.AuthenticateLocal(Login("t-pass", "First123!"))).IdUser;

        // A wrong old password must be refused before the new one is stored, and the next call
        // with the right old password then succeeds.
        await Assert.ThrowsAsync<TornetraException>(() => users.ChangePassword(new CheangPass { OldPassword = "nope", Password = "Second123!" }, id));
        await users.ChangePassword(new CheangPass { OldPassword = "First123!", Password = "Second123!" }, id);
        await users.AuthenticateLocal(Login("t-pass", "Second123!"));

        await users.ChangePassByAdmin("Third123!", id);
        await users.AuthenticateLocal(Login("t-pass", "Third123!"));
        // The admin reset applies the same strength rule as AddUser, so the test expects the short
        // password "Weak" to be refused.
        await Assert.ThrowsAsync<TornetraException>(() => users.ChangePassByAdmin("Weak", id));

        var rootId = (await users.AuthenticateLocal(Login("root", DatabaseFixture.RootPassword))).IdUser;
        // The test expects an admin reset on root to be refused, even with a strong password.
        await Assert.ThrowsAsync<TornetraException>(() => users.ChangePassByAdmin("Other123!", rootId));
    }

    [Fact]
    public async Task UserRulesRefuseDuplicateNamesWeakPasswordsAndRemovingTheLastAdmin()
    {
        await Assert.ThrowsAsync<TornetraException>(() => users.AddUser(new UserAdd { UserName = "root", NameFamily = "x", Password = "Strong123!", TypeUser = UserRole.Admin }));
        await Assert.ThrowsAsync<TornetraException>(() => users.AddUser(new UserAdd { UserName = "t-weak", NameFamily = "x", Password = "abc", TypeUser = UserRole.Admin }));

        await users.AddUser(new UserAdd { UserName = "t-admin", NameFamily = "Admin", Password = "Admin123!", TypeUser = UserRole.Admin });
        var admin = await users.AuthenticateLocal(Login("t-admin", "Admin123!"));
        var root = await users.AuthenticateLocal(Login("root", DatabaseFixture.RootPassword));
        // Renaming t-admin to "root" must fail, so duplicate user names are checked on edit as
        // well as on add.
        await Assert.ThrowsAsync<TornetraException>(() => users.EditUser(new UserBaseEdit { UserName = "root", NameFamily = "x", TypeUser = UserRole.Admin }, admin.IdUser));

        // Demotes root to Deputy so that t-admin is the only admin left, which is the case the
        // removal rule below guards.
        await users.EditUser(new UserBaseEdit { UserName = "root", NameFamily = root.NameFamily, TypeUser = UserRole.Deputy }, root.IdUser);
        try
        {
            var error = await Assert.ThrowsAsync<TornetraException>(() => users.RemoveUser(admin.IdUser));
            Assert.Equal("سیستم به حداقل یک کاربر مدیر نیاز دارد ", error.Message);
        }
        finally
        {
            // Runs even when the assertion fails, so root is an admin again before any later test
            // logs in as root or needs an admin.
            await users.EditUser(new UserBaseEdit { UserName = "root", NameFamily = root.NameFamily, TypeUser = UserRole.Admin }, root.IdUser);
        }
        // With root back as an admin, t-admin is no longer the last admin and can be removed,
        // which also cleans up the added user.
        await users.RemoveUser(admin.IdUser);
    }
}
