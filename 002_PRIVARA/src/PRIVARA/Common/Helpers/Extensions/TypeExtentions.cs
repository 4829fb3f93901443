/*
 * Walks a type's base-class chain to find a given generic definition and reports the type
 * arguments of the matching closed type.
 */
using System;

namespace PRIVARA.Common.Helpers.Extensions
{
    public static class TypeExtentions
    {
        public static bool IsSubclassOfGenericType(this Type typeToCheck, Type genericType, out Type[] genericArguments) {
            // Only base classes are visited, never interfaces, and the walk stops before object,
            // so passing typeof(object) as genericType returns false.
            for (; typeToCheck != null && typeToCheck != typeof(object); typeToCheck = typeToCheck.BaseType)
            {
                // Comparing definitions lets List<int> match typeof(List<>) with arguments {int};
                // a non-generic genericType can match the type itself or one of its base classes.
                var baseType = typeToCheck.IsGenericType ? typeToCheck.GetGenericTypeDefinition() : typeToCheck;
                if (genericType == baseType)
                {
                    genericArguments = typeToCheck.GetGenericArguments();
                    return true;
                }
            }
            genericArguments = null;
            return false;
        }
    }
}
