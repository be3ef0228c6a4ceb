/*
 * Evaluates a condition given as an operator string: blank and notblank test one value, and the
 * six comparisons compare two values as numbers, dates or ordinal strings, after turning DBNull
 * into null.
 */
namespace SyncPlanLite.util;

public class Comparator
{
    public const string Blank = "blank";
    public const string NotBlank = "notblank";

    /// <summary>
    /// Ordinal matching, so case counts: "Blank" is unsupported.
    /// </summary>
    private static readonly HashSet<string> SupportedOperators = new(StringComparer.Ordinal)
    {
        "==", "!=", ">", ">=", "<", "<=", Blank, NotBlank
    };
    
    public static bool Supports(string @operator) => 
        @operator != null && SupportedOperators.Contains(@operator);
    
    public static bool IsUnary(string @operator) =>
        @operator == Blank || @operator == NotBlank;
    
    private static object? NormalizeDbNull(object? value) =>
        value == DBNull.Value ? null : value;
    
    /// <summary>
    /// Decimals are tried before dates, then an ordinal string comparison; null and DBNull fail
    /// every binary operator, even "==".
    /// </summary>
    public static bool Evaluate(object? value1, string @operator, object? value2)
    {
        value1 = NormalizeDbNull(value1);
        value2 = NormalizeDbNull(value2);
        
        switch (@operator)
        {
            case Blank:
                // True for null, DBNull, empty or whitespace-only text.
                return string.IsNullOrWhiteSpace(value1?.ToString());
            case NotBlank:
                return !string.IsNullOrWhiteSpace(value1?.ToString());
        }
        
        // An unsupported operator with a null operand returns false here instead of reaching the
        // exception below.
        if (value1 == null || value2 == null)
            return false;
        
        // Parsing uses the current culture, so the same strings can compare differently on other
        // machines. Numbers are tried first, as short decimals such as "1.5" also parse as dates.
        if (decimal.TryParse(value1.ToString(), out var num1) && 
            decimal.TryParse(value2.ToString(), out var num2))
            return CompareNumbers(num1, @operator, num2);
        
        // Dates are compared by their tick counts, reusing the decimal comparison.
        if (DateTime.TryParse(value1.ToString(), out var date1) && 
            DateTime.TryParse(value2.ToString(), out var date2))
            return CompareNumbers(date1.Ticks, @operator, date2.Ticks);
        
        // Reached only when either side fails both parses; "10" > "9" is true above as numbers but
        // would be false here as ordinal strings.
        return CompareObjects(value1, @operator, value2);
    }
    
    private static bool CompareNumbers(decimal num1, string @operator, decimal num2)
    {
        // Blank and notblank never get here, so only an operator outside the supported set throws.
        return @operator switch
        {
            ">" => num1 > num2,
            "<" => num1 < num2,
            ">=" => num1 >= num2,
            "<=" => num1 <= num2,
            "==" => num1 == num2,
            "!=" => num1 != num2,
            _ => throw new ArgumentException("지원되지 않는 연산자: " + @operator)
        };
    }
    
    /// <summary>
    /// Ordinal order compares character codes, so "Z" sorts before "a".
    /// </summary>
    private static bool CompareObjects(object obj1, string @operator, object obj2)
    {
        var compareResult = string.Compare(obj1.ToString(), obj2.ToString(), StringComparison.Ordinal);
        
        return @operator switch
        {
            ">" => compareResult > 0,
            "<" => compareResult < 0,
            ">=" => compareResult >= 0,
            "<=" => compareResult <= 0,
            "==" => obj1.ToString() == obj2.ToString(),
            "!=" => obj1.ToString() != obj2.ToString(),
            _ => throw new ArgumentException("지원되지 않는 연산자: " + @operator)
        };
    }
}
