// Stand-in for Zenject's ZenjectBinding: binds scene components in their scene context to their interfaces, with an optional id.
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes
        {
            AllInterfaces
        }

        public Component[] Components;
        public string Identifier;
        public BindTypes BindType;

        internal void Bind(DiContainer container)
        {
            foreach (var component in Components)
            {
                container.Bind(component.GetType().GetInterfaces()).WithId(string.IsNullOrEmpty(Identifier) ? null : Identifier).FromInstance(component);
            }
        }
    }
}
