// Stand-in for the maker's platform (Enterprise.Configuration): the subset type manager, which makes subset objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Enterprise.Configuration
{
    public interface IObjectCreator
    {
        T CreateObject<T>();
    }

    public interface ISubsetTypeManager : IObjectCreator
    {
        object CreateObject(Type subsetType);
    }

    public class SubsetTypeManager : ISubsetTypeManager
    {
        private static readonly ModuleBuilder Module =
            AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Subsets"), AssemblyBuilderAccess.Run).DefineDynamicModule("Subsets");

        private static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();

        public T CreateObject<T>() => (T)CreateObject(typeof(T));

        public object CreateObject(Type subsetType)
        {
            lock (Types)
            {
                if (!Types.TryGetValue(subsetType, out var type))
                {
                    type = Types[subsetType] = subsetType.Assembly.GetType(subsetType.Namespace + "." + subsetType.Name.Substring(1)) ?? Emit(subsetType);
                }
                return Activator.CreateInstance(type);
            }
        }

        public static IEnumerable<PropertyInfo> GetProperties(Type subsetType) => GetInterfaces(subsetType).SelectMany(i => i.GetProperties());

        public static Type GetItemType(Type type)
            => type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;

        private static Type[] GetInterfaces(Type subsetType) => subsetType.GetInterfaces().Concat(new[] { subsetType }).ToArray();

        private static Type Emit(Type subsetType)
        {
            var type = Module.DefineType(subsetType.FullName, TypeAttributes.Public | TypeAttributes.Sealed, null, GetInterfaces(subsetType));
            var constructor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
            constructor.Emit(OpCodes.Ldarg_0);
            constructor.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
            foreach (var implemented in GetProperties(subsetType))
            {
                var field = type.DefineField("_" + implemented.Name, implemented.PropertyType, FieldAttributes.Private);
                var property = type.DefineProperty(implemented.Name, PropertyAttributes.None, implemented.PropertyType, null);
                property.SetGetMethod(DefineAccessor(type, "get_" + implemented.Name, implemented.PropertyType, Type.EmptyTypes, OpCodes.Ldfld, field));
                property.SetSetMethod(DefineAccessor(type, "set_" + implemented.Name, null, new[] { implemented.PropertyType }, OpCodes.Stfld, field));
                var itemType = GetItemType(implemented.PropertyType);
                if (itemType != null)
                {
                    constructor.Emit(OpCodes.Ldarg_0);
                    constructor.Emit(OpCodes.Newobj, typeof(List<>).MakeGenericType(itemType).GetConstructor(Type.EmptyTypes));
                    constructor.Emit(OpCodes.Stfld, field);
                }
            }

            constructor.Emit(OpCodes.Ret);
            return type.CreateType();
        }

        private static MethodBuilder DefineAccessor(TypeBuilder type, string name, Type returnType, Type[] parameterTypes, OpCode fieldAccess, FieldInfo field)
        {
            var accessor = type.DefineMethod(name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final, returnType, parameterTypes);
            var il = accessor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            if (parameterTypes.Length > 0)
            {
                il.Emit(OpCodes.Ldarg_1);
            }
            il.Emit(fieldAccess, field);
            il.Emit(OpCodes.Ret);
            return accessor;
        }
    }
}
