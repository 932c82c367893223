/*
 * Holds no state or behavior beyond an empty parameterless constructor.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    class PCPOfficesPageViewModel
    {
        public PCPOfficesPageViewModel()
        {
        }
    }
}
