/*
 * Adds display text to a default date range: both ends as short dates joined by " - ", and the
 * start year as its label.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class DateRangeModel : GetDefaultDateRangeResponse
    {
        public string DateRange => this.DateFrom.ToString("d") + " - " + this.DateTo.ToString("d");

        public string Year => this.DateFrom.Year.ToString();

        public override string ToString()
        {
            return this.Year;
        }
    }
}
