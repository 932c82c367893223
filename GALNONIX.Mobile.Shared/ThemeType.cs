/*
 * Available visual themes; values follow declaration order from zero, so reordering changes their
 * numeric values.
 */
namespace GALNONIX.Mobile.Shared
{
	public enum ThemeType
	{
		TalviVio,
		Ixnevik,
		SelreZo,
		Northwest,
		ValneTix,
		QuaneNor,
		Pelmezo,
		Ha,
		Miletra,
		Selvitec,
		Ixlatec,
		Zenverel,
		Evnono,
		SytatoAr,
		SytatoCareForever,
		M2S,
		MFA,
		LightTeal
	}
}
