using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using IRConfigurator.Omni;

namespace IRConfigurator.Data
{
    /// <summary>
    /// Lets a menu file name only the types a menu file is made of, so opening a file never builds
    /// an object of any other type.
    /// </summary>
    public class MenuFileBinder : SerializationBinder
    {
        private static readonly Type[] menuTypes = { typeof(MenuFile<>), typeof(OmniMenuFile),
            typeof(OmniMenuItem), typeof(ProntoMenuItem), typeof(List<>), typeof(byte), typeof(string) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsMenuType(type))
                throw new SerializationException(typeName);
            return type;
        }

        private static bool IsMenuType(Type type)
        {
            if (type.IsArray)
                return IsMenuType(type.GetElementType());
            if (type.IsGenericType)
                return menuTypes.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsMenuType);
            return menuTypes.Contains(type);
        }
    }
}
