/*
 * Attribute for interfaces and methods, visible only inside this assembly, holding an optional
 * Namespace string.
 */
using System;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method)]
    internal class ServiceContractAttribute : Attribute
    {
        public string Namespace { get; set; }
    }
}
