/*
 * Compiles the enabled caption color rules once into property-reading delegates, then returns for
 * each activity the Id of the first rule whose value passes Comparator.Evaluate. The constructor
 * orders the rules and drops those with blank or repeated Ids or unreadable fields, logging each
 * one it drops, and ActiveRules mirrors what remains. A rule's Code resolves to one of three
 * reads: an Activity property; Owner.Member on one reference-type Activity property; or, for a
 * bare name missing on Activity, the first such owner in ordinal name order that has it.
 */
using NLog;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 간트 캡션 셀 배경 색상 규칙 평가기.
    /// 설정된 규칙들을 ApplyOrder 순으로 평가해 Activity 1건에 해당하는 색상 키(규칙 Id)를 구한다.
    /// DB를 읽지 않는다.
    /// </summary>
    public class CaptionColorRuleEvaluator
    {
        private static readonly NLog.Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 규칙이 없거나 적용된 규칙이 없는 활동에 쓰는 색상 키.
        /// </summary>
        private const string EmptyKey = " ";

        /// <summary>중첩 속성 경로(Item.Name) 탐색용 — Activity 직속 참조형 속성만 대상.</summary>
        private static readonly PropertyInfo[] NestedEntityProperties =
            typeof(Activity).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 &&
                            p.PropertyType.IsClass && p.PropertyType != typeof(string) &&
                            !typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                .OrderBy(p => p.Name, StringComparer.Ordinal)
                .ToArray();

        /// <summary>
        /// Compiled rules in ascending ApplyOrder; Resolve scans them in this order, so position
        /// decides which rule wins when several match.
        /// </summary>
        private readonly List<CompiledRule> _rules = new List<CompiledRule>();

        /// <summary>
        /// 활성 상태이며 필드를 해석할 수 있는 규칙(Id 있음). ApplyOrder 오름차순.
        /// </summary>
        public IReadOnlyList<CaptionColorRuleInfo> ActiveRules { get; }

        public CaptionColorRuleEvaluator(IEnumerable<CaptionColorRuleInfo> rules)
        {
            var ids = new HashSet<string>(StringComparer.Ordinal);
            // Null input yields no rules; OrderBy is stable, so rules sharing an ApplyOrder keep
            // their input order, and that order also decides which of two duplicate Ids survives.
            var candidates = (rules ?? Enumerable.Empty<CaptionColorRuleInfo>())
                .Where(r => r != null && r.Enabled)
                .OrderBy(r => r.ApplyOrder);
            foreach (var rule in candidates)
            {
                // The Id is claimed before the field is checked, so a rule dropped below for an
                // unknown field still blocks any later rule with the same Id.
                if (string.IsNullOrWhiteSpace(rule.Id) || !ids.Add(rule.Id))
                {
                    _log.Warn($"캡션 색상 규칙의 Id가 비어 있거나 중복되어 건너뜁니다. Id='{rule.Id}'");
                    continue;
                }
                var accessor = CreateAccessor(rule);
                if (accessor == null)
                {
                    _log.Warn($"캡션 색상 규칙 '{rule.Id}'의 대상 필드를 찾을 수 없어 비활성화합니다. " +
                              $"Code='{rule.Code}' (Activity 및 하위 항목에서 찾지 못했습니다)");
                    continue;
                }
                _rules.Add(new CompiledRule(rule, accessor));
            }
            // 규칙 등록 순서가 아니라 실제 적용 순서(ApplyOrder 오름차순)로 노출한다.
            ActiveRules = _rules.Select(r => r.Info).ToList();
        }

        /// <summary>활동에 적용할 규칙 키. 활동이 없거나 일치하는 규칙이 없으면 EmptyKey.</summary>
        public string Resolve(Activity activity)
        {
            if (activity == null)
            {
                return EmptyKey;
            }
            // First match wins: if the rules with ApplyOrder 1 and 2 both match, the first one's
            // Id is returned and the second is never evaluated.
            foreach (var rule in _rules)
            {
                if (rule.Matches(activity))
                {
                    return rule.Info.Id;
                }
            }
            return EmptyKey;
        }

        private static Func<Activity, object> CreateAccessor(CaptionColorRuleInfo rule)
        {
            // Any reflection error, such as an ambiguous case-insensitive property match, disables
            // only this rule instead of failing the whole constructor.
            try
            {
                return CreateAccessorCore(rule.Code);
            }
            catch (Exception ex)
            {
                _log.Warn(ex, $"캡션 색상 규칙 '{rule.Id}'의 대상 필드 해석에 실패했습니다.");
                return null;
            }
        }

        private static Func<Activity, object> CreateAccessorCore(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return null;
            }
            var path = code.Trim();
            var firstDot = path.IndexOf('.');
            // Only the first dot splits: "Item.Name" reads Name through the Item property, while
            // "Item.Sub.Name" looks for a member literally named "Sub.Name" and finds none. A
            // leading dot gives index 0 and falls through to the lookups below, which also find
            // nothing.
            if (firstDot > 0)
            {
                // Owner.Member 는 앞쪽을 명시한 형태이므로 그 소유자 하나만 본다.
                return CreateNestedAccessor(FindProperty(typeof(Activity), path.Substring(0, firstDot)),
                                            path.Substring(firstDot + 1));
            }
            // Surrounding spaces and letter case in Code do not matter, because the path is
            // trimmed and FindProperty ignores case.
            var direct = FindProperty(typeof(Activity), path);
            if (direct != null)
            {
                return activity => direct.GetValue(activity);
            }
            // Activity에 없는 짧은 이름이면 하위 엔터티(이름순) 중 그 속성을 가진 첫 소유자를 쓴다.
            return NestedEntityProperties
                .Select(owner => CreateNestedAccessor(owner, path))
                .FirstOrDefault(accessor => accessor != null);
        }

        /// <summary>
        /// Returns null when the owner or the member is missing, so the bare-name search can try
        /// the next owner. The built delegate yields null instead of throwing when an activity's
        /// owner value is null.
        /// </summary>
        private static Func<Activity, object> CreateNestedAccessor(PropertyInfo owner, string memberName)
        {
            if (owner == null)
            {
                return null;
            }
            var member = FindProperty(owner.PropertyType, memberName);
            if (member == null)
            {
                return null;
            }
            return activity =>
            {
                var target = owner.GetValue(activity);
                return target == null ? null : member.GetValue(target);
            };
        }

        /// <summary>
        /// Rejects write-only and indexed properties, so every accessor built from the result can
        /// be invoked without index arguments.
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null || !property.CanRead || property.GetIndexParameters().Length > 0
                       ? null
                       : property;
        }

        private class CompiledRule
        {
            private readonly Func<Activity, object> _accessor;
            /// <summary>
            /// Lets a rule that keeps failing log only its first exception.
            /// </summary>
            private bool _warned;

            public CaptionColorRuleInfo Info { get; }

            public CompiledRule(CaptionColorRuleInfo info, Func<Activity, object> accessor)
            {
                Info = info;
                _accessor = accessor;
            }

            public bool Matches(Activity activity)
            {
                try
                {
                    return Comparator.Evaluate(_accessor(activity), Info.Operator, Info.Value);
                }
                catch (Exception ex)
                {
                    if (!_warned)
                    {
                        _warned = true;
                        _log.Warn(ex, $"캡션 색상 규칙 '{Info.Id}' 평가 중 오류가 발생했습니다. 이후 이 규칙은 일치하지 않은 것으로 처리합니다.");
                    }
                    // A failure counts as no match, so Resolve goes on to the next rule.
                    return false;
                }
            }
        }
    }
}
