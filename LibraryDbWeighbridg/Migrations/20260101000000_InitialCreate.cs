/*
 * The first schema, written provider-neutral (no column types) so that it runs on SQL Server and
 * on SQLite: each provider maps the CLR types and lengths itself.
 */
using LibraryDbWeighbridg.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace LibraryDbWeighbridg.Migrations
{
    /// <summary>
    /// Binds the migration to the ModelDb context and gives it the identifier EF Core records in
    /// its history table once applied.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20260101000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <summary>
        /// Creates tables in dependency order: TblUserDs and TblExamFormDs come before TblWeight,
        /// and TblWeight before the two tables whose keys point at it, because each foreign key
        /// must reference an existing table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key is a short, so identity values stop at 32767. Both provider annotations are
            // present and each provider reads only its own, which lets the same migration run on
            // SQL Server and SQLite.
            migrationBuilder.CreateTable(
                name: "TblUserDs",
                columns: table => new
                {
                    IdUser = table.Column<short>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    Valid = table.Column<bool>(nullable: false),
                    AccJson = table.Column<string>(nullable: true),
                    UserImage = table.Column<byte[]>(nullable: true),
                    Password = table.Column<string>(nullable: true),
                    TypeUser = table.Column<int>(nullable: false),
                    UserName = table.Column<string>(nullable: true),
                    NameFamily = table.Column<string>(nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_TblUserDs", x => x.IdUser));

            // NameExam is required and capped at 100 characters; it also gets a unique index
            // below.
            migrationBuilder.CreateTable(
                name: "TblExamFormDs",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    NameExam = table.Column<string>(maxLength: 100, nullable: false),
                    MinValue = table.Column<float>(nullable: false),
                    MaxValue = table.Column<float>(nullable: false),
                    Unit = table.Column<string>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_TblExamFormDs", x => x.Id));

            // The Guid key has no identity annotation or default, so each insert must carry its
            // own Id. ExportExamTokFrejectNnotset is a nullable bool and so holds three states:
            // true, false or unset.
            migrationBuilder.CreateTable(
                name: "TblWeight",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    TaskEnd = table.Column<bool>(nullable: false),
                    ExportDis = table.Column<string>(maxLength: 254, nullable: true),
                    ExportExamTokFrejectNnotset = table.Column<bool>(nullable: true),
                    TypeDocument = table.Column<byte>(nullable: false),
                    LoginDate = table.Column<DateTime>(nullable: false),
                    LogOutDate = table.Column<DateTime>(nullable: false),
                    DucomentNumber = table.Column<long>(nullable: false),
                    NetWeightRemittance = table.Column<int>(nullable: false),
                    FkIdUser = table.Column<short>(nullable: false),
                    FullWeight = table.Column<int>(nullable: false),
                    EmptyWeight = table.Column<int>(nullable: false),
                    NameDriver = table.Column<string>(maxLength: 100, nullable: false),
                    NationalCodeDriver = table.Column<string>(maxLength: 15, nullable: true),
                    TypeCargoVehicle = table.Column<string>(maxLength: 100, nullable: true),
                    PlateNumber = table.Column<string>(maxLength: 10, nullable: false),
                    PlateNumberBack = table.Column<string>(maxLength: 10, nullable: true),
                    TransitNumber = table.Column<string>(maxLength: 100, nullable: true),
                    Discripton = table.Column<string>(nullable: true),
                    ProdouctName = table.Column<string>(maxLength: 100, nullable: false),
                    Store = table.Column<string>(maxLength: 100, nullable: false),
                    RemittanceNumber = table.Column<string>(maxLength: 100, nullable: true),
                    SenderName = table.Column<string>(maxLength: 100, nullable: false),
                    ReceiverName = table.Column<string>(maxLength: 100, nullable: false),
                    MobileNumber = table.Column<string>(maxLength: 50, nullable: true),
                    Mony = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblWeight", x => x.Id);
                    // No onDelete is given, so the key uses no action: deleting a user who still
                    // has weighing rows fails in the database.
                    table.ForeignKey("FK_TblWeight_TblUserDs_FkIdUser", x => x.FkIdUser, "TblUserDs", "IdUser");
                });

            // Each exam row ties one value to an exam form, a user and a weighing record.
            migrationBuilder.CreateTable(
                name: "TblExamDs",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    DateExame = table.Column<DateTime>(nullable: false),
                    FkIdUser = table.Column<short>(nullable: false),
                    ValueExame = table.Column<float>(nullable: false),
                    FkIdExamFrome = table.Column<int>(nullable: false),
                    FkIdWeigh = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblExamDs", x => x.Id);
                    // Like the user key below, this key takes no action, so an exam form still
                    // referenced by results cannot be deleted.
                    table.ForeignKey("FK_TblExamDs_TblExamFormDs_FkIdExamFrome", x => x.FkIdExamFrome, "TblExamFormDs", "Id");
                    table.ForeignKey("FK_TblExamDs_TblUserDs_FkIdUser", x => x.FkIdUser, "TblUserDs", "IdUser");
                    // Only this key cascades: deleting a weighing record deletes its exam rows.
                    // Keeping FkIdUser at no action also avoids a second cascade path from
                    // TblUserDs through TblWeight, which SQL Server rejects.
                    table.ForeignKey("FK_TblExamDs_TblWeight_FkIdWeigh", x => x.FkIdWeigh, "TblWeight", "Id", onDelete: ReferentialAction.Cascade);
                });

            // Image rows keep a path in AdrPic and a required name of up to 50 characters; their
            // Guid key, like TblWeight's, is supplied on insert.
            migrationBuilder.CreateTable(
                name: "TblRelatedImgDs",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    FkIdWeigh = table.Column<Guid>(nullable: false),
                    AdrPic = table.Column<string>(nullable: true),
                    Name = table.Column<string>(maxLength: 50, nullable: false),
                    AutoAdd = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TblRelatedImgDs", x => x.Id);
                    // Cascade here removes a weighing record's image rows along with it.
                    table.ForeignKey("FK_TblRelatedImgDs_TblWeight_FkIdWeigh", x => x.FkIdWeigh, "TblWeight", "Id", onDelete: ReferentialAction.Cascade);
                });

            // Foreign-key columns get plain indexes, which speed joins and the checks run when a
            // referenced row is deleted.
            migrationBuilder.CreateIndex("IX_TblExamDs_FkIdExamFrome", "TblExamDs", "FkIdExamFrome");
            migrationBuilder.CreateIndex("IX_TblExamDs_FkIdUser", "TblExamDs", "FkIdUser");
            migrationBuilder.CreateIndex("IX_TblExamDs_FkIdWeigh", "TblExamDs", "FkIdWeigh");
            // Unique, so inserting a second exam form with an existing NameExam fails.
            migrationBuilder.CreateIndex("IX_TblExamFormDs_NameExam", "TblExamFormDs", "NameExam", unique: true);
            migrationBuilder.CreateIndex("IX_TblRelatedImgDs_FkIdWeigh", "TblRelatedImgDs", "FkIdWeigh");
            // Unique, so two weighing records can never share a DucomentNumber.
            migrationBuilder.CreateIndex("IX_TblWeight_DucomentNumber", "TblWeight", "DucomentNumber", unique: true);
            // Each listed column gets its own non-unique single-column index named by appending
            // the column, for example IX_TblWeight_PlateNumber.
            foreach (var column in new[] { "FkIdUser", "LoginDate", "LogOutDate", "TypeDocument", "PlateNumber", "ProdouctName", "Store", "RemittanceNumber", "SenderName", "ReceiverName" })
                migrationBuilder.CreateIndex("IX_TblWeight_" + column, "TblWeight", column);
        }

        /// <summary>
        /// Drops tables in the reverse of creation order, children first, so no drop hits a table
        /// still referenced by a foreign key.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable("TblExamDs");
            migrationBuilder.DropTable("TblRelatedImgDs");
            // TblExamFormDs can go only after TblExamDs, which referenced it.
            migrationBuilder.DropTable("TblExamFormDs");
            migrationBuilder.DropTable("TblWeight");
            // TblUserDs goes last because both TblWeight and TblExamDs referenced it.
            migrationBuilder.DropTable("TblUserDs");
        }
    }
}
