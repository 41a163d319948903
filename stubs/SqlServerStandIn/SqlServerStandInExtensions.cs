/*
 * Stand-in for SQL Server, which does not run here: the program's UseSqlServer call hands its
 * connection string to SQLite. Built only where the OS is not Windows.
 */
namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerStandInExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
            => optionsBuilder.UseSqlite(connectionString);
    }
}
