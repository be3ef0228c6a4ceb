using SyncPlanLite.entity;
using System;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 하나의 Activity 행에서 조회용 컬럼 값을 해석한다.
    /// Activity 자체 속성이 최우선이며, 없으면 ResourceCode로 찾은 자원 마스터의 같은 속성을 쓴다.
    /// </summary>
    public static class ActivityCriterionValue
    {
        /// <summary>
        /// Activity's own value wins; a null own value falls back to the resource found by
        /// ResourceCode, and a missing resource or lookup yields null.
        /// </summary>
        public static object Resolve(Activity activity, string columnName,
                                     Func<string, Resource> findResource)
        {
            if (activity == null)
            {
                return null;
            }
            var own = FieldUtil.GetPropValue(activity, columnName);
            if (own != null)
            {
                return own;
            }
            // A null findResource is tolerated and simply gives no fallback.
            var resource = findResource?.Invoke(activity.ResourceCode);
            return resource != null ? FieldUtil.GetPropValue(resource, columnName) : null;
        }
    }
}
