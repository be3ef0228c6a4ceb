using System.ComponentModel;
using System.Reflection;

namespace SyncPlanLite.util;

/// <summary>
/// 이름으로 공개 속성 값을 읽고 쓴다 (설정의 열 코드 → 작업/자원 속성).
/// </summary>
public static class FieldUtil
{
    private static PropertyInfo FindProperty(object obj, string name)
    {
        if (obj == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        var type = obj.GetType();
        return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
               ?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    }

    /// <summary>
    /// 속성 값. 객체가 null 이거나 그런 속성이 없으면 null.
    /// </summary>
    public static object GetPropValue(this object obj, string name)
    {
        var property = FindProperty(obj, name);
        if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)
        {
            return null;
        }
        return property.GetValue(obj);
    }

    /// <summary>
    /// The value of the first public property whose type is the given type (the sub-object an
    /// entity exposes for that type, e.g. Activity → MfgOrder); null when there is none.
    /// </summary>
    public static object GetPropValue(this object obj, Type type)
    {
        var property = obj?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(p => p.PropertyType.FullName == type?.FullName && p.CanRead && p.GetIndexParameters().Length == 0);
        return property?.GetValue(obj);
    }

    /// <summary>
    /// 속성에 값을 넣는다. 값은 속성 자료형으로 바꾼다 (문자열 → 숫자, 날짜, 열거형 등).
    /// 쓸 수 있는 속성이 없으면 아무것도 하지 않는다.
    /// </summary>
    public static void SetPropValue(this object obj, string name, object value) => SetPropValue(obj, name, value, null);

    /// <summary>
    /// As SetPropValue, with the index values of an indexed property (null for a plain property).
    /// </summary>
    public static void SetPropValue(object obj, string name, object value, object[] index)
    {
        var property = FindProperty(obj, name);
        if (property == null || !property.CanWrite)
        {
            return;
        }
        property.SetValue(obj, ConvertTo(value, property.PropertyType), index);
    }

    private static object ConvertTo(object value, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (value == null || (value is string s && s.Length == 0 && target != typeof(string)))
        {
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }
        if (target.IsInstanceOfType(value))
        {
            return value;
        }
        if (target.IsEnum)
        {
            return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
        }
        if (value is string str)
        {
            var converter = TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromInvariantString(str);
            }
        }
        return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
    }
}
