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
		Pelmezo
	}
}
