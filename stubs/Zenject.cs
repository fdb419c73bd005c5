// Stand-in for Zenject, which is not served here: a container that binds instances and single types,
// fills [Inject] fields and calls Initialize in binding order, run by a scene context.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Zenject also injects through constructors, properties and methods; this stub fills fields
    /// only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute { }

    public interface IInitializable
    {
        void Initialize();
    }

    public class DiContainer
    {
        internal class Binding
        {
            public Type Type;
            public bool WithInterfaces;
            public object Instance;
        }

        public class Binder<T>
        {
            readonly Binding _binding;
            internal Binder(Binding binding) => _binding = binding;
            /// <summary>One instance a binding is what Resolve makes anyway.</summary>
            public void AsSingle() { }
            public void FromInstance(T instance) => _binding.Instance = instance;
        }

        readonly List<Binding> _bindings = new();

        public void BindInstance<T>(T instance) => _bindings.Add(new Binding { Type = typeof(T), Instance = instance });

        public Binder<T> BindInterfacesAndSelfTo<T>()
        {
            var binding = new Binding { Type = typeof(T), WithInterfaces = true };
            _bindings.Add(binding);
            return new Binder<T>(binding);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        object Resolve(Type type)
        {
            Binding binding = _bindings.First(b => b.Type == type || b.WithInterfaces && type.IsInterface && type.IsAssignableFrom(b.Type));
            // Zenject passes constructor parameters; this stub needs a parameterless constructor.
            return binding.Instance ??= Activator.CreateInstance(binding.Type);
        }

        internal void InjectAndInitialize()
        {
            foreach (Binding binding in _bindings)
            {
                object instance = Resolve(binding.Type);
                foreach (FieldInfo field in binding.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.IsDefined(typeof(InjectAttribute))) field.SetValue(instance, Resolve(field.FieldType));
            }
            foreach (Binding binding in _bindings.Where(b => b.WithInterfaces))
                (binding.Instance as IInitializable)?.Initialize();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new();
        public DiContainer Container { get; } = new();

        /// <summary>Runs the installers, fills each [Inject] field of what was bound, then initializes.</summary>
        public void Run()
        {
            foreach (MonoInstaller installer in Installers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            Container.InjectAndInitialize();
        }
    }
}
