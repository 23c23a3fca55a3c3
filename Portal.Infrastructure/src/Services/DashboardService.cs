/*
 * Builds dashboard counts and today's sales figures. User, outlet and item counts are narrowed by
 * group, and item counts also by outlet, when those IDs are given. Each query is composed lazily
 * and runs only at its CountAsync or ToListAsync call.
 */
using Microsoft.EntityFrameworkCore;
using Portal.Application.Interfaces;
using Portal.Application.Models;
using Portal.Infrastructure.Data;

namespace Portal.Infrastructure.Services;

public class DashboardService : IDashboardService
{
    private readonly AppDbContext _db;

    public DashboardService(AppDbContext db) => _db = db;

    public async Task<DashboardStats> GetStatsAsync(int? groupId = null, int? outletId = null)
    {
        var users = _db.Users.Where(u => u.IsActive).AsQueryable();
        var outlets = _db.Outlets.Where(o => o.IsActive).AsQueryable();
        var items = _db.OutletItems.AsQueryable();
        // Activity logs get no group or outlet filter, so recent activities are drawn from every
        // log entry.
        var logs = _db.ActivityLogs.AsQueryable();

        // Group admins only see their own group's data
        if (groupId.HasValue)
        {
            users = users.Where(u => u.GroupID == groupId);
            outlets = outlets.Where(o => o.GroupID == groupId);
            items = items.Where(oi => oi.GroupID == groupId);
        }

        // Outlet users only see their own outlet's data
        if (outletId.HasValue)
        {
            // The outlet filter narrows only items; users and outlets keep just the group filter,
            // if any.
            items = items.Where(oi => oi.OutletID == outletId);
        }

        decimal todayRetail = 0, todayWholesale = 0;
        int todayPurchaseCount = 0;

        // Today's stats are only computed for a single outlet
        if (outletId.HasValue)
        {
            // Sheets and purchases match only when their stored date equals local midnight of
            // today.
            var today = DateTime.Today;
            var todaySheets = await _db.DailySheets
                .Where(ds => ds.OutletID == outletId && ds.EntryDate == today)
                .Select(ds => new { ds.RetailSaleAmount, ds.WholeSaleAmount })
                .ToListAsync();
            // Sums run in memory over the fetched rows; with no sheet for today both totals stay
            // 0.
            todayRetail = todaySheets.Sum(x => x.RetailSaleAmount);
            todayWholesale = todaySheets.Sum(x => x.WholeSaleAmount);

            todayPurchaseCount = await _db.Purchases
                .CountAsync(p => p.OutletID == outletId && p.PurchaseDate == today);
        }

        return new DashboardStats
        {
            TotalUsers = await users.CountAsync(),
            TotalOutlets = await outlets.CountAsync(),
            TotalBrands = await _db.Brands.CountAsync(b => b.IsActive),
            ItemsSet = await items.CountAsync(),
            TotalGroups = groupId.HasValue ? 1 : await _db.Groups.CountAsync(g => g.IsActive),
            TodayRetailAmount = todayRetail,
            TodayWholesaleAmount = todayWholesale,
            TodayPurchaseCount = todayPurchaseCount,
            RecentActivities = await logs.OrderByDescending(a => a.CreatedAt).Take(10).ToListAsync()
        };
    }
}
