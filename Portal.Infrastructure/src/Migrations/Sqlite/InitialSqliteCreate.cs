using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Portal.Infrastructure.Data;

#nullable disable

namespace Portal.Infrastructure.Migrations.Sqlite
{
    /// <inheritdoc />
    [DbContext(typeof(SqliteAppDbContext))]
    [Migration("20261213112017_InitialSqliteCreate")]
    public partial class InitialSqliteCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Tables are created so that every principal table exists before any table whose
            // foreign key names it. Groups comes before Outlets and AspNetUsers, and Items before
            // DailySheets. Moving a CreateTable above its principal breaks that order.
            // ActivityLogs has no foreign keys, so PerformedBy is free text and log rows are not
            // removed when a user is.
            migrationBuilder.CreateTable(
                name: "ActivityLogs",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    EntityType = table.Column<string>(type: "TEXT", nullable: true),
                    Action = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    PerformedBy = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ActivityLogs", x => x.ID);
                });

            // AspNetRoles comes before AspNetRoleClaims and AspNetUserRoles, which both reference
            // it.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "DeviceTokens",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DeviceTokens", x => x.Id);
                });

            // Groups has no unique constraint on GroupName, so duplicate names are allowed.
            migrationBuilder.CreateTable(
                name: "Groups",
                columns: table => new
                {
                    GroupID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    GroupName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    ContactPerson = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    EmailID = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    WhatsAppNo = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Place = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Groups", x => x.GroupID);
                });

            migrationBuilder.CreateTable(
                name: "LiquorGroups",
                columns: table => new
                {
                    LiquorGroupID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    GroupName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LiquorGroups", x => x.LiquorGroupID);
                });

            migrationBuilder.CreateTable(
                name: "SyncStates",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CentralServerUrl = table.Column<string>(type: "TEXT", maxLength: 500, nullable: true),
                    LastError = table.Column<string>(type: "TEXT", maxLength: 2000, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncStates", x => x.ID);
                });

            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RoleId = table.Column<string>(type: "TEXT", nullable: false),
                    ClaimType = table.Column<string>(type: "TEXT", nullable: true),
                    ClaimValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    // Role claims are removed with their role. The same cascade applies to user
                    // claims, logins, roles and tokens when a user is deleted.
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Identity keys are TEXT with no autoincrement, so every AspNetUsers and AspNetRoles
            // row must arrive with its Id already set. Booleans are stored as INTEGER 0 or 1.
            // IsActive defaults to 1 only here; the IsActive columns on Groups, Outlets and Brands
            // have no default. LockoutEnd, a DateTimeOffset, is kept as TEXT.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    UserType = table.Column<string>(type: "TEXT", maxLength: 50, nullable: true),
                    DisplayName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false, defaultValue: true),
                    GroupID = table.Column<int>(type: "INTEGER", nullable: true),
                    UserName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    Email = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    NormalizedEmail = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(type: "INTEGER", nullable: false),
                    PasswordHash = table.Column<string>(type: "TEXT", nullable: true),
                    SecurityStamp = table.Column<string>(type: "TEXT", nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "TEXT", nullable: true),
                    PhoneNumber = table.Column<string>(type: "TEXT", nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(type: "INTEGER", nullable: false),
                    TwoFactorEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(type: "TEXT", nullable: true),
                    LockoutEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    AccessFailedCount = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                    // Restrict means a group cannot be deleted while any user row points at it.
                    // Reassign those users or null their GroupID first. GroupID is nullable, so a
                    // user need not belong to any group.
                    table.ForeignKey(
                        name: "FK_AspNetUsers_Groups_GroupID",
                        column: x => x.GroupID,
                        principalTable: "Groups",
                        principalColumn: "GroupID",
                        onDelete: ReferentialAction.Restrict);
                });

            // maxLength is not enforced by SQLite on TEXT columns. A GSTIN longer than 15
            // characters, or any other over-long string in this schema, is stored as given unless
            // the application validates it.
            migrationBuilder.CreateTable(
                name: "Outlets",
                columns: table => new
                {
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    GSTIN = table.Column<string>(type: "TEXT", maxLength: 15, nullable: true),
                    RegNumber = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    KSBCLLoginPassword = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    GroupID = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Outlets", x => x.OutletID);
                    // Deleting a Groups row cascades to its Outlets, and from there to
                    // CashEntries, DailySheets, OutletItems, Purchases, RetailRates,
                    // StockTransfers and WholesaleRates for those outlets. If the group still has
                    // AspNetUsers rows, the Restrict rule on FK_AspNetUsers_Groups_GroupID rejects
                    // the whole delete, cascades included.
                    table.ForeignKey(
                        name: "FK_Outlets_Groups_GroupID",
                        column: x => x.GroupID,
                        principalTable: "Groups",
                        principalColumn: "GroupID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "Categories",
                columns: table => new
                {
                    CategoryID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CategoryName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    LiquorGroupID = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Categories", x => x.CategoryID);
                    // Deleting a liquor group keeps its categories and sets their LiquorGroupID to
                    // NULL, which is why the column is nullable. Making the column required would
                    // conflict with SetNull.
                    table.ForeignKey(
                        name: "FK_Categories_LiquorGroups_LiquorGroupID",
                        column: x => x.LiquorGroupID,
                        principalTable: "LiquorGroups",
                        principalColumn: "LiquorGroupID",
                        onDelete: ReferentialAction.SetNull);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    ClaimType = table.Column<string>(type: "TEXT", nullable: true),
                    ClaimValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "TEXT", nullable: false),
                    ProviderKey = table.Column<string>(type: "TEXT", nullable: false),
                    ProviderDisplayName = table.Column<string>(type: "TEXT", nullable: true),
                    UserId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // One external login, identified by provider plus provider key, maps to
                    // exactly one user. The key does not lead with UserId, so
                    // IX_AspNetUserLogins_UserId is created for per-user lookups.
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    RoleId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key stops the same role being assigned twice to a user. UserId
                    // leads the key and covers lookups by user, so only RoleId gets its own index.
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    LoginProvider = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // One token per user, provider and token name. Writing an existing combination
                    // again must update that row instead of inserting a new one.
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite has no decimal type, so every decimal column here is stored as TEXT. The
            // precision 18 and scale 2 are model metadata only; SQLite does not round or reject
            // values with more digits. A comparison or ORDER BY run in SQL on these columns is
            // textual: "10.50" sorts before "9.75". Aggregates and comparisons that must be
            // numeric need converting or evaluating after load.
            migrationBuilder.CreateTable(
                name: "CashEntries",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    EntryDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    OpeningCash = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    CashDeposited = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Expenses = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ClosingCash = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Remarks = table.Column<string>(type: "TEXT", maxLength: 500, nullable: true),
                    SyncId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CashEntries", x => x.ID);
                    // Removing an outlet removes its cash entries as well.
                    table.ForeignKey(
                        name: "FK_CashEntries_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "Brands",
                columns: table => new
                {
                    BrandID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BrandName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    CategoryID = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Brands", x => x.BrandID);
                    // Deleting a category keeps its brands with CategoryID set to NULL. Unlike the
                    // Brands to Items link, nothing below a category is removed.
                    table.ForeignKey(
                        name: "FK_Brands_Categories_CategoryID",
                        column: x => x.CategoryID,
                        principalTable: "Categories",
                        principalColumn: "CategoryID",
                        onDelete: ReferentialAction.SetNull);
                });

            // A required BrandID ties every item to exactly one brand. Rate columns are
            // TEXT-stored decimals.
            migrationBuilder.CreateTable(
                name: "Items",
                columns: table => new
                {
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    InvoiceRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    AROED = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    MRP = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    KSBCLItemCode = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    BrandID = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Items", x => x.ItemID);
                    // Deleting a brand deletes its items, and that cascades on to every
                    // DailySheets, OutletItems, Purchases, RetailRates, StockTransfers and
                    // WholesaleRates row for those items, in every outlet.
                    table.ForeignKey(
                        name: "FK_Items_Brands_BrandID",
                        column: x => x.BrandID,
                        principalTable: "Brands",
                        principalColumn: "BrandID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Both parents cascade. Deleting either the outlet or the item removes the sheet row.
            // Money and quantity columns share the TEXT decimal storage described for CashEntries.
            migrationBuilder.CreateTable(
                name: "DailySheets",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false),
                    EntryDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    OBStock = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PurchaseQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    AddQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    LessQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Total = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    WholesaleQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    WholeSaleAmount = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    RetailSaleQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    RetailSaleAmount = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    RetailRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PurchaseRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    AROED = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ClosingStock = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SyncId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DailySheets", x => x.ID);
                    table.ForeignKey(
                        name: "FK_DailySheets_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DailySheets_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            // GroupID in OutletItems has no foreign key. The database neither checks it against
            // Groups nor against the GroupID of the referenced outlet, so any consistency between
            // them is kept by the application.
            migrationBuilder.CreateTable(
                name: "OutletItems",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    GroupID = table.Column<int>(type: "INTEGER", nullable: false),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OutletItems", x => x.ID);
                    table.ForeignKey(
                        name: "FK_OutletItems_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_OutletItems_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Purchases has no unique key beyond ID and SyncId, so several purchase rows for the
            // same outlet, item and date are allowed.
            migrationBuilder.CreateTable(
                name: "Purchases",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false),
                    PurchaseDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    OBStock = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    BoxQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    BottlesQty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    InvoiceRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Amount = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    AROED = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    TCS = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SyncId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Purchases", x => x.ID);
                    table.ForeignKey(
                        name: "FK_Purchases_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Purchases_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            // No unique constraint ties a rate to one outlet and item. Several RetailRates rows
            // for the same pair can exist, and readers must choose which one applies.
            // WholesaleRates follows the same rule.
            migrationBuilder.CreateTable(
                name: "RetailRates",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false),
                    RetailRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    OpeningStock = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RetailRates", x => x.ID);
                    table.ForeignKey(
                        name: "FK_RetailRates_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RetailRates_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "StockTransfers",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false),
                    Direction = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    Qty = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Reason = table.Column<string>(type: "TEXT", maxLength: 500, nullable: true),
                    SyncId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StockTransfers", x => x.ID);
                    table.ForeignKey(
                        name: "FK_StockTransfers_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_StockTransfers_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "WholesaleRates",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OutletID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemID = table.Column<int>(type: "INTEGER", nullable: false),
                    WholesaleRate = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_WholesaleRates", x => x.ID);
                    table.ForeignKey(
                        name: "FK_WholesaleRates_Items_ItemID",
                        column: x => x.ItemID,
                        principalTable: "Items",
                        principalColumn: "ItemID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_WholesaleRates_Outlets_OutletID",
                        column: x => x.OutletID,
                        principalTable: "Outlets",
                        principalColumn: "OutletID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes are created only after all tables exist. Each non-unique single-column index
            // on a foreign key column speeds up the child lookups that cascade, set-null and
            // restrict checks run when a parent row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // Role names are unique by their normalized form. Because NULLs do not collide in a
            // SQLite unique index, several roles with a NULL NormalizedName can coexist.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // EmailIndex is not unique, so the database alone allows two users with the same
            // normalized email.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUsers_GroupID",
                table: "AspNetUsers",
                column: "GroupID");

            // Unique on NormalizedUserName only. Rows with NULL there do not conflict with each
            // other.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true);

            // Brand names are unique under SQLite's default BINARY collation, so the check is
            // case-sensitive: "Gold" and "gold" may both exist. CategoryName and
            // LiquorGroups.GroupName follow the same rule, while Groups.GroupName and
            // Outlets.OutletName have no unique index at all.
            migrationBuilder.CreateIndex(
                name: "IX_Brands_BrandName",
                table: "Brands",
                column: "BrandName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Brands_CategoryID",
                table: "Brands",
                column: "CategoryID");

            // At most one cash entry per outlet per EntryDate. EntryDate is DateTime stored as
            // TEXT, so the unique check compares the exact stored string. Two values on the same
            // day with different times are distinct and both pass. Normalise to the date part
            // before saving if "one per day" is intended. Because OutletID leads this index, it
            // also serves lookups on the Outlets foreign key, so no separate
            // IX_CashEntries_OutletID is created.
            migrationBuilder.CreateIndex(
                name: "IX_CashEntries_OutletID_EntryDate",
                table: "CashEntries",
                columns: new[] { "OutletID", "EntryDate" },
                unique: true);

            // SyncId is nullable, and a SQLite unique index treats NULLs as distinct. Any number
            // of rows may have no SyncId, but once set, each SyncId must be unique within
            // CashEntries. The same rule holds for the SyncId indexes on DailySheets, Purchases
            // and StockTransfers.
            migrationBuilder.CreateIndex(
                name: "IX_CashEntries_SyncId",
                table: "CashEntries",
                column: "SyncId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Categories_CategoryName",
                table: "Categories",
                column: "CategoryName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Categories_LiquorGroupID",
                table: "Categories",
                column: "LiquorGroupID");

            migrationBuilder.CreateIndex(
                name: "IX_DailySheets_ItemID",
                table: "DailySheets",
                column: "ItemID");

            // One sheet row per outlet, item and EntryDate, with the same exact-text caveat on
            // EntryDate as for CashEntries. OutletID leads this index, so it covers the Outlets
            // foreign key. ItemID is not leading, which is why IX_DailySheets_ItemID exists
            // separately.
            migrationBuilder.CreateIndex(
                name: "IX_DailySheets_OutletID_ItemID_EntryDate",
                table: "DailySheets",
                columns: new[] { "OutletID", "ItemID", "EntryDate" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_DailySheets_SyncId",
                table: "DailySheets",
                column: "SyncId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Items_BrandID",
                table: "Items",
                column: "BrandID");

            migrationBuilder.CreateIndex(
                name: "IX_LiquorGroups_GroupName",
                table: "LiquorGroups",
                column: "GroupName",
                unique: true);

            // The unique key starts with GroupID, so the same outlet and item pair can appear once
            // per GroupID value. Since GroupID leads, this index cannot serve lookups by OutletID
            // or ItemID alone, hence the two single-column indexes that follow.
            migrationBuilder.CreateIndex(
                name: "IX_OutletItems_GroupID_OutletID_ItemID",
                table: "OutletItems",
                columns: new[] { "GroupID", "OutletID", "ItemID" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OutletItems_ItemID",
                table: "OutletItems",
                column: "ItemID");

            migrationBuilder.CreateIndex(
                name: "IX_OutletItems_OutletID",
                table: "OutletItems",
                column: "OutletID");

            migrationBuilder.CreateIndex(
                name: "IX_Outlets_GroupID",
                table: "Outlets",
                column: "GroupID");

            migrationBuilder.CreateIndex(
                name: "IX_Purchases_ItemID",
                table: "Purchases",
                column: "ItemID");

            migrationBuilder.CreateIndex(
                name: "IX_Purchases_OutletID",
                table: "Purchases",
                column: "OutletID");

            migrationBuilder.CreateIndex(
                name: "IX_Purchases_SyncId",
                table: "Purchases",
                column: "SyncId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_RetailRates_ItemID",
                table: "RetailRates",
                column: "ItemID");

            migrationBuilder.CreateIndex(
                name: "IX_RetailRates_OutletID",
                table: "RetailRates",
                column: "OutletID");

            migrationBuilder.CreateIndex(
                name: "IX_StockTransfers_ItemID",
                table: "StockTransfers",
                column: "ItemID");

            migrationBuilder.CreateIndex(
                name: "IX_StockTransfers_OutletID",
                table: "StockTransfers",
                column: "OutletID");

            migrationBuilder.CreateIndex(
                name: "IX_StockTransfers_SyncId",
                table: "StockTransfers",
                column: "SyncId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_WholesaleRates_ItemID",
                table: "WholesaleRates",
                column: "ItemID");

            migrationBuilder.CreateIndex(
                name: "IX_WholesaleRates_OutletID",
                table: "WholesaleRates",
                column: "OutletID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped in the reverse dependency order: every table holding a foreign
            // key goes before the table it references. Indexes belong to their tables and
            // disappear with them, so no DropIndex calls are needed.
            migrationBuilder.DropTable(
                name: "ActivityLogs");

            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "CashEntries");

            migrationBuilder.DropTable(
                name: "DailySheets");

            migrationBuilder.DropTable(
                name: "DeviceTokens");

            migrationBuilder.DropTable(
                name: "OutletItems");

            migrationBuilder.DropTable(
                name: "Purchases");

            migrationBuilder.DropTable(
                name: "RetailRates");

            migrationBuilder.DropTable(
                name: "StockTransfers");

            migrationBuilder.DropTable(
                name: "SyncStates");

            migrationBuilder.DropTable(
                name: "WholesaleRates");

            // AspNetRoles can go only after AspNetRoleClaims and AspNetUserRoles, which reference
            // it, are gone.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // Items is dropped after all per-item tables above and before Brands, which it
            // references.
            migrationBuilder.DropTable(
                name: "Items");

            migrationBuilder.DropTable(
                name: "Outlets");

            migrationBuilder.DropTable(
                name: "Brands");

            // Groups is dropped only after both of its dependents, Outlets and AspNetUsers.
            migrationBuilder.DropTable(
                name: "Groups");

            migrationBuilder.DropTable(
                name: "Categories");

            // LiquorGroups is referenced by Categories, so it is dropped last.
            migrationBuilder.DropTable(
                name: "LiquorGroups");
        }
    }
}
