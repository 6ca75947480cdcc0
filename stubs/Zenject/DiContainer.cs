// Stand-in for Zenject's DiContainer: lazy bindings, resolution, constructor and [Inject] field injection, parent containers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags DeclaredMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly DiContainer _parent;
        private readonly List<Binder> _binders = new List<Binder>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer(DiContainer parent = null)
        {
            _parent = parent;
        }

        public Binder Bind<T>()
        {
            return Bind(typeof(T));
        }

        public Binder Bind(params Type[] contractTypes)
        {
            var binder = new Binder(this, contractTypes);
            _binders.Add(binder);
            return binder;
        }

        public Binder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null, null);
        }

        /// <summary>
        /// Only [Inject] fields are filled, walking up the base types; Zenject also injects
        /// [Inject] properties and methods.
        /// </summary>
        public void Inject(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(DeclaredMembers))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        field.SetValue(target, Resolve(field.FieldType, attribute.Id, target.GetType()));
                    }
                }
            }
        }

        internal object Instantiate(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(candidate => candidate.GetParameters().Length).First();
            var instance = constructor.Invoke(ResolveParameters(constructor));
            Inject(instance);
            return instance;
        }

        internal object GetSingle(Type type)
        {
            if (!_singletons.TryGetValue(type, out var instance))
            {
                instance = Instantiate(type);
                _singletons[type] = instance;
            }
            return instance;
        }

        private object[] ResolveParameters(ConstructorInfo constructor)
        {
            return constructor.GetParameters().Select(parameter =>
                Resolve(parameter.ParameterType, parameter.GetCustomAttribute<InjectAttribute>()?.Id, constructor.DeclaringType)).ToArray();
        }

        private object Resolve(Type type, object id, Type ownerType)
        {
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IList<>) || type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var elementType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                for (var container = this; container != null; container = container._parent)
                {
                    foreach (var binder in container.FindBinders(elementType, id))
                    {
                        list.Add(binder.Produce());
                    }
                }
                return list;
            }
            for (var container = this; container != null; container = container._parent)
            {
                var binders = container.FindBinders(type, id);
                if (binders.Count > 1)
                {
                    throw new ZenjectException($"Found {binders.Count} bindings of '{type}'{Describe(id, ownerType)} where one was expected");
                }
                if (binders.Count == 1)
                {
                    return binders[0].Produce();
                }
            }
            // Every unresolved dependency throws here; Zenject can leave an optional injection at
            // its default.
            throw new ZenjectException($"Unable to resolve '{type}'{Describe(id, ownerType)}: no binding");
        }

        private List<Binder> FindBinders(Type type, object id)
        {
            return _binders.Where(binder => binder.ContractTypes.Contains(type) && Equals(binder.Id, id)).ToList();
        }

        private static string Describe(object id, Type ownerType)
        {
            return (id == null ? "" : $" with id '{id}'") + (ownerType == null ? "" : $" for '{ownerType}'");
        }
    }

    public class Binder
    {
        private readonly DiContainer _container;
        private Type _concreteType;
        private bool _single;
        private bool _hasInstance;
        private object _instance;
        private Func<InjectContext, object> _method;

        internal Binder(DiContainer container, Type[] contractTypes)
        {
            _container = container;
            ContractTypes = contractTypes;
            _concreteType = contractTypes[0];
        }

        internal Type[] ContractTypes { get; }
        internal object Id { get; private set; }

        public Binder WithId(object id)
        {
            Id = id;
            return this;
        }

        /// <summary>
        /// The concrete type is not checked against the contract types, unlike Zenject, which
        /// rejects a type that does not fit.
        /// </summary>
        public Binder To<TConcrete>()
        {
            _concreteType = typeof(TConcrete);
            return this;
        }

        public Binder FromInstance(object instance)
        {
            _instance = instance;
            _hasInstance = true;
            return this;
        }

        public Binder FromMethod<T>(Func<InjectContext, T> method)
        {
            _method = context => method(context);
            return this;
        }

        public Binder AsSingle()
        {
            _single = true;
            return this;
        }

        public Binder AsTransient()
        {
            _single = false;
            return this;
        }

        internal object Produce()
        {
            if (_hasInstance)
            {
                return _instance;
            }
            if (_method == null)
            {
                return _single ? _container.GetSingle(_concreteType) : _container.Instantiate(_concreteType);
            }
            var result = _method(new InjectContext(_container));
            if (_single)
            {
                FromInstance(result);
            }
            return result;
        }
    }

    /// <summary>
    /// Carries only the container, while Zenject's InjectContext also gives the identifier, the
    /// member type, the target object and more.
    /// </summary>
    public class InjectContext
    {
        internal InjectContext(DiContainer container)
        {
            Container = container;
        }

        public DiContainer Container { get; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
