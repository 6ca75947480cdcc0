// Stand-in for Zenject's ZenjectBinding: binds scene components in their scene context to their interfaces and/or own type, with an optional id.
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes
        {
            Self,
            AllInterfaces,
            AllInterfacesAndSelf
        }

        public Component[] Components;
        public string Identifier;
        public BindTypes BindType;

        internal void Bind(DiContainer container)
        {
            foreach (var component in Components)
            {
                var type = component.GetType();
                var contractTypes = BindType == BindTypes.Self ? new[] { type }
                    : BindType == BindTypes.AllInterfaces ? type.GetInterfaces()
                    : type.GetInterfaces().Append(type).ToArray();
                container.Bind(contractTypes).WithId(string.IsNullOrEmpty(Identifier) ? null : Identifier).FromInstance(component);
            }
        }
    }
}
