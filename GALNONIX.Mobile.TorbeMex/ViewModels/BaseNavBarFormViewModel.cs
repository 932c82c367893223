using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    /// <summary>
    /// A page with a form: the error of its last submit, and the busy state that disables its inputs
    /// and runs its activity indicator while the form is submitted.
    /// </summary>
    public abstract class BaseNavBarFormViewModel : BaseNavBarViewModel
    {
        private string error;
        /// <summary>
        /// Starts enabled so the form can be used before its first submit.
        /// </summary>
        private bool isEnabled = true;
        private bool showActivityIndicator;

        public BaseNavBarFormViewModel()
        {
        }

        public BaseNavBarFormViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
        }

        public string Error
        {
            get { return error; }
            set { SetProperty(ref error, value); }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        public bool ShowActivityIndicator
        {
            get { return showActivityIndicator; }
            set { SetProperty(ref showActivityIndicator, value); }
        }

        /// <summary>
        /// `new` hides the base IsLoading property behind this method. A call through a
        /// BaseNavBarViewModel reference sets the property instead, which leaves IsEnabled and
        /// ShowActivityIndicator unchanged.
        /// </summary>
        public new void IsLoading(bool isLoading)
        {
            ShowActivityIndicator = isLoading;
            IsEnabled = !isLoading;
        }

        /// <summary>
        /// Accepts every form by default. Derived forms override it with their own checks.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }
    }
}
