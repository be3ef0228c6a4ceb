/*
 * Turns a Scenario into a flat row object for a grid. Text fields other than Name become empty
 * strings instead of null, and the access right is reduced to a read-only flag. The timestamps and
 * the index come from the caller rather than the scenario.
 */
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System;

namespace SyncPlanLite.view.form
{
    public class ScenarioGridData
    {
        public ScenarioGridData(Scenario scenario, DateTime? createdAt, DateTime? updatedAt, int idx)
        {
            // Name is copied without a null check, so unlike the other text fields it can still be
            // null.
            Name = scenario.Name;
            SiteName = scenario.SiteName ?? string.Empty;
            ModuleName = scenario.ModuleName ?? string.Empty;
            Description = scenario.Description ?? string.Empty;
            Segment = scenario.Segment ?? string.Empty;
            IsFinal = scenario.IsFinal;
            IsPublished = scenario.IsPublished;
            IsReadOnly = PermissionUtil.IsReadAccess(scenario.AccessRight);
            // The timestamps are passed in separately and may be null.
            CreatedAt = createdAt;
            UpdatedAt = updatedAt;
            // Id holds the caller's index, not a value read from the scenario.
            Id = idx;            
        }

        public string Name { get; set; }
        public string SiteName { get; set; }
        public string ModuleName { get; set; }
        public string Description { get; set; }
        public string Segment { get; set; }
        public bool? IsFinal { get; set; }
        public bool? IsPublished { get; set; }
        public bool IsReadOnly { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public int Id { get; set; }
    }
}
