/*
 * Planning guide for a scenario version. It pairs item and resource attribute/value filters with a
 * time window and a guide factor attribute, value and type. It can be built empty or from an
 * SPP_PLAN_GUIDE record, and GetPrefix gives the lowercased first segment of the factor attribute.
 */
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.entity;
[Serializable]
public class PlanGuide : PersistableObject
{
    public string ScenarioName { get; set; } = string.Empty;
    public string ScenarioVersion { get; set; } = string.Empty;
    public string GuideCode { get; set; } = string.Empty;
    public string OperationCode { get; set; } = string.Empty;
    public PlanGuide()
    {
    }

    /// <summary>
    /// Copies the record's columns one to one, with ID going to Id. The inherited change flags stay
    /// false, so a guide built here counts as unmodified.
    /// </summary>
    public PlanGuide(SPP_PLAN_GUIDE sppPlanGuide)
    {
        Id = sppPlanGuide.ID;
        ScenarioName = sppPlanGuide.SCENARIO_NAME;
        ScenarioVersion = sppPlanGuide.SCENARIO_VERSION;
        GuideCode = sppPlanGuide.GUIDE_CODE;
        ItemAttr = sppPlanGuide.ITEM_ATTR;
        ItemValue = sppPlanGuide.ITEM_VALUE;
        OperationCode = sppPlanGuide.OPERATION_CODE;
        ResourceAttr = sppPlanGuide.RESOURCE_ATTR;
        ResourceValue = sppPlanGuide.RESOURCE_VALUE;
        StartTime = sppPlanGuide.START_TIME;
        EndTime = sppPlanGuide.END_TIME;
        GuideFactorAttr = sppPlanGuide.GUIDE_FACTOR_ATTR;
        GuideValue = sppPlanGuide.GUIDE_VALUE;
        GuideType = sppPlanGuide.GUIDE_TYPE;
        Creator = sppPlanGuide.CREATOR;
        CreatedAt = sppPlanGuide.CREATED_AT;
        Updater = sppPlanGuide.UPDATER;
        UpdatedAt = sppPlanGuide.UPDATED_AT;
    }

    public long Id { get; set; }
    public string? ItemAttr { get; set; }
    public string? ItemValue { get; set; }
    public string? ResourceAttr { get; set; }
    public string? ResourceValue { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public string? GuideFactorAttr { get; set; }
    public decimal? GuideValue { get; set; }
    public string GuideType { get; set; }
    public string Creator { get; set; }
    public DateTime? CreatedAt { get; set; }
    public string Updater { get; set; }
    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    /// Example: "MO_ATTR_01" gives "mo". A name without underscores is returned whole in lower
    /// case, and a null or empty attribute gives "".
    /// </summary>
    public string GetPrefix()
    {
        if (string.IsNullOrEmpty(GuideFactorAttr))
        {
            return "";
        }

        var parts = GuideFactorAttr.Split('_');

        if (parts.Length == 0)
        {
            return "";
        }

        return parts[0].ToLower();
    }
}
