using System;
using System.Linq;
using System.Reflection;

namespace SyncPlanLite.util
{
    public static class MethodUtil
    {

        /////////////////////
        // INVOKE
        // 동적으로 클래스 객체를 생성하고 메소드를 실행 (static 서명 포함)
        ////////////////////
        public static object InvokeMethod(Type type, string methodName, BindingFlags bindingFlags, object[] constructorParams = null, object[] methodParams = null)
        {
            // The instance is created before the method lookup, so a missing method still runs the
            // constructor; for a static method the instance is simply ignored by Invoke.
            object instance =  Activator.CreateInstance(type, constructorParams);

            MethodInfo methodInfo = type.GetMethod(methodName, bindingFlags);

            if (methodInfo == null)
            {
                // A missing method returns the string "NoMethod" rather than null, so callers must
                // compare against that string to tell it apart from a real result.
                return "NoMethod";
            }

            return methodInfo.Invoke(instance, methodParams);
        }

        /// <summary>
        /// 객체의 멤버 메소드 (오버로드 아닌 단일 건)
        /// </summary>
        public static object InvokeMethod(this object src, string methodName, BindingFlags bindingFlags, params object[] methodParams)
        {
            MethodInfo methodInfo = src.GetType().GetMethod(methodName, bindingFlags);

            if (methodInfo == null)
            {
                return "NoMethod";
            }

            return methodInfo.Invoke(src, methodParams);
        }

        /// <summary>
        /// 객체의 멤버 메소드 (오버로드 포함 다중 건)
        /// </summary>
        public static object InvokeMethod(object src, string methodName, BindingFlags bindingFlags, Type[] types, object[] methodParams = null)
        {
            // Passing the parameter types picks one overload; the shorter overload throws
            // AmbiguousMatchException when several share the name.
            MethodInfo methodInfo = src.GetType().GetMethod(methodName, bindingFlags, null, types, null);

            if (methodInfo == null)
            {
                return "NoMethod";
            }

            return methodInfo.Invoke(src, methodParams);
        }

        /// <summary>
        /// 인자가 없는 메소드 중 반환 타입이 일치하는 메소드 매칭 실행 메소드
        /// </summary>
        public static object InvokeMethod(this object src, Type returnType)
        {
            return src.GetType()
                .GetMethods()
                .Where(m => m.ReturnType.FullName == returnType?.FullName) 
                .Where(m => m.GetParameters().Length == 0)              
                .FirstOrDefault()    
                ?.Invoke(src, null) ?? null;
        }


        /// <summary>
        /// 상속 클래스에서 상위 클래스의 숨겨진 메소드를 동적 호출. 예외 클래스나 유틸에서 특정 호출 시 처리
        /// </summary>
        public static object InvokePrivateMethod(object src, string methodName, object[] methodParams = null)
        {
            // Only the direct base type is searched; a private method declared further up the
            // hierarchy is not found.
            Type baseType = src.GetType().BaseType;

            if (baseType == null)
            {
                return "NoMethod";
            }

            MethodInfo methodInfo = baseType.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);

            if (methodInfo == null)
            {
                return "NoMethod";
            }

            return methodInfo.Invoke(src, methodParams);
        }


        /// <summary>
        /// 메모리 매핑이나 데이터베이스 매핑을 위해 제너릭을 처리해야 하는 경우.
        /// 이 것이 필요 할 정도의 복잡성이면 Class나 struct로 Mapper 패턴을 구현하기를 권장드립니다.
        /// 리플렉션을 통한 실행이 조금 느리기는 하지만 미리 캐싱을 해 주는 방법으로 보완을 할 수 있습니다.
        /// </summary>
        public static object InvokeGenericMethod(object src, string methodName, Type type, params object[] methodParams)
        {
            // Lookup without binding flags sees only public methods and throws
            // AmbiguousMatchException if the name is overloaded.
            MethodInfo methodInfo = src.GetType().GetMethod(methodName);

            if (methodInfo != null)
            {
                // MakeGenericMethod throws if the found method is not a generic definition with
                // exactly one type parameter.
                return methodInfo.MakeGenericMethod(type)
                    .Invoke(src, methodParams);
            }
            return "NoMethod";
        }


    }
}
