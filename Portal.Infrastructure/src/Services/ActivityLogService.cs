/*
 * Records an audit entry: LogAsync builds one ActivityLog from its four strings plus a UTC
 * timestamp, and saves it immediately through the injected context.
 */
using Microsoft.EntityFrameworkCore;
using Portal.Application.Interfaces;
using Portal.Domain.Entities;
using Portal.Infrastructure.Data;

namespace Portal.Infrastructure.Services;

public class ActivityLogService : IActivityLogService
{
    private readonly AppDbContext _db;

    public ActivityLogService(AppDbContext db)
    {
        _db = db;
    }

    public async Task LogAsync(string entityType, string action, string description, string performedBy)
    {
        _db.ActivityLogs.Add(new ActivityLog
        {
            EntityType = entityType,
            Action = action,
            Description = description,
            PerformedBy = performedBy,
            CreatedAt = DateTime.UtcNow
        });
        // Saving here also commits any other pending changes tracked by the same context.
        await _db.SaveChangesAsync();
    }
}
