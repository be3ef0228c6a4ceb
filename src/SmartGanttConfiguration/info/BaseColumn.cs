/*
 * Holds the shared column description: code, display name, type name, format and class name.
 * Static helpers map the type name to a TypeCode or a CLR type and find columns by code. Lookups
 * compare Code with case-sensitive string equality and skip null entries.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// 설정에 적힌 열 정보의 공통 부분 (코드, 이름, 자료형, 표시 형식).
/// </summary>
public class BaseColumn
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; }
    public string Type { get; set; } = "String";
    public string Format { get; set; }
    public string ClassName { get; set; }

    /// <summary>
    /// 표시 이름 키. 이름이 없으면 코드.
    /// </summary>
    public virtual string GetName() => string.IsNullOrEmpty(Name) ? Code : Name;

    public TypeCode GetColumnTypeCode() => ToTypeCode(Type);

    public Type GetColumnType() => ToType(Type);

    /// <summary>
    /// Only the listed spellings match, so "INT" or "integer" fall through to String, and so does a
    /// null type.
    /// </summary>
    public static TypeCode ToTypeCode(string type) => type switch
    {
        "Int" or "Int32" or "int" => TypeCode.Int32,
        "Long" or "Int64" or "long" => TypeCode.Int64,
        "Double" or "double" => TypeCode.Double,
        "Decimal" or "decimal" => TypeCode.Decimal,
        "Boolean" or "Bool" or "bool" => TypeCode.Boolean,
        "DateTime" or "Date" => TypeCode.DateTime,
        _ => TypeCode.String
    };

    /// <summary>
    /// Goes through ToTypeCode so the two mappings stay in step; any unknown name gives
    /// typeof(string).
    /// </summary>
    public static Type ToType(string type) => ToTypeCode(type) switch
    {
        TypeCode.Int32 => typeof(int),
        TypeCode.Int64 => typeof(long),
        TypeCode.Double => typeof(double),
        TypeCode.Decimal => typeof(decimal),
        TypeCode.Boolean => typeof(bool),
        TypeCode.DateTime => typeof(DateTime),
        _ => typeof(string)
    };

    /// <summary>
    /// 코드가 같은 열의 위치. 없으면 -1.
    /// </summary>
    public static int FindIndex<T>(IEnumerable<T> columns, string code) where T : BaseColumn
    {
        if (columns == null)
        {
            return -1;
        }
        // The index also counts null entries, so the result is a position in the original
        // sequence. For example, [null, A, B] searched for "B" returns 2.
        int index = 0;
        foreach (var column in columns)
        {
            if (column != null && column.Code == code)
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    public static bool Exist<T>(IEnumerable<T> columns, string code) where T : BaseColumn => FindIndex(columns, code) >= 0;

    /// <summary>
    /// Returns the same first match that FindIndex locates, and null for a null sequence or when
    /// nothing matches.
    /// </summary>
    public static T Find<T>(IEnumerable<T> columns, string code) where T : BaseColumn
        => columns?.FirstOrDefault(c => c != null && c.Code == code);
}
