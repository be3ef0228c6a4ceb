/*
 * Holds one manufacturing order: codes, dates, quantities, ten free-text attributes and its own
 * change flags on top of the Added/Updated/Removed flags from PersistableObject. Most methods are
 * plain accessors. Clone and CopyFrom copy state between orders, and CopyFrom converts release,
 * start and end dates through an optional TimeConvert. A counter shared by every instance stamps
 * MoFixedUpdatedSeq each time MarkMoFixedUpdated runs, and EnsureMoFixedSequenceAtLeast raises
 * that counter to a value seen elsewhere so later stamps stay larger. GetMoAttr maps an
 * underscore-separated name onto a string property by reflection and reads it as a decimal.
 */
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;

namespace SyncPlanLite.entity;

[Serializable]
public class MfgOrder : PersistableObject
{
    /// <summary>
    /// Shared by all orders and threads, and changed only through Interlocked calls, so stamps
    /// handed out by MarkMoFixedUpdated are unique and increasing within the process.
    /// </summary>
    private static long _moFixedSequence;

    public long Id { get; set; }
    public string MoCode { get; set; } = string.Empty;
    public string DemandCode { get; set; }
    public int DemandType { get; set; }
    public string ProductVer { get; set; } = string.Empty;
    public DateTime? ReleaseDate { get; set; }
    public DateTime? DueDate { get; set; }
    public int Priority { get; set; }
    public int? OperationStatus { get; set; }
    public string ResourceCode { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public decimal OriginQuantity { get; set; }
    public decimal Quantity { get; set; }
    public decimal MakeQuantity { get; set; }
    public bool InScope { get; set; }
    public string Description { get; set; }
    public string MoAttr01 { get; set; }
    public string MoAttr02 { get; set; }
    public string MoAttr03 { get; set; }
    public string MoAttr04 { get; set; }
    public string MoAttr05 { get; set; }
    public string MoAttr06 { get; set; }
    public string MoAttr07 { get; set; }
    public string MoAttr08 { get; set; }
    public string MoAttr09 { get; set; }
    public string MoAttr10 { get; set; }
    public string CustomerCode { get; set; }
    public decimal Progress { get; set; }
    public int OrderSeq { get; set; }
    /// <summary>
    /// New orders start with 1 here rather than 0; Clone and CopyFrom carry the current value
    /// across.
    /// </summary>
    public int IsDelay { get; set; } = 1;
    public bool MoUpdated { get; set; }
    public bool MoAdded { get; set; }
    public bool MoQuantityUpdated { get; set; }
    /// <summary>
    /// Stays 0 until MarkMoFixedUpdated runs; between two orders, the larger value was marked
    /// later.
    /// </summary>
    public long MoFixedUpdatedSeq { get; set; }

    /// <summary>
    /// Returns object, so callers must cast. Only the properties declared here are copied; the
    /// inherited Added, Updated, Removed and IsRefresh flags start as false on the clone.
    /// </summary>
    public object Clone()
    {
        return new MfgOrder
        {
            Id = Id,
            MoCode = MoCode,
            DemandCode = DemandCode,
            DemandType = DemandType,
            ReleaseDate = ReleaseDate,
            DueDate = DueDate,
            ProductVer = ProductVer,
            Priority = Priority,
            OperationStatus = OperationStatus,
            ResourceCode = ResourceCode,
            StartDate = StartDate,
            EndDate = EndDate,
            OriginQuantity = OriginQuantity,
            Quantity = Quantity,
            MakeQuantity = MakeQuantity,
            InScope = InScope,
            Description = Description,
            MoAttr01 = MoAttr01,
            MoAttr02 = MoAttr02,
            MoAttr03 = MoAttr03,
            MoAttr04 = MoAttr04,
            MoAttr05 = MoAttr05,
            MoAttr06 = MoAttr06,
            MoAttr07 = MoAttr07,
            MoAttr08 = MoAttr08,
            MoAttr09 = MoAttr09,
            MoAttr10 = MoAttr10,
            CustomerCode = CustomerCode,
            Progress = Progress,
            OrderSeq = OrderSeq,
            IsDelay = IsDelay,
            MoUpdated = MoUpdated,
            MoAdded = MoAdded,
            MoQuantityUpdated = MoQuantityUpdated,
            MoFixedUpdatedSeq = MoFixedUpdatedSeq
        };
    }

    public string GetDescription()
    {
        return Description;
    }

    public void SetDueDate(DateTime? dueDate)
    {
        DueDate = dueDate;
    }

    public void SetReleaseDate(DateTime? releaseDate)
    {
        ReleaseDate = releaseDate;
    }

    public void SetStartDate(DateTime? startDate)
    {
        StartDate = startDate;
    }

    public void SetProgress(decimal progress)
    {
        Progress = progress;
    }

    public void SetInScope(bool inScope)
    {
        InScope = inScope;
    }

    public void SetDemandType(int demandType)
    {
        DemandType = demandType;
    }

    public void SetPriority(int priority)
    {
        Priority = priority;
    }

    public void SetDemandCode(string demandCode)
    {
        DemandCode = demandCode;
    }

    public void SetCustomerCode(string customerCode)
    {
        CustomerCode = customerCode;
    }

    public void SetIsDelay(int earlyComplete)
    {
        IsDelay = earlyComplete;
    }

    public DateTime? GetDueDate()
    {
        return DueDate;
    }

    public int GetIsDelay()
    {
        return IsDelay;
    }

    public decimal GetProgress()
    {
        return Progress;
    }

    public string GetDemandCode()
    {
        // The DemandCode property itself may hold null; this getter turns null into an empty
        // string, and so does GetCustomerCode.
        return DemandCode ?? string.Empty;
    }

    public string GetCustomerCode()
    {
        return CustomerCode ?? string.Empty;
    }


    public void SetDescription(string description)
    {
        Description = description;
    }

    public void SetMoUpdated(bool moUpdated)
    {
        MoUpdated = moUpdated;
    }

    public bool GetMoUpdated()
    {
        return MoUpdated;
    }

    public void SetMoQuantityUpdated(bool moQuantityUpdated)
    {
        MoQuantityUpdated = moQuantityUpdated;
    }

    public void MarkMoFixedUpdated()
    {
        // Increment returns the new value, so the first order marked gets 1. Two threads marking
        // at once still receive different numbers.
        MoFixedUpdatedSeq = Interlocked.Increment(ref _moFixedSequence);
    }

    /// <summary>
    /// Raises the shared counter to at least observedSeq and never lowers it. Example: counter 5,
    /// observedSeq 8: the counter becomes 8, so the next mark yields 9. If the counter is already 8
    /// or more, nothing changes.
    /// </summary>
    public static void EnsureMoFixedSequenceAtLeast(long observedSeq)
    {
        var observed = Interlocked.Read(ref _moFixedSequence);
        while (observed < observedSeq)
        {
            // Writes observedSeq only if the counter still holds the value read. If another thread
            // moved it first, say from 5 to 6, the exchange returns 6 and the loop checks again
            // with that value.
            var updated = Interlocked.CompareExchange(ref _moFixedSequence, observedSeq, observed);
            if (updated == observed)
            {
                return;
            }

            observed = updated;
        }
    }

    public long GetMoFixedUpdatedSeq()
    {
        return MoFixedUpdatedSeq;
    }

    public bool GetMoAdded()
    {
        return MoAdded;
    }

    public int GetDemandType()
    {
        return DemandType;
    }

    public DateTime? GetReleaseDate()
    {
        return ReleaseDate;
    }

    public DateTime? GetStartDate()
    {
        return StartDate;
    }

    public int GetPriority()
    {
        return Priority;
    }

    public bool GetInScope()
    {
        return InScope;
    }

    public bool GetMoQuantityUpdated()
    {
        return MoQuantityUpdated;
    }

    public void SetMoAdded(bool moAdded)
    {
        MoAdded = moAdded;
    }
    /// <summary>
    /// Returns zero when the name is null or empty, when no property matches, when the property is
    /// not a string, when its value is null or empty, and when the text does not parse as a
    /// decimal.
    /// </summary>
    public decimal GetMoAttr(String planGuideGuideFactorAttr) {
        if (string.IsNullOrEmpty(planGuideGuideFactorAttr))
        {
            return decimal.Zero;
        }

        var field = planGuideGuideFactorAttr;
        // Example: "MO_ATTR_01" splits into "MO", "ATTR" and "01", which join as "MOAttr01". The
        // case-insensitive lookup then finds MoAttr01. Empty segments, as from "A__B", are
        // skipped, and a name without underscores is used as it is.
        if (field.Contains('_'))
        {
            var parts = field.Split('_');
            field = parts[0];
            for (var i = 1; i < parts.Length; i++)
            {
                if (!string.IsNullOrEmpty(parts[i]))
                {
                    field += char.ToUpper(parts[i][0]) + parts[i][1..].ToLower();
                }
            }
        }

        var property = this.GetType().GetProperty(field, System.Reflection.BindingFlags.Public |
                                                         System.Reflection.BindingFlags.Instance |
                                                         System.Reflection.BindingFlags.IgnoreCase);

        if (property == null)
        {
            return decimal.Zero;
        }

        // Non-string properties such as Priority or Quantity return zero even when they hold a
        // number.
        if (property.PropertyType != typeof(string))
        {
            return decimal.Zero;
        }

        var value = (string?)property.GetValue(this);
        // TryParse uses the current culture, so the decimal separator it accepts depends on the
        // thread's culture.
        if (!string.IsNullOrEmpty(value) && decimal.TryParse(value, out var result))
        {
            return result;
        }

        return decimal.Zero;

    }

    /// <summary>
    /// Copies the business fields from mfgOrder, which must not be null. Id, MoUpdated, MoAdded,
    /// MoQuantityUpdated and MoFixedUpdatedSeq keep this order's own values.
    /// </summary>
    public void CopyFrom(MfgOrder mfgOrder, TimeConvert timeConvert)
    {

        MoCode = mfgOrder.MoCode;
        DemandCode = mfgOrder.DemandCode;
        DemandType = mfgOrder.DemandType;
        ProductVer = mfgOrder.ProductVer;
        Priority = mfgOrder.Priority;
        OperationStatus = mfgOrder.OperationStatus;
        ResourceCode = mfgOrder.ResourceCode;
        OriginQuantity = mfgOrder.OriginQuantity;
        Quantity = mfgOrder.Quantity;
        MakeQuantity = mfgOrder.MakeQuantity;
        InScope = mfgOrder.InScope;
        Description = mfgOrder.Description;
        CustomerCode = mfgOrder.CustomerCode;
        Progress = mfgOrder.Progress;
        OrderSeq = mfgOrder.OrderSeq;
        IsDelay = mfgOrder.IsDelay;
        MoAttr01 = mfgOrder.MoAttr01;
        MoAttr02 = mfgOrder.MoAttr02;
        MoAttr03 = mfgOrder.MoAttr03;
        MoAttr04 = mfgOrder.MoAttr04;
        MoAttr05 = mfgOrder.MoAttr05;
        MoAttr06 = mfgOrder.MoAttr06;
        MoAttr07 = mfgOrder.MoAttr07;
        MoAttr08 = mfgOrder.MoAttr08;
        MoAttr09 = mfgOrder.MoAttr09;
        MoAttr10 = mfgOrder.MoAttr10;
        // Unlike the three dates below, DueDate is copied without conversion.
        DueDate = mfgOrder.DueDate;
        // With no timeConvert, or when the conversion yields null, the source date is copied
        // unchanged.
        ReleaseDate = timeConvert?.ToLocalDateTime(mfgOrder.ReleaseDate) ?? mfgOrder.ReleaseDate;
        StartDate = timeConvert?.ToLocalDateTime(mfgOrder.StartDate) ?? mfgOrder.StartDate;
        EndDate = timeConvert?.ToLocalDateTime(mfgOrder.EndDate) ?? mfgOrder.EndDate;
    }
    
    public void SetMoCode(string moCode)
    {
        MoCode = moCode;
    }

    /// <summary>
    /// Sets MoUpdated only when the activity's version differs, so repeating a call with the same
    /// version adds no change. The flag is never cleared here.
    /// </summary>
    public void UpdateProductVersion(Activity editActivity)
    {
        var newVersion = editActivity.GetProductVer();
        if (ProductVer != newVersion)
        {
            ProductVer = newVersion;
            MoUpdated = true;
        }
    }
}
