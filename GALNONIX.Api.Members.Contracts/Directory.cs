/*
 * Code and name pair; GroupInformation creates an empty one by default.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class Directory
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
