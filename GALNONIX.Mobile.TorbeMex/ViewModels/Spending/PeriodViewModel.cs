/*
 * Wraps one benefit period entry for display in a picker.
 */
using System.Collections.Generic;
using GALNONIX.Api.Members.Contracts.Spending;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Spending
{
    public class PeriodViewModel
    {
        public PeriodViewModel() { }

        /// <summary>
        /// Key keeps the dictionary key used to request that period. Value is the period's
        /// effective and term dates, each formatted as MM/dd/yyyy, joined by " - ".
        /// </summary>
        public PeriodViewModel(KeyValuePair<string, Period> kvp)
        {
            Key = kvp.Key;
            Value = $"{kvp.Value.EffectiveDate:MM/dd/yyyy} - {kvp.Value.TermDate:MM/dd/yyyy}";
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return Value; // the value is what appears in the picker
        }
    }
}
