using System;

namespace SelvoNor.Utilities.Tools
{
    public static class TypeUtils
    {
        /// <summary>
        /// True when <paramref name="type"/> implements the interface <paramref name="interfaceType"/>.
        /// </summary>
        public static bool IsImplementationOfInterface(Type type, Type interfaceType)
        {
            return interfaceType.IsInterface && interfaceType.IsAssignableFrom(type) && type != interfaceType;
        }

        /// <summary>
        /// True when <paramref name="type"/> derives, directly or not, from the class
        /// <paramref name="baseType"/>.
        /// </summary>
        public static bool IsDerivedFrom(Type type, Type baseType)
        {
            return type.IsSubclassOf(baseType);
        }
    }
}
