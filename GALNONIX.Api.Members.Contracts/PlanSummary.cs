/*
 * Plan type, code and description strings; GroupInformation creates an empty one by default.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class PlanSummary
    {
        public string Type { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string CodeDescriptionSimplified { get; set; }
    }
}
