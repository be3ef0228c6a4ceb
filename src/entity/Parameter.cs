/*
 * Configuration entry with code, name, value, type and description, plus Apply and Display flags
 * and the inherited change flags.
 */
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.entity;

[Serializable]
public class Parameter : PersistableObject
{
    public long Id { get; set; }
    public string ParamCode { get; set; } = string.Empty;
    public string ParamName { get; set; }
    public string ParamValue { get; set; }
    public string ParamType { get; set; }
    public string ParamDesc { get; set; }
    public bool Apply { get; set; }
    public bool Display { get; set; }
}
