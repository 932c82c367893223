/*
 * Holds one display row of a benefit card; the benefits page builds one per row. The Has* flags
 * turn null, empty or whitespace text into false, so a view can hide the matching label.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.Benefits
{
    public class BenefitViewModel
    {
        public BenefitViewModel(string name, string description, string value, string tier2Value, bool isSeparatorVisible, string title)
        {
            Name = name;
            Description = description;
            Value = value;
            Tier2Value = tier2Value;
            // The benefits page passes true only when Title is blank, so heading rows get no
            // separator.
            IsSeparatorVisible = isSeparatorVisible;
            Title = title;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public string Tier2Value { get; set; }
        public bool IsSeparatorVisible { get; set; }
        public string Title { get; set; }

        public bool HasDescription => !string.IsNullOrWhiteSpace(Description);
        public bool HasTier2Value => !string.IsNullOrWhiteSpace(Tier2Value);
        public bool HasTitle => !string.IsNullOrWhiteSpace(Title);
        public bool HasName => !string.IsNullOrWhiteSpace(Name);
    }
}
