/*
 * Holds the registration form's state and validates each field when it is set, then again in
 * IsValid before submission. Each public property pairs a value with an error string: the setter
 * stores the value through SetProperty and then reruns the matching validator, so the bound error
 * text follows the user's input. The member number also drives a lookup. SetMemberNumberTheme asks
 * the member details service for a logo, sets the app theme from it, and shows the terms agreement
 * with wording chosen by IsSytato. previousMemberNumber links the two paths, so IsValid keeps the
 * lookup's error instead of replacing it with a format check.
 */
using System;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Register
{
    public class RegisterPageViewModel : BaseNavBarFormViewModel
    {
        /// <summary>
        /// The two agreement texts. SetMemberNumberTheme chooses between them, and the first one is
        /// also the starting value and the value restored when a member number fails its format
        /// check.
        /// </summary>
        private const string HaTermsDescription = "I agree to the terms and conditions of the Lakeview Partners Privacy Policy.";
        private const string SytatoTermsDescription = "I agree to the terms and conditions of the Summit Ridge Medical Privacy Policy.";

        private string email;
        private string emailValidationError;

        private string confirmEmail;
        private string confirmEmailValidationError;

        private string password;
        private string passwordValidationError;

        private string confirmPassword;
        private string confirmPasswordValidationError;

        private string firstName;
        private string firstNameValidationError;

        private string lastName;
        private string lastNameValidationError;

        private string memberNumber;
        private string memberNumberValidationError;

        /// <summary>
        /// Nullable, so a date that was never picked can be reported as invalid rather than
        /// defaulting to some date.
        /// </summary>
        private DateTime? birthday;
        private bool agreementVisible;
        private string birthdayValidationError;

        private bool isTermsAccepted;
        private string isTermsAcceptedValidationError;
        private string termsDescription = HaTermsDescription;

        /// <summary>
        /// The member number last sent to the logo lookup. Because it starts as an empty string,
        /// the first non-blank number always counts as a change.
        /// </summary>
        private string previousMemberNumber = "";

        public RegisterPageViewModel()
        {
            ShowFooter = false;
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                // The value is stored before validating because the validator reads it back
                // through the property.
                SetProperty(ref email, value);
                ValidateEmail();
            }
        }

        private void ValidateEmail()
        {
            EmailValidationError =
            ValidationHelpers.GetEmailValidationError(Email);
        }

        public string EmailValidationError
        {
            get
            {
                return emailValidationError;
            }

            set
            {
                SetProperty(ref emailValidationError, value);
            }
        }

        public string ConfirmEmail
        {
            get
            {
                return confirmEmail;
            }
            set
            {
                SetProperty(ref confirmEmail, value);
                ValidateConfirmEmail();
            }
        }

        private void ValidateConfirmEmail()
        {
            // ConfirmEmail is compared with the Email current at this moment. A later edit to
            // Email does not rerun this check, but IsValid reruns both.
            ConfirmEmailValidationError = ValidationHelpers.GetConfirmEmailValidationError(ConfirmEmail, Email);
        }

        public string ConfirmEmailValidationError
        {
            get
            {
                return confirmEmailValidationError;
            }

            set
            {
                SetProperty(ref confirmEmailValidationError, value);
            }
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                SetProperty(ref password, value);
                ValidatePassword();
            }
        }

        private void ValidatePassword()
        {
            PasswordValidationError = ValidationHelpers.GetPasswordValidationError(Password);
        }

        public string PasswordValidationError
        {
            get
            {
                return passwordValidationError;
            }

            set
            {
                SetProperty(ref passwordValidationError, value);
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }

            set
            {
                SetProperty(ref confirmPassword, value);
                ValidateConfirmPassword();
            }
        }

        private void ValidateConfirmPassword()
        {
            // Compared with Password in the same way ConfirmEmail is compared with Email; IsValid
            // rechecks the pair.
            ConfirmPasswordValidationError = ValidationHelpers.GetConfirmPasswordValidationError(ConfirmPassword, Password);
        }

        public string ConfirmPasswordValidationError
        {
            get
            {
                return confirmPasswordValidationError;
            }

            set
            {
                SetProperty(ref confirmPasswordValidationError, value);
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }

            set
            {
                SetProperty(ref firstName, value);
                ValidateFirstName();
            }
        }

        private void ValidateFirstName()
        {
            // The label and the bounds 1 and 64 go to the shared length check, which builds the
            // message. LastName uses the same bounds.
            FirstNameValidationError = ValidationHelpers.GetLengthValidationError(FirstName, "First name", 1, 64);
        }

        public string FirstNameValidationError
        {
            get
            {
                return firstNameValidationError;
            }

            set
            {
                SetProperty(ref firstNameValidationError, value);
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }

            set
            {
                SetProperty(ref lastName, value);
                ValidateLastName();
            }
        }

        private void ValidateLastName()
        {
            LastNameValidationError = ValidationHelpers.GetLengthValidationError(LastName, "Last name", 1, 64);
        }

        public string LastNameValidationError
        {
            get
            {
                return lastNameValidationError;
            }

            set
            {
                SetProperty(ref lastNameValidationError, value);
            }
        }

        public string MemberNumber
        {
            get
            {
                return memberNumber;
            }

            set
            {
                SetProperty(ref memberNumber, value);
                ValidateMemberNumber();
            }
        }
        private void ValidateMemberNumber()
        {
            // This is only the format check. Whether the number exists in the records is decided
            // by the logo lookup in SetCurrentThemeType, which can overwrite this error.
            MemberNumberValidationError = ValidationHelpers.GetMemberNumberValidationError(MemberNumber);
        }

        public string MemberNumberValidationError
        {
            get
            {
                return memberNumberValidationError;
            }

            set
            {
                SetProperty(ref memberNumberValidationError, value);
            }
        }

        public DateTime? Birthday
        {
            get
            {
                return birthday;
            }

            set
            {
                SetProperty(ref birthday, value);
                ValidateBirthday();
            }
        }

        public string TermsDescription
        {
            get
            {
                return termsDescription;
            }

            set
            {
                SetProperty(ref termsDescription, value);
            }
        }

        public bool AgreementVisible
        {
            get
            {
                return agreementVisible;
            }

            set
            {
                SetProperty(ref agreementVisible, value);
            }
        }

        private void ValidateBirthday()
        {
            // Both an unset value and DateTime.MinValue are treated as no date chosen.
            if (Birthday == null || Birthday == DateTime.MinValue)
            {
                BirthdayValidationError = "Birthday is invalid.";
            }
            else if (Birthday > DateTime.Today)
            {
                BirthdayValidationError = "Birthday cannot be in the future.";
            }
            else
            {
                BirthdayValidationError = null;
            }
        }

        public string BirthdayValidationError
        {
            get
            {
                return birthdayValidationError;
            }

            set
            {
                SetProperty(ref birthdayValidationError, value);
            }
        }

        public bool IsTermsAccepted
        {
            get
            {
                return isTermsAccepted;
            }

            set
            {
                SetProperty(ref isTermsAccepted, value);
                ValidateIsTermsAccepted();
            }
        }

        private void ValidateIsTermsAccepted()
        {
            // Unchecking the box sets this error at once, and checking it clears the error.
            IsTermsAcceptedValidationError = IsTermsAccepted ? null : "You must accept the terms and conditions to continue.";
        }

        public string IsTermsAcceptedValidationError
        {
            get
            {
                return isTermsAcceptedValidationError;
            }

            set
            {
                SetProperty(ref isTermsAcceptedValidationError, value);
            }
        }

        /// <summary>
        /// Returns one of two brand strings depending on IsSytato, which is read each time the
        /// property is read.
        /// </summary>
        public string Brand => IsSytato ? "SYTATO" : "GALNONIX";

        /// <summary>
        /// Reruns every validator so that fields the user never touched also get their error text,
        /// then reports true only when all nine error strings are null, empty or whitespace.
        /// </summary>
        public override bool IsValid()
        {
            ValidateEmail();
            ValidateConfirmEmail();
            ValidatePassword();
            ValidateConfirmPassword();
            ValidateFirstName();
            ValidateLastName();
            // Skipped when the number matches the one last looked up. This way, an error from the
            // lookup, such as a number not found in the records, is not replaced by the format
            // check, which would pass.
            if (previousMemberNumber != MemberNumber)
            {
                ValidateMemberNumber();
            }
            ValidateBirthday();
            ValidateIsTermsAccepted();

            return string.IsNullOrWhiteSpace(EmailValidationError) &&
                string.IsNullOrWhiteSpace(ConfirmEmailValidationError) &&
                string.IsNullOrWhiteSpace(PasswordValidationError) &&
                string.IsNullOrWhiteSpace(ConfirmPasswordValidationError) &&
                string.IsNullOrWhiteSpace(FirstNameValidationError) &&
                string.IsNullOrWhiteSpace(LastNameValidationError) &&
                string.IsNullOrWhiteSpace(MemberNumberValidationError) &&
                string.IsNullOrWhiteSpace(BirthdayValidationError) &&
                string.IsNullOrWhiteSpace(IsTermsAcceptedValidationError);
        }

        /// <summary>
        /// Runs the member number lookup and updates the agreement section from its result. It does
        /// nothing when the number is blank or unchanged since the last call.
        /// </summary>
        public async Task SetMemberNumberTheme()
        {
            if (previousMemberNumber != MemberNumber && !string.IsNullOrWhiteSpace(MemberNumber))
            {
                // The number is recorded before the lookup. As a result, the same number is not
                // looked up twice, and IsValid treats it as already checked.
                previousMemberNumber = MemberNumber;
                // A number that failed its format check skips the lookup and falls through to the
                // else branch, which hides the agreement and resets it.
                if (string.IsNullOrEmpty(MemberNumberValidationError))
                {
                    await SetCurrentThemeType();
                    // Checked again because SetCurrentThemeType writes its own error when no logo
                    // is returned.
                    if (string.IsNullOrEmpty(MemberNumberValidationError))
                    {
                        // Acceptance is cleared so that the user has to tick the box again for the
                        // wording that is now shown.
                        IsTermsAccepted = false;
                        AgreementVisible = true;
                        TermsDescription = IsSytato ? SytatoTermsDescription : HaTermsDescription;
                    }
                    else
                    {
                        AgreementVisible = false;
                    }
                }
                else
                {
                    IsTermsAccepted = false;
                    AgreementVisible = false;
                    TermsDescription = HaTermsDescription;
                }
            }
        }

        /// <summary>
        /// Fetches the logo for MemberNumber and sets the shared Themer's current theme type from
        /// it. When no logo is returned, it sets the member number error instead and leaves the
        /// theme unchanged.
        /// </summary>
        private async Task SetCurrentThemeType()
        {
            var themer = DependencyService.Get<Themer>();
            var errorableLogo = await DependencyService.Get<IMemberDetailsService>().GetLogo(MemberNumber);
            // When the result has no Model, logo becomes null and is handled the same way as an
            // empty logo.
            var logo = errorableLogo.Model?.Logo;

            if(string.IsNullOrEmpty(logo))
            {
                MemberNumberValidationError = "Member number does not match our records.";
                AgreementVisible = false;
                return;
            }

            // When GetThemeType yields no value, the theme type's default value is used.
            var themeType = logo.GetThemeType().GetValueOrDefault();

            themer.CurrentThemeType = themeType;
        }
    }
}
