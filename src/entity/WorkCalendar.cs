/*
 * Holds one resource's work pattern for a single date under a preset and segment. The full
 * constructor copies the resource's codes, quantity and CapaFactor and marks the entry Added. Key
 * joins the identifying fields through the inherited GetKey, and Clone builds a new instance field
 * by field.
 */
using System;
namespace SyncPlanLite.entity;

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

    public WorkCalendar() { }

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
        // The date enters the key as an eight-digit year-month-day string with no separators; a
        // null date passes null instead.
        return GetKey(PresetName, PlantCode, DivisionCode, ResourceCode, WorkDate?.ToString("yyyyMMdd"), Segment);
    }

    public object Clone()
    {
        // Returns object, so callers must cast; Added is the one inherited flag carried over, so a
        // clone of a new entry stays marked as added.
        return new WorkCalendar
        {
            Id = Id,
            PresetName = PresetName,
            PlantCode = PlantCode,
            DivisionCode = DivisionCode,
            ResourceCode = ResourceCode,
            DailyWorkPattern = DailyWorkPattern,
            ResourceQuantity = ResourceQuantity,
            CapaFactor = CapaFactor,
            WorkDate = WorkDate,
            Segment = Segment,
            Added = Added
        };
    }
}
