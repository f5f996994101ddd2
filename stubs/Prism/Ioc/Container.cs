// Stand-in for Prism (Prism.Ioc): registration and resolution, handed on to the Unity container.
using System;
using Unity;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterSingleton<T>();

        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void Register<TFrom, TTo>(string name) where TTo : TFrom;
    }

    public interface IContainerProvider
    {
        T Resolve<T>();

        object Resolve(Type type, string name);
    }

    public class Container : IContainerRegistry, IContainerProvider
    {
        readonly IUnityContainer _unity = new UnityContainer();

        public Container()
        {
            _unity.RegisterInstance<IContainerProvider>(this);
        }

        public void RegisterSingleton<T>()
        {
            _unity.RegisterSingleton<T>();
        }

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _unity.RegisterSingleton<TFrom, TTo>();
        }

        public void Register<TFrom, TTo>(string name) where TTo : TFrom
        {
            _unity.RegisterType<TFrom, TTo>(name);
        }

        public T Resolve<T>()
        {
            return _unity.Resolve<T>();
        }

        public object Resolve(Type type, string name)
        {
            return _unity.Resolve(type, name);
        }
    }
}
