/*
 * Display model for a state directory entry, whose Description joins the name, a Tier 1 tag and a
 * participation end text.
 */
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class StateDirectoryModel
    {
        public StateDirectoryModel()
        {

        }

        public StateDirectoryModel(
string state,
            string name,
            bool isTierOne,
            System.DateTime? termDate,
            bool showTermDateText)
        {
            // The constructor expands the given state value to a full state name; setting State
            // later stores the value as given.
            this.State = state.GetFullStateName();
            this.Name = name;
            this.IsTierOne = isTierOne;
            this.TermDate = termDate;
            this.ShowTermDateText = showTermDateText;
        }

        public string State { get; set; }
        public string Name { get; set; }
        public bool IsTierOne { get; set; }
        public System.DateTime? TermDate { get; set; }
        public bool ShowTermDateText { get; set; }

        /// <summary>
        /// Shows the day before TermDate in the current culture's short date format, so the text
        /// gives the last participating day; a null TermDate with the flag on leaves only the
        /// prefix.
        /// </summary>
        public string TermDateString => !this.ShowTermDateText
                        ? string.Empty
                        : " Participating through " + this.TermDate?.AddDays(-1).ToString("d");

        public string Tier1String => !this.IsTierOne
                        ? string.Empty
                        : " (Tier 1)";

        /// <summary>
        /// Example: name Clinic, tier one, term text off gives "Clinic (Tier 1)".
        /// </summary>
        public string Description => this.Name + this.Tier1String + this.TermDateString;
    }
}
