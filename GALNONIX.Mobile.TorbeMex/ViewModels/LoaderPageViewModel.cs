/*
 * Keeps loading, error and login-prompt flags for a page; IsLoading derives the retry and login
 * button states from the current Error and IsUnauthorizedError.
 */
using System;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
    [Obsolete("Use NavBarLayout loader instead; see example in PostLoginContactPage")]
    public class LoaderPageViewModel : BaseNavBarViewModel
    {
        bool showActivityIndicator = true;
        public bool ShowActivityIndicator
        {
            get { return showActivityIndicator; }
            set { SetProperty(ref showActivityIndicator, value); }
        }

        bool isRetryVisible = false;
        public bool IsRetryVisible
        {
            get { return isRetryVisible; }
            set { SetProperty(ref isRetryVisible, value); }
        }

        bool isLoginEnabled = true;
        public bool IsLoginEnabled
        {
            get { return isLoginEnabled; }
            set { SetProperty(ref isLoginEnabled, value); }
        }

        bool isLoginVisible = false;
        public bool IsLoginVisible
        {
            get { return isLoginVisible; }
            set { SetProperty(ref isLoginVisible, value); }
        }


        bool isRetryEnabled = true;
        public bool IsRetryEnabled
        {
            get { return isRetryEnabled; }
            set { SetProperty(ref isRetryEnabled, value); }
        }

        string error;
        public string Error
        {
            get { return error; }
            set { SetProperty(ref error, value); }
        }

        bool isUnauthorizedError;
        public bool IsUnauthorizedError
        {
            get { return isUnauthorizedError; }
            set { SetProperty(ref isUnauthorizedError, value); }
        }

        /// <summary>
        /// Reads Error and IsUnauthorizedError at call time, so set them before calling. Example:
        /// with an error that is not unauthorized and isLoading false, retry is visible and enabled
        /// and login is hidden. The same error marked unauthorized hides retry and shows an enabled
        /// login. While loading, neither button is enabled.
        /// </summary>
        public virtual void IsLoading(bool isLoading)
        {
            ShowActivityIndicator = isLoading;

            IsRetryVisible = Error != null && !IsUnauthorizedError;

            // Does not check IsUnauthorizedError; in that case IsRetryVisible already hides retry.
            IsRetryEnabled = !isLoading && Error != null;

            IsLoginVisible = IsUnauthorizedError;

            IsLoginEnabled = !isLoading && IsUnauthorizedError;
        }

    }
}
