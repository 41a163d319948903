/*
 * Entity Framework Core context for the SQL Server database. On first use it reads the connection
 * string from appsettings.json beside the executing assembly. It caches that string in a static
 * field shared by every context instance. It maps five tables and their relationships. Deleting a
 * weighing record cascades to its images and exam results. Users and exam forms get no cascade, so
 * the database's foreign keys decide whether rows still referencing them block a delete.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using SharedProjectWeighbridge;
using System.Reflection;

namespace LibraryDbWeighbridg.Model
{
    #region Inner
     class ModelDb : DbContext
    {
        /// <summary>
        /// Process-wide cache of the connection string. Empty means it has not been read yet, so
        /// the file is read only until a non-empty value is found.
        /// </summary>
        static string _con = string.Empty;
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

            // Leaves options alone if they were already configured elsewhere.
            if (!optionsBuilder.IsConfigured)
            {
                if (string.IsNullOrEmpty(_con))
                {
                    ConfigurationBuilder builder = new ConfigurationBuilder();

                    String settingsPath = string.Empty;

                    // The path is built from the assembly's location, not the current working
                    // directory.
                    settingsPath = Path.Combine(Path.GetDirectoryName
                                  (Assembly.GetExecutingAssembly().Location), "appsettings.json");
                    // Passing false makes the file required, so a missing appsettings.json throws
                    // here.
                    builder.AddJsonFile(settingsPath, false);
                    // Reads the TornetraSettings:UrlSql key. If the key is absent, _con stays empty
                    // and the next context instance rereads the file.
                    _con=builder.Build().GetSection("TornetraSettings").GetSection("UrlSql").Value;


                }
                optionsBuilder.UseSqlServer(_con);


            }
        }
        public virtual DbSet<TblWeighbridge> TblWeight { get; set; }
        public virtual DbSet<TblUser> TblUserDs { get; set; }
        public virtual DbSet<TblRelatedImg> TblRelatedImgDs { get; set; }
        public virtual DbSet<TblExam> TblExamDs { get; set; }
        public virtual DbSet<TblExamForm> TblExamFormDs { get; set; }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // With NoAction, EF does not delete or null out a user's weighing records when the
            // user is deleted.
            modelBuilder.Entity<TblUser>().HasMany(e => e.TblWeighbridgeS).WithOne(e=>e.TblUsertS).HasForeignKey(e => e.FkIdUser)
                .OnDelete(DeleteBehavior.NoAction);
            modelBuilder.Entity<TblUser>().HasMany(e => e.TblExamS).WithOne(e=>e.TblUserS).HasForeignKey(e => e.FkIdUser)
              .OnDelete(DeleteBehavior.NoAction);
            modelBuilder.Entity<TblExamForm>().HasMany(e => e.TblExamS).WithOne(e=>e.TblExamFormS).HasForeignKey(e => e.FkIdExamFrome)
                .OnDelete(DeleteBehavior.NoAction);
            // A deleted weighing record takes its related images and its exam results with it.
            modelBuilder.Entity<TblWeighbridge>().HasMany(e => e.TblRelatedImgS).WithOne(e =>e.TblWeighbridgeS).HasForeignKey(e => e.FkIdWeigh)
            .OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<TblWeighbridge>().HasMany(e => e.TblExamS).WithOne(e => e.TblWeighbridgeS).HasForeignKey(e => e.FkIdWeigh)
            .OnDelete(DeleteBehavior.Cascade);
        }

    }
    #endregion
}
