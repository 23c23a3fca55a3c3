using Microsoft.EntityFrameworkCore;

namespace Portal.Infrastructure.Data
{
    /// <summary>
    /// The same model on SQLite; its own type keeps the SQLite migrations apart from the SQL Server ones.
    /// </summary>
    public class SqliteAppDbContext : AppDbContext
    {
        public SqliteAppDbContext(DbContextOptions<SqliteAppDbContext> options) : base(options) { }
    }
}
