/*
 * Builds a titled group of IndividualView rows, one for each member, reading amounts and flags
 * through the functions the caller passes in. The header shows the first member's maximum. The
 * group's inner layout is hidden when no rows were added.
 */
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Mobile.TorbeMex.Views.Spending
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndividualsView : ContentView
    {
        public IndividualsView(string individualType, List<Api.Members.Contracts.Spending.Member> members, Func<Member, decimal?> getMaximum, Func<Member, decimal?> getRemaining, Func<Member, bool> getIsMet, Func<Member, bool> getIsUnlimited)
        {
            InitializeComponent();

            if (members != null && members.Any())
            {
                individualTypeLabel.Text = individualType;

                // The first member's maximum is the only one read; other members' maximums are
                // never shown.
                var member = members.First();

                var maximum = getMaximum(member);

                if (maximum != null)
                    individualStatusLabel.Text = maximum.Value.ToDollarString();

                members.ForEach(m =>
                {
                    // Unlimited is checked before met, so a member flagged as both shows
                    // UNLIMITED. Met passes 0, which IndividualView turns into MET.
                    if (getIsUnlimited(m))
                        mainStackLayout.Children.Add(new IndividualView(m.FullName, null));
                    else if (getIsMet(m))
                        mainStackLayout.Children.Add(new IndividualView(m.FullName, 0));
                    else
                    {
                        var remaining = getRemaining(m);

                        // A member with neither flag and no remaining amount gets no row at all.
                        if (remaining != null)
                            mainStackLayout.Children.Add(new IndividualView(m.FullName, remaining));
                    }
                });
            }

            individualStackLayout.IsVisible = this.HasContent;
        }

        /// <summary>
        /// Only children past the first count, so a layout with just one child reads as having no
        /// content.
        /// </summary>
        public bool HasContent => mainStackLayout.Children.Count > 1;
    }
}
