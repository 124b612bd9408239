using System;
using System.Linq;
using Unity;

namespace SyraZo.Common
{
    /// <summary>
    /// The program's one Unity container: each SyraZo.IServices and SyraZo.IRepositories interface is mapped to
    /// the class of this assembly that implements it, the open generic ones to the open generic classes.
    /// </summary>
    public static class Global
    {
        private static readonly IUnityContainer container = CreateContainer();

        public static T GetInstance<T>()
        {
            return container.Resolve<T>();
        }

        /// <summary>
        /// The program defines no interceptor, so the target itself is handed back.
        /// </summary>
        public static T GetDynamicProxy<T>(T target)
        {
            return target;
        }

        private static IUnityContainer CreateContainer()
        {
            var unity = new UnityContainer();
            foreach (Type type in typeof(Global).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                foreach (Type contract in type.GetInterfaces().Where(i => i.Namespace == "SyraZo.IServices" || i.Namespace == "SyraZo.IRepositories"))
                {
                    if (type.IsGenericTypeDefinition && contract.IsGenericType)
                    {
                        unity.RegisterType(contract.GetGenericTypeDefinition(), type);
                    }
                    else if (!type.IsGenericTypeDefinition && !contract.IsGenericType)
                    {
                        unity.RegisterType(contract, type);
                    }
                }
            }
            return unity;
        }
    }
}
