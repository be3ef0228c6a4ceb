/*
 * Builds a new T through its parameterless constructor and copies each public source property
 * value onto the public property of T that has the same name.
 */
using System;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 같은 이름의 속성 값을 복사해 다른 클래스로 변환
    /// </summary>
    public static class Cast
    {
        /// <summary>
        /// Cast Class From To
        /// </summary>
        public static object ToClass<T>(object from)
        {
            var targetType = typeof(T);
            // from must not be null, because calling GetType on it would throw.
            var sourceProperties = from.GetType().GetProperties();
            object result = Activator.CreateInstance(targetType);
            foreach (var property in sourceProperties)
            {
                var targetProperty = targetType.GetProperty(property.Name);
                if (targetProperty != null)
                {
                    var value = property.GetValue(from);
                    // SetValue throws if the value's type does not fit the target property or the
                    // property has no setter.
                    targetProperty.SetValue(result, value);
                }
            }

            return result != null ? result : new object();
        }
    }
}
