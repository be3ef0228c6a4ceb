/*
 * Models a planning scenario together with one selected version of it. Header fields (site,
 * module, segment, final and published flags) and version fields (version, status, access right
 * and their timestamps) can be filled separately. Each half is built from its own database row by
 * a From overload, and AddScenarioVersion copies a version-only object's fields onto a header
 * object. A scenario's identity is the pair Name and Version, which is what IsEmpty, both Equals
 * overloads and GetLabel rely on.
 */
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class Scenario
    {
        public string Name { get; set; } = string.Empty;
        public string SiteName { get; set; }
        public string ModuleName { get; set; }
        public string Description { get; set; }
        public string Segment { get; set; }
        public bool? IsFinal { get; set; }
        public bool? IsPublished { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

        // 컨트롤 전용
        public string Version { get; set; } = string.Empty;
        public string VersionDescription { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string AccessRight { get; set; } = string.Empty;
        public DateTime? VersionCreatedAt { get; set; }
        public DateTime? VersionUpdatedAt { get; set; }

        /// <summary>
        /// These defaults are taken when the object is created, so a new scenario spans from now to
        /// 30 days later.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.Now;
        public DateTime TimeScaleStartTime { get; set; } = DateTime.Now;
        public DateTime EndTime { get; set; } = DateTime.Now.AddDays(30);

        public Scenario()
        {

        }

        public Scenario(string name, string siteName, string moduleName, string description, string segment, bool? isFinal, bool? isPublished, DateTime? createdAt, DateTime? updatedAt)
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

        /// <summary>
        /// Builds a version-side scenario. Name and segment replace the defaults only when they are
        /// non-empty, so if they are omitted, Name stays empty text and Segment stays null.
        /// </summary>
        public Scenario(string version, string versionDescription, string status, DateTime? versionCreatedAt, DateTime? versionUpdatedAt, string name = "", string segment = "")
        {
            Version = version;
            VersionDescription = versionDescription;
            Status = status;
            VersionCreatedAt = versionCreatedAt;
            VersionUpdatedAt = versionUpdatedAt;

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
        /// Returns true when either half of the identity is blank, so a header that has no version
        /// attached counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Version));
        }

        public bool Equals(string scenarioName, string scenarioVersion)
        {
            return (Name == scenarioName && Version == scenarioVersion);
        }

        /// <summary>
        /// Compares only Name and Version, using ordinal string equality. Fields such as SiteName
        /// or the timestamps play no part.
        /// </summary>
        public bool Equals(Scenario scenario)
        {
            return (Name == scenario.Name && Version == scenario.Version);
        }

        /// <summary>
        /// For example, Name "Plan A" with Version "3" gives "Plan A / 3".
        /// </summary>
        public string GetLabel()
        {
            return $"{Name} / {Version}";
        }

        /// <summary>
        /// A null IS_FINAL becomes false, and a missing timestamp becomes the current UTC time.
        /// ToLocalTime then converts each value, treating a stored value of Unspecified kind as
        /// UTC.
        /// </summary>
        public static Scenario From(CM_SCENARIO scenario)
        {
            return new Scenario()
            {
                Name = scenario.NAME,
                SiteName = scenario.SITE_NAME,
                ModuleName = scenario.MODULE_NAME,
                Description = scenario.DESCRIPTION,
                Segment = scenario.SEGMENT,
                IsFinal = scenario.IS_FINAL ?? false,
                IsPublished = scenario.IS_PUBLISHED,
                CreatedAt = (scenario.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                UpdatedAt = (scenario.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime(),
            };
        }

        /// <summary>
        /// Fills only the version fields and leaves the header fields at their defaults, ready to
        /// be merged through AddScenarioVersion.
        /// </summary>
        public static Scenario From(CM_SCENARIO_VERSION scenario)
        {
            return new Scenario()
            {
                Version = scenario.VERSION,
                VersionDescription = scenario.DESCRIPTION,
                Status = scenario.STATUS,
                VersionCreatedAt = (scenario.CREATED_AT ?? DateTime.UtcNow).ToLocalTime(),
                VersionUpdatedAt = (scenario.UPDATED_AT ?? DateTime.UtcNow).ToLocalTime(),
            };
        }

        /// <summary>
        /// Overwrites this scenario's version fields and AccessRight with the given object's
        /// values. The header fields are left as they are.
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
}
