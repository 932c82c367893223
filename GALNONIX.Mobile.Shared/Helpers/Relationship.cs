/*
 * Member relationship kinds, each backed by a single-character code stored as its enum value.
 */
namespace GALNONIX.Mobile.Shared.Helpers
{
	public enum Relationship
	{
		Self = 'S',
		Spouse = 'P',
		CivilUnionPartner = 'V',
		DomesticPartner = 'D',
		Child = 'C',
		DomesticChild = 'K',
		CivilUnionChild = 'L',
		Grandchild = 'G',
		Other = 'O'
	}
}
