/*
 * Supplies the navigation bar's gray color from application resources and a glyph string for each
 * tab's normal and selected icon. Every member is virtual, so a subclass can override them.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public class NavBarHelper
    {
        /// <summary>
        /// Reads the NavBarGray resource on each access; the cast requires that key to hold a
        /// Color.
        /// </summary>
        public virtual Color NavBarGray => (Color)Application.Current.Resources["NavBarGray"];

        /// <summary>
        /// For every tab, the normal and selected glyphs are the same string.
        /// </summary>
        public virtual string NavBarHomeIcon => "\ue927";
        public virtual string NavBarHomeSelectedIcon => "\ue927";

        public virtual string NavBarCareIcon => "\ue92e";
        public virtual string NavBarCareSelectedIcon => "\ue92e";

        public virtual string NavBarPlanIcon => "\ue925";
        public virtual string NavBarPlanSelectedIcon => "\ue925";

        public virtual string NavBarActivityIcon => "\ue914";
        public virtual string NavBarActivitySelectedIcon => "\ue914";

        public virtual string NavBarMoreIcon => "\ue91f";
        public virtual string NavBarMoreSelectedIcon => "\ue91f";
    }
}
