/*
 * Adds a plan type and its short text to Item's Id and Description.
 */
using System;
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Api.Members.Contracts
{
    public class PlanItem : Item
    {
        public string Type { get; set; }
        public string TypeShortDescription { get; set; }
    }
}
