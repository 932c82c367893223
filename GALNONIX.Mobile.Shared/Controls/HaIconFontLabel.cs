using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A Label in the HA icon font: its Text is a glyph (\ue9xx). The font file is not shipped, so the glyph shows as text.
	public class HaIconFontLabel : Label
	{
	}
}
