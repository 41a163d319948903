using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;

namespace Weighbridge.Tests;

/// <summary>
/// A fresh SQLite file, migrated and seeded the way App does it (ClassMigrate.MigrateDb is async
/// void, so the fixture waits until the seeded root user can log in).
/// </summary>
public class DatabaseFixture
{
    public const string RootPassword = "123qwe!@#";

    public DatabaseFixture()
    {
        File.Delete(Path.Combine(AppContext.BaseDirectory, "weighbridge-tests.db"));
        ClassMigrate.MigrateDb();
        var deadline = DateTime.Now.AddSeconds(60);
        while (true)
        {
            try
            {
                new ClassUser().LoginUser(new UserLoginModel { Username = "root", Password = RootPassword }).GetAwaiter().GetResult();
                return;
            }
            catch (Exception) when (DateTime.Now < deadline)
            {
                Thread.Sleep(200);
            }
        }
    }
}

[CollectionDefinition("db")]
public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
{
}
