namespace GALNONIX.Mobile.TorbeMex.ViewModels.Care
{
    /// <summary>A primary doctor's office as the office list shows it: one line of address and a phone number.</summary>
    public class PrintableOffice
    {
        /// <summary>
        /// Holds the address already put on one line; nothing in this type formats it.
        /// </summary>
        public string PrintableAddress { get; set; }

        public string PrintablePhoneNumber { get; set; }
    }
}
