/*
 * Extensions that rearrange a navigation stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class NavigationExtensions
    {
        public static async Task AsyncPopAllTo(this INavigation nav, Page page)
        {
            // Inserting the page before the current root makes it the new root, so popping to root
            // leaves only this page.
            nav.InsertPageBefore(page, nav.NavigationStack.First());
            await nav.PopToRootAsync();
        }

        public static async Task PopAndPushAsync(this INavigation nav, int popPageCount, Page pushPage)
        {
            var pages = nav.NavigationStack;
            // Captures the top popPageCount pages before pushing; a count larger than the stack
            // takes every page. Example: stack A,B,C with count 2 captures B,C.
            var lastPages = pages.Skip(Math.Max(0, pages.Count() - popPageCount)).ToList();
            await nav.PushAsync(pushPage);
            // Removal happens after the push, and the pushed page stays because it was not
            // captured.
            lastPages.ForEach(p => nav.RemovePage(p));
        }
    }
}
