/*
 * Carries a member number and three flags for the PCP change flow: show change, show add, and run
 * a search.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class PcpChangeModel
    {
        /// <summary>
        /// The parameterless constructor leaves the number null and every flag false, for callers
        /// that set properties directly.
        /// </summary>
        public PcpChangeModel()
        {
        }

        public PcpChangeModel(
            string memberNumber,
            bool showChangePcp,
            bool showAddPcp,
            bool doSearch)
        {
            this.MemberNumber = memberNumber;
            this.ShowChangePcp = showChangePcp;
            this.ShowAddPcp = showAddPcp;
            this.DoSearch = doSearch;
        }

        public string MemberNumber { get; set; }
        public bool ShowChangePcp { get; set; }
        public bool ShowAddPcp { get; set; }
        public bool DoSearch { get; set; }
    }
}
