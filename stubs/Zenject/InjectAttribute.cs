// Stand-in for Zenject's [Inject] attribute: marks fields and constructor parameters to inject, with an optional id.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }
}
