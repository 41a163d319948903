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

    /// <summary>
    /// The SQLite file named by appsettings.json, in the test output folder.
    /// </summary>
    public static readonly string DbFile = Path.Combine(AppContext.BaseDirectory, "weighbridge-tests.db");

    public DatabaseFixture()
    {
        File.Delete(DbFile);
        ClassMigrate.MigrateDb();
        WaitFor(() => new ClassUser().LoginUser(new UserLoginModel { Username = "root", Password = RootPassword }).GetAwaiter().GetResult());
    }

    /// <summary>
    /// Retries the attempt until it succeeds, for up to a minute, for what starts in the background.
    /// </summary>
    internal static T WaitFor<T>(Func<T> attempt)
    {
        var deadline = DateTime.Now.AddSeconds(60);
        while (true)
        {
            try
            {
                return attempt();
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
