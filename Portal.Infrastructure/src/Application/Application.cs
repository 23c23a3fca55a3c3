/*
 * Declares the application-layer contracts for writing activity-log entries and for reading
 * dashboard figures, and the DashboardStats object that GetStatsAsync fills. The group and outlet
 * ids that GetStatsAsync takes are both optional and default to null.
 */
using Portal.Application.Models;
using Portal.Domain.Entities;

namespace Portal.Application.Interfaces
{
    public interface IActivityLogService
    {
        Task LogAsync(string entityType, string action, string description, string performedBy);
    }

    public interface IDashboardService
    {
        Task<DashboardStats> GetStatsAsync(int? groupId = null, int? outletId = null);
    }
}

namespace Portal.Application.Models
{
    public class DashboardStats
    {
        public int TotalUsers { get; set; }
        public int TotalOutlets { get; set; }
        public int TotalBrands { get; set; }
        public int ItemsSet { get; set; }
        public int TotalGroups { get; set; }
        public decimal TodayRetailAmount { get; set; }
        public decimal TodayWholesaleAmount { get; set; }
        public int TodayPurchaseCount { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a service sets it.
        /// </summary>
        public List<ActivityLog> RecentActivities { get; set; }
    }
}
