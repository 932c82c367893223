/*
 * Generic id and description pair; PlanItem extends it and MobileMember uses both.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class Item
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }
}
