/*
 * Holds a planning scenario together with one of its versions, identified by the pair of Name and
 * Version. One constructor fills the scenario-level fields and the other the version-level ones.
 * The From factories build each kind from its database row and convert stored times to local time.
 * AddScenarioVersion copies a version-only instance's fields onto a scenario-level one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.entity;

[Serializable]
public class Scenario
{
    public string Name { get; set; } = string.Empty;
    public string? SiteName { get; set; }
    public string? ModuleName { get; set; }
    public string? Description { get; set; }
    public string? Segment { get; set; }
    public bool? IsFinal { get; set; }
    public bool? IsPublished { get; set; }

    public DateTime? CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }

    public string Version { get; set; } = string.Empty;
    public string? VersionDescription { get; set; } = string.Empty;
    public string? Status { get; set; } = string.Empty;

    public DateTime? VersionCreatedAt { get; set; }
    public DateTime? VersionUpdatedAt { get; set; }

    public string? AccessRight { get; set; } = string.Empty;

    /// <summary>
    /// Each instance reads the clock when created, so a new Scenario spans thirty days from that
    /// moment unless set otherwise.
    /// </summary>
    public DateTime StartTime { get; set; } = DateTime.Now;
    public DateTime TimeScaleStartTime { get; set; } = DateTime.Now;
    public DateTime EndTime { get; set; } = DateTime.Now.AddDays(30);

    public Scenario() { }

    public Scenario(
        string name,
        string siteName,
        string moduleName,
        string? description,
        string? segment,
        bool? isFinal,
        bool? isPublished,
        DateTime? createdAt,
        DateTime? updatedAt)
    {
        Name = name;
        SiteName = siteName;
        ModuleName = moduleName;
        Description = description;
        Segment = segment;
        IsFinal = isFinal;
        IsPublished = isPublished;
        CreatedAt = createdAt;
        UpdatedAt = updatedAt;
    }

    public Scenario(
        string version,
        string versionDescription,
        string status,
        DateTime? versionCreatedAt,
        DateTime? versionUpdatedAt,
        string name = "",
        string segment = "")
    {
        Version = version;
        VersionDescription = versionDescription;
        Status = status;
        VersionCreatedAt = versionCreatedAt;
        VersionUpdatedAt = versionUpdatedAt;
        // Name and segment overwrite the defaults only when non-empty, so a version built by From
        // keeps Name empty and Segment null.
        if (!string.IsNullOrEmpty(name))
        {
            Name = name;
        }

        if (!string.IsNullOrEmpty(segment))
        {
            Segment = segment;
        }
    }

    /// <summary>
    /// True when either half of the identity is blank or whitespace, as for a scenario-level
    /// instance that has no version yet.
    /// </summary>
    public bool IsEmpty()
    {
        return string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Version);
    }

    /// <summary>
    /// Compares Name and Version only; neither overload overrides object.Equals, so == and default
    /// collection lookups still compare references.
    /// </summary>
    public bool Equals(string scenarioName, string scenarioVersion)
    {
        return Name == scenarioName && Version == scenarioVersion;
    }

    /// <summary>
    /// The argument must not be null, because its Name and Version are read directly.
    /// </summary>
    public bool Equals(Scenario scenario)
    {
        return Name == scenario.Name && Version == scenario.Version;
    }

    /// <summary>
    /// Example: Name "Plan" and Version "2" give "Plan / 2".
    /// </summary>
    public string GetLabel()
    {
        return $"{Name} / {Version}";
    }

    public static Scenario From(CM_SCENARIO scenario)
    {
        // A null IS_FINAL becomes false while IS_PUBLISHED stays nullable; a missing timestamp
        // becomes the current UTC time, and every timestamp then goes through ToLocalTime, which
        // treats an unspecified-kind value as UTC.
        return new(scenario.NAME,
                   scenario.SITE_NAME,
                   scenario.MODULE_NAME,
                   scenario.DESCRIPTION,
                   scenario.SEGMENT,
                   scenario.IS_FINAL ?? false,
                   scenario.IS_PUBLISHED,
                   (scenario.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                   (scenario.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime());
    }

    public static Scenario From(CM_SCENARIO_VERSION scenario)
    {
        // Name is left empty, so IsEmpty is true for the result until a name is set.
        return new(scenario.VERSION,
                   scenario.DESCRIPTION,
                   scenario.STATUS,
                   (scenario.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                   (scenario.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime());
    }

    /// <summary>
    /// Copies the version half, AccessRight included, from another instance; name, site, module and
    /// the scenario-level times are kept.
    /// </summary>
    public void AddScenarioVersion(Scenario SCENARIO_VERSION)
    {
        Version = SCENARIO_VERSION.Version;
        VersionDescription = SCENARIO_VERSION.VersionDescription;
        Status = SCENARIO_VERSION.Status;
        VersionCreatedAt = SCENARIO_VERSION.VersionCreatedAt;
        VersionUpdatedAt = SCENARIO_VERSION.VersionUpdatedAt;
        AccessRight = SCENARIO_VERSION.AccessRight;
    }

    public void UpdateIsFinal(bool isFinal)
    {
        IsFinal = isFinal;
    }

    public void UpdateIsPublished(bool isPublished)
    {
        IsPublished = isPublished;
    }
}
