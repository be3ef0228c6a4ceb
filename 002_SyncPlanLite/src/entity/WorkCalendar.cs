/*
 * Records the work pattern assigned to one resource on one date, within a named preset and
 * segment. The resource-based constructor copies the plant, division, resource code, quantity and
 * capacity factor from the resource and marks the row as added. Key joins the identifying fields
 * into a lookup key, and Clone makes a field-by-field copy.
 */
using System;

namespace SyncPlanLite.entity
{
    public class WorkCalendar : PersistableObject
    {
        public long Id { get; set; }
        public string PresetName { get; set; } = string.Empty;
        public string PlantCode { get; set; } = string.Empty;
        public string DivisionCode { get; set; } = string.Empty;
        public string ResourceCode { get; set; } = string.Empty;
        public string DailyWorkPattern { get; set; } = string.Empty;
        public int ResourceQuantity { get; set; }
        public decimal CapaFactor { get; set; }
        public DateTime? WorkDate { get; set; }
        public string Segment { get; set; } = string.Empty;

        public WorkCalendar()
        {
        }

        public WorkCalendar(long id, Resource resource, string presetName, string patternName, DateTime workDate, string segment)
        {
            Id = id;
            PresetName = presetName;
            PlantCode = resource.PlantCode;
            DivisionCode = resource.DivisionCode;
            ResourceCode = resource.ResourceCode;
            DailyWorkPattern = patternName;
            ResourceQuantity = resource.Quantity;
            CapaFactor = resource.CapaFactor;
            WorkDate = workDate;
            Segment = segment;
            Added = true;
        }

        public string Key()
        {
            // The date enters the key as eight digits: year, then month, then day. A null WorkDate
            // passes null to GetKey.
            return GetKey(PresetName, PlantCode, DivisionCode, ResourceCode, WorkDate?.ToString("yyyyMMdd"), Segment);
        }

        /// <summary>
        /// Copies the listed properties and the Added flag into a new object. Any other inherited
        /// state keeps the new object's defaults.
        /// </summary>
        public object Clone()
        {
            return new WorkCalendar()
            {
                Id = this.Id,
                PresetName = this.PresetName,
                PlantCode = this.PlantCode,
                DivisionCode = this.DivisionCode,
                ResourceCode = this.ResourceCode,
                DailyWorkPattern = this.DailyWorkPattern,
                ResourceQuantity = this.ResourceQuantity,
                CapaFactor = this.CapaFactor,
                WorkDate = this.WorkDate,
                Segment = this.Segment,
                Added = this.Added
            };
        }
    }
}
