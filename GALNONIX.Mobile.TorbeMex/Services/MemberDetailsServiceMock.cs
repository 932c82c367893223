/*
 * Answers every IMemberDetailsService request from data built in memory, apart from the PDF
 * methods, which fetch one fixed remote file. Most public methods follow one pattern: build a
 * filled model, wrap it in an Errorable, build a second Errorable around an empty model with a
 * user-facing error text, then await MockHelpers.MockTask with both and any named weights. A
 * single Random field drives every varied value, such as flags, logos, plan types, tier
 * multipliers and password expiry, so results can change from call to call on the same instance.
 * The numbers 94012345678 and 94012345679 from GetUserDetailsAsync link the other methods:
 * GetMobileMemberAsync and GetFamily branch on them, and GetSpendingAsync picks family data for
 * numbers ending in "8". The PDF methods all share one private helper that names a local file and
 * passes the work to the injected FileService.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Threading.Tasks;
    using Api.Letters.Contracts;
    using Api.Members.Contracts;
    using Api.Members.Contracts.Spending;
    using Api.Providers.Contracts;
    using GALNONIX.Mobile.TorbeMex.Models;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using Xamarin.Forms;

    /// <summary>
    /// Implements IMemberDetailsService with fixed and randomly varied data. Most public methods
    /// are virtual, so a subclass can replace the data for one endpoint and keep the rest.
    /// GetUserDetailsAsync, GetSpendingAsync, GetFormularyLink and ChangePcpAsync are not virtual.
    /// Each instance keeps only two fields, the file service and the random generator, and all of
    /// its methods share them.
    /// </summary>
    public class MemberDetailsServiceMock : IMemberDetailsService
    {
        /// <summary>
        /// Field initializers run while the object is being constructed, so the DependencyService
        /// lookup happens once, when an instance is created. A FileService must already be
        /// registered with Xamarin.Forms at that point. Only DownloadFileAsync reads this field.
        /// </summary>
        private readonly FileService fileService = DependencyService.Get<FileService>();
        /// <summary>
        /// This one generator supplies every random choice in the class: GetRandomBool,
        /// GetRandomComputedPlanType, GetPasswordExpirationDate and the tier multipliers in
        /// GetMemberBenefits. The values a method gets therefore depend on how many draws earlier
        /// calls have already taken from it. It is created without a fixed seed, so the sequence is
        /// not the same from one run to the next.
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// Builds the signed-in user's profile and ignores accessToken. IsEmailVerified is true
        /// with chance 5/9 on each call, and PasswordExpiration comes from the three-way draw in
        /// GetPasswordExpirationDate. As a result, the states for an unverified email, an expired
        /// password and a password that is about to expire each appear on some calls. MemberNumbers
        /// holds the two numbers that other methods here branch on. The call to MockTask names no
        /// weights, so all of its default weights apply.
        /// </summary>
        public async Task<Errorable<UserDetailsModel>> GetUserDetailsAsync(string accessToken)
        {
            // make a good model
            var model = new UserDetailsModel
            {
                UserId = 1001,
                FirstName = "Matthew",
                LastName = "Williams",
                Name = "Matthew Williams",
                Email = "test@mock.com",
                IsEmailVerified = this.GetRandomBool(),
                MemberNumber = "94012345678",
                MemberNumbers = new List<string> { "94012345678", "94012345679" },
                PasswordExpiration = this.GetPasswordExpirationDate()
            };

            // put model into errorable
            var modelEr = new Errorable<UserDetailsModel>(model);

            // make bad model
            var badModelEr = new Errorable<UserDetailsModel>(new UserDetailsModel())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(modelEr, badModelEr);
        }

        /// <summary>
        /// Returns the member record chosen by memberNumber. The first fixed number gives Matthew
        /// Williams on a medical plan, the second gives John Doe on the same plan, and any other
        /// value gives a dental member. accessToken is not read. Plan.Type and Logo are drawn fresh
        /// in both medical branches, so two calls for the same number can return different plan
        /// types and logos.
        /// </summary>
        public virtual async Task<Errorable<MobileMember>> GetMobileMemberAsync(string accessToken, string memberNumber)
        {
            var member = new MobileMember();

            // A switch on a string compares for exact, case-sensitive equality. A null
            // memberNumber matches no case and falls to default without throwing, and default then
            // copies null into Number.
            switch (memberNumber)
            {
                // This is the first entry of UserDetailsModel.MemberNumbers. The same number also
                // leads GetSpendingAsync to the family data, because it ends in "8".
                case "94012345678":
                    // Plan.Type is "O" with chance 5/9 and "U" otherwise. Logo walks a chain of
                    // independent 5/9 draws: "fc" has chance 5/9, "GALNONIX" (4/9)(5/9) = 20/81,
                    // "OM" 80/729, then "si" and "nw" with a further factor of 4/9 each. Logo is
                    // null only when all five draws fail, which is (4/9)^5 = 1024/59049, about 1.7
                    // percent.
                    member = new MobileMember
                    {
                        Directory = new Item { Id = "CFH", Description = "Riverbend Medical Hospital Plan" },
                        End = null,
                        Entity = "CFH",
                        FirstName = "Matthew",
                        Group = new Item { Id = "S0003D", Description = "RIVERBEND MEDICAL HEALTH PLAN" },
                        LastName = "Williams",
                        Number = "94012345678",
                        Plan = new PlanItem
                        {
                            Id = "5A0",
                            Type = this.GetRandomBool() ? "O" : "U",
                            Description = "RIVERBEND MEDICAL HEALTH",
                            TypeShortDescription = "Medical"
                        },
                        Start = new DateTime(2015, 1, 1),
                        Pcp = new Pcp
                        {
                            PcpName = "Some, Doctor, MD",
                            PcpNumber = "255185"
                        },
                        HasOnlineBillPay = true,
                        Logo = this.GetRandomBool() ? "fc" : this.GetRandomBool() ? "GALNONIX" : this.GetRandomBool() ? "OM" : this.GetRandomBool() ? "si" : this.GetRandomBool() ? "nw" : null
                    };
                    // Without this break the switch would not compile, because C# does not let
                    // control fall through from one case section into the next.
                    break;
                // This is the second entry of MemberNumbers. GetFamily answers this number with
                // the two-person Doe household, and GetSpendingAsync answers it with single-member
                // spending data.
                case "94012345679":
                    // This branch differs from the first only in the first name, last name and
                    // Number. Its Plan.Type and Logo draws follow the same odds but are
                    // independent of the first branch.
                    member = new MobileMember
                    {
                        Directory = new Item { Id = "CFH", Description = "Riverbend Medical Hospital Plan" },
                        End = null,
                        Entity = "CFH",
                        FirstName = "John",
                        Group = new Item { Id = "S0003D", Description = "RIVERBEND MEDICAL HEALTH PLAN" },
                        LastName = "Doe",
                        Number = "94012345679",
                        Plan = new PlanItem
                        {
                            Id = "5A0",
                            Type = this.GetRandomBool() ? "O" : "U",
                            Description = "RIVERBEND MEDICAL HEALTH",
                            TypeShortDescription = "Medical"
                        },
                        Start = new DateTime(2015, 1, 1),
                        Pcp = new Pcp
                        {
                            PcpName = "Some, Doctor, MD",
                            PcpNumber = "255185"
                        },
                        HasOnlineBillPay = true,
                        Logo = this.GetRandomBool() ? "fc" : this.GetRandomBool() ? "GALNONIX" : this.GetRandomBool() ? "OM" : this.GetRandomBool() ? "si" : this.GetRandomBool() ? "nw" : null
                    };
                    break;
                // Every other input lands here, including the empty string and null.
                default:
                    // The fallback is a dental member. Directory, Group and Plan use dental
                    // descriptions, Number echoes the requested memberNumber, and Logo is fixed at
                    // null instead of drawn. HasOnlineBillPay is not set here, so it keeps the
                    // property's default value, unlike the two medical branches, which set it to
                    // true.
                    member = new MobileMember
                    {
                        Directory = new Item { Id = "DEN", Description = "Some Dental Plan" },
                        End = null,
                        Entity = "DEN",
                        FirstName = "Matthew",
                        Group = new Item { Id = "S0003D", Description = "Some Dental Plan" },
                        LastName = "Williams",
                        Number = memberNumber,
                        Plan = new PlanItem
                        {
                            Id = "5A0",
                            Type = this.GetRandomBool() ? "O" : "U",
                            Description = "Some Dental Plan",
                            TypeShortDescription = "Dental"
                        },
                        Start = new DateTime(2015, 1, 1),
                        Pcp = new Pcp
                        {
                            PcpName = "Some, Doctor, MD",
                            PcpNumber = "255185"
                        },
                        Logo = null,
                    };
                    // Every branch assigns member, so the empty MobileMember created before the
                    // switch never reaches the caller.
                    break;
            }

            // The bad result below always wraps an empty MobileMember, whichever member was chosen
            // here.
            var modelEr = new Errorable<MobileMember>(member);

            // make bad model
            var badModelEr = new Errorable<MobileMember>(new MobileMember())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // No weights are named here, so every weight takes the default declared on
            // MockHelpers.MockTask.
            return await MockHelpers.MockTask(modelEr, badModelEr);
        }

        /// <summary>
        /// Returns the fixed contact record from GetMockCustomerServiceInformation. accessToken and
        /// memberNumber are not read, so every member gets the same phones, addresses and
        /// instructions.
        /// </summary>
        public virtual async Task<Errorable<CustomerServiceInformation>> GetCustomerServiceInformationAsync(string accessToken, string memberNumber)
        {
            // The good model is built on every call, before MockTask runs, even when the bad
            // result is the one returned. The named arguments set successWeight and timeoutWeight
            // to 0 and badModelWeight to 0.01. Any weight not named, such as
            // unhandledExceptionWeight, keeps MockTask's default.
            return await MockHelpers.MockTask(new Errorable<CustomerServiceInformation>(
                this.GetMockCustomerServiceInformation()),
                new Errorable<CustomerServiceInformation>(new CustomerServiceInformation())
                {
                    UserFriendlyError = "There was a mock service error. Please try again."
                },
                successWeight: 0,
                badModelWeight: 0.01,
                timeoutWeight: 0);
        }

        /// <summary>
        /// Builds a benefits summary in which most flags and each of the three tiers are drawn at
        /// random. TierOne, Preferred and NonPreferred are each present with chance 5/9 and get
        /// separate multipliers, so all three are null together with chance (4/9)^3 = 64/729, about
        /// 9 percent. CoveredUntil is either a fixed year-end date or null. The final MockTask call
        /// sets the success, bad-model and timeout weights to 0.01 each and
        /// unhandledExceptionWeight to 0.
        /// </summary>
        public virtual async Task<Errorable<Benefits>> GetMemberBenefits(string accessToken, string memberNumber)
        {
            // Math.Round with a single argument rounds halves to the nearest even integer. The
            // "C0" format then applies the current culture's currency symbol and shows no
            // decimals. For example, 37.5 becomes 38 and 12.5 becomes 12, displayed as "$38" and
            // "$12" under en-US, but other device cultures show other symbols and separators.
            var formatDollars = new Func<double, string>(
                val =>
                {
                    // The double returned by Math.Round is formatted directly, so the string
                    // always ends on a whole number with no fractional digits.
                    return Math.Round(val).ToString("C0");
                });

            // Scales every base amount by the same multiplier. The callers pass
            // random.NextDouble(), which lies in [0, 1), so each figure is at most its base
            // amount. With a multiplier of 0.5, IndividualDeductible is 500 × 0.5 = 250, shown as
            // "$250", and UrgentCare is 40 × 0.5 = 20, shown as "$20". With 0.04, PrimaryCareVisit
            // is 0.4, which rounds to "$0".
            var getRandomTierBenefit = new Func<double, BenefitTier>(
                multiplier =>
                {
                    // The base amounts keep fixed ratios before rounding because they share one
                    // multiplier. FamilyDeductible is 1.5 times IndividualDeductible (750 against
                    // 500), and EmergencyCareTier2 always sits slightly above EmergencyCare (80
                    // against 75).
                    return new BenefitTier
                    {
                        EmergencyCare = formatDollars(75 * multiplier),
                        EmergencyCareTier2 = formatDollars(80 * multiplier),
                        PrimaryCareVisit = formatDollars(10 * multiplier),
                        SpecialtyVisit = formatDollars(45 * multiplier),
                        UrgentCare = formatDollars(40 * multiplier),
                        IndividualDeductible = formatDollars(500 * multiplier),
                        IndividualOutOfPocketMax = formatDollars(3000 * multiplier),
                        FamilyDeductible = formatDollars(750 * multiplier),
                        FamilyOutOfPocketMax = formatDollars(6500 * multiplier)
                    };
                });

            // make good benefits model
            var benefits = new Benefits
            {
                ArePrescriptionDrugBenefitsAvailable = this.GetRandomBool(),
                AreWellnessBenefitsAvailable = this.GetRandomBool(),
                StartDate = new DateTime(2017, 1, 1),
                CoveredUntil = this.GetRandomBool() ? new DateTime(2017, 12, 31) : (DateTime?)null,
                IsSbcAvailable = this.GetRandomBool(),
                Name = "Plan Name",
                PlanType = this.GetRandomComputedPlanType(),
                TierOne = this.GetRandomBool() ? getRandomTierBenefit(this.random.NextDouble()) : null,
                Preferred = this.GetRandomBool() ? getRandomTierBenefit(this.random.NextDouble()) : null,
                NonPreferred = this.GetRandomBool() ? getRandomTierBenefit(this.random.NextDouble()) : null,
                HasDentalBenefit = this.GetRandomBool(),
                HasVisionBenefit = this.GetRandomBool()
            };

            // put benefits into errorable
            var benefitsEr = new Errorable<Benefits>(benefits);

            // make bad benefits model
            var badBenefitsErr = new Errorable<Benefits>(new Benefits())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(benefitsEr, badBenefitsErr, successWeight: 0.01, badModelWeight: 0.01, timeoutWeight: 0.01, unhandledExceptionWeight: 0);
        }

        /// <summary>
        /// Does not go through MockHelpers. Whatever the arguments, it always completes with a
        /// RevoAuth whose only set field is ErrorCode "ZX103", so callers of this method always
        /// receive that error code. isSytato and email are not read.
        /// </summary>
        public virtual Task<Errorable<RevoAuth>> GetRevoAuthorizationAsync(string accessToken, string memberNumber, string email, bool isSytato)
        {
            // Task.Run queues the construction on the thread pool, so the result arrives
            // asynchronously even though no I/O is done. No delay is added before the result is
            // available.
            return Task.Run(() =>
                {
                    // The model is passed straight to the Errorable constructor, with no second,
                    // bad model alongside it. Every call therefore produces this same shape.
                    return new Errorable<RevoAuth>(
                        new RevoAuth
                        {
                            ErrorCode = "ZX103"
                        });
                });
        }

        /// <summary>
        /// GetSbcPdf and the four download methods after it all go through DownloadFileAsync. Only
        /// the descriptor at the start of the local file name differs between them. accessToken is
        /// forwarded for the download itself.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetSbcPdf(string accessToken, string memberNumber)
        {
            // The "sbc" descriptor gives a local name of the form "sbc-<transformed number>.pdf".
            return this.DownloadFileAsync("sbc", memberNumber, accessToken);
        }

        /// <summary>
        /// This is the same path as GetSbcPdf, but the "doc" descriptor keeps its local file name
        /// apart from the other documents for the same member.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetDocPdf(string accessToken, string memberNumber)
        {
            return this.DownloadFileAsync("doc", memberNumber, accessToken);
        }

        /// <summary>
        /// planId and groupId are accepted but used neither in the file name nor in the URL. Two
        /// different plans for one member therefore map to the same local "wellness" file.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetWellnessPdf(string accessToken, string memberNumber, string planId, string groupId)
        {
            return this.DownloadFileAsync("wellness", memberNumber, accessToken);
        }

        /// <summary>
        /// As in GetWellnessPdf, planId and groupId do not affect the result. Only memberNumber and
        /// the "formulary" descriptor shape the local file name.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetFormularyPdf(string accessToken, string memberNumber, string planId, string groupId)
        {
            return this.DownloadFileAsync("formulary", memberNumber, accessToken);
        }

        /// <summary>
        /// Takes the member number from request.MemberNumber rather than from the memberNumber
        /// parameter, so the file name follows the request object. A null request throws when its
        /// MemberNumber is read, before any download starts.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetLetterPdf(string accessToken, string memberNumber, GetLetterRequest request)
        {
            return this.DownloadFileAsync("letter", request.MemberNumber, accessToken);
        }

        /// <summary>
        /// Reports the nurse line as available whatever the member, group or plan code is; none of
        /// the four arguments is read. Only badModelWeight is named, at 0.01, and the other weights
        /// keep MockTask's defaults.
        /// </summary>
        public virtual async Task<Errorable<FeatureAvailability>> GetNurseContactAvailability(string accessToken, string memberNumber, string groupId, string planCode)
        {
            // IsAvailable is the only field set on the good model. The bad model wraps a
            // FeatureAvailability with nothing set, paired with the error text.
            var availableModel = new Errorable<FeatureAvailability>(new FeatureAvailability { IsAvailable = true });

            return await MockHelpers.MockTask(availableModel, new Errorable<FeatureAvailability>(new FeatureAvailability())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            },
            badModelWeight: 0.01);
        }

        /// <summary>
        /// Builds a local file name from the descriptor and the transformed member number, then
        /// hands the download to FileService along with a lifetime and the access token. Every
        /// descriptor asks for the same remote brochure, so the five PDF methods differ only in the
        /// local name they store it under. The returned task is FileService's own task, passed back
        /// without awaiting it.
        /// </summary>
        private Task<Errorable<DownloadFileResult>> DownloadFileAsync(string fileDescriptor, string memberNumber, string accessToken)
        {
            // The file name uses the result of ToCaesarCipher rather than memberNumber itself. The
            // same member and descriptor therefore give the same name on every call.
            var obfuscatedMemberNumber = memberNumber.ToCaesarCipher();

            // For example, descriptor "letter" gives "letter-" followed by the transformed number
            // and ".pdf". Each descriptor keeps its own name for the same member.
            var localFilename = $"{fileDescriptor}-{obfuscatedMemberNumber}.pdf";

            // DateTime.Now is local time, so the lifetime passed to FileService is two minutes
            // after the moment of the call, measured in the device's time zone.
            var lifetime = DateTime.Now.AddMinutes(2);

            // The Uri is an absolute, fixed address. Member and descriptor change only the local
            // name, while accessToken travels with the request to FileService.
            return this.fileService.DownloadFileAsync(new Uri("https://www.lakesidecare.example/media/Resources/be-healthy-brochure.pdf"), localFilename, lifetime, accessToken);
        }

        /// <summary>
        /// random.Next(1, 13) returns a whole number from 1 to 12, each with chance 1/12. Values 1
        /// to 11 map to single or combined ComputedPlanType flags, and 12 is the one value left for
        /// default, which gives None. GetMemberBenefits is its only caller here, so PlanType is
        /// None on about one call in twelve.
        /// </summary>
        private ComputedPlanType GetRandomComputedPlanType()
        {
            // The upper bound of Next is exclusive, which is why 13 is passed to reach 12.
            switch (this.random.Next(1, 13))
            {
                case 1:
                    return ComputedPlanType.Medicare;
                case 2:
                    // Combines two flags with bitwise OR, as cases 6 and 7 also do, so PlanType
                    // can carry more than one flag set at once. Cases 1 and 2 both include
                    // Medicare, and cases 5 to 7 all include Group.
                    return ComputedPlanType.Medicare | ComputedPlanType.Individual;
                case 3:
                    return ComputedPlanType.Pos;
                case 4:
                    return ComputedPlanType.Medicaid;
                case 5:
                    return ComputedPlanType.Group;
                case 6:
                    return ComputedPlanType.Group | ComputedPlanType.Pos;
                case 7:
                    return ComputedPlanType.Group | ComputedPlanType.Hmo;
                case 8:
                    return ComputedPlanType.Dental;
                case 9:
                    return ComputedPlanType.Ppo;
                case 10:
                    return ComputedPlanType.Hmo;
                case 11:
                    return ComputedPlanType.Individual;
                // Only 12 reaches this branch, since 1 to 11 each have a case of their own.
                default:
                    return ComputedPlanType.None;
            }
        }

        /// <summary>
        /// Next(1, 10) returns 1 through 9, and values 5 to 9 pass the test "&gt; 4". True
        /// therefore comes back with chance 5/9, about 56 percent, not one half. Every probability
        /// quoted for the random fields in this class is built from this 5/9.
        /// </summary>
        private bool GetRandomBool()
        {
            // Each call consumes exactly one draw from the shared generator.
            return this.random.Next(1, 10) > 4;
        }

        /// <summary>
        /// Returns possibleText with chance 5/9 and null with chance 4/9, using one draw from the
        /// shared generator.
        /// </summary>
        private string GetTextOrNullRandomly(string possibleText)
        {
            // The negation sends the 4/9 false case to null and lets the 5/9 true case fall
            // through to the text.
            if (!this.GetRandomBool())
            {
                return null;
            }

            return possibleText;
        }

        /// <summary>
        /// Draws a weight from 1 to 9 once and tests it in rising order. A weight of 1 (chance 1/9)
        /// gives a date ten days in the past, 2 to 6 (chance 5/9) gives a date ten days ahead, and
        /// 7 to 9 (chance 3/9) gives null. The tests must stay in this order, because the "&lt; 7"
        /// test on its own would also catch 1.
        /// </summary>
        private DateTime? GetPasswordExpirationDate()
        {
            // A single draw is shared by both tests, so the three outcomes cannot overlap.
            var weight = this.random.Next(1, 10);

            if (weight < 2)
            {
                // expired
                return DateTime.Now.AddDays(-10);
            }

            // Reached only when weight is at least 2, so this branch covers the values 2 to 6.
            if (weight < 7)
            {
                // about to expire
                return DateTime.Now.AddDays(10);
            }

            // set to null
            return null;
        }

        /// <summary>
        /// Returns the household list for a member. The second fixed number gets the two-person Doe
        /// household, and every other value gets the four-person Williams household. Null also gets
        /// the Williams list, because string == does not throw on null. Both paths pass only
        /// badModelWeight 0.01 to MockTask, and accessToken is not read.
        /// </summary>
        public virtual async Task<Errorable<ObservableCollection<MobileMemberDemographics>>> GetFamily(string accessToken, string memberNumber)
        {
            // This is an exact, case-sensitive string comparison, so the number must match the
            // second entry of MemberNumbers character for character.
            if (memberNumber == "94012345679")
            {
                // All dates are parsed with InvariantCulture, which reads month/day/year, so the
                // results do not depend on the device culture. "2/29/1912" parses because 1912 is
                // a leap year.
                var model = new Errorable<ObservableCollection<MobileMemberDemographics>>(new ObservableCollection<MobileMemberDemographics>
                {
                    new MobileMemberDemographics
                    {
                        // The first entry carries the requested number and is marked Self. The
                        // spouse entry uses a separate fixed number that does not depend on the
                        // input.
                        Number = "94012345679",
                        FirstName = "John",
                        LastName = "Doe",
                        AddressLine1 = "402 W UNIVERSITY AVE",
                        AddressLine2 = "APT 201",
                        City = "CHAMPAIGN",
                        State = "IL",
                        Zip = "61820",
                        County = "CHAMPAIGN",
                        Phones = new List<string> { "217-555-1234", "217-555-4321" },
                        Providers = new List<Provider> { new Provider { Name = "Not Required" } },
                        IsOutOfArea = true,
                        DateOfBirth = DateTime.Parse("2/29/1912", CultureInfo.InvariantCulture),
                        Gender = "Male",
                        MaritalStatus = "Married",
                        RelationshipToSubscriber = "Self",
                        PcpName = "Some Guy, MD",
                        PcpNumber = "000001",
                        IsSubscriber = true,
                        StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                        IsPcpChangeAllowed = true
                    },
                    new MobileMemberDemographics
                    {
                        Number = "94000000002",
                        FirstName = "Jane",
                        LastName = "Doe",
                        AddressLine1 = "306 SOMEOTHERPLACE LN.",
                        City = "CHAMPAIGN",
                        State = "IL",
                        Zip = "61821",
                        County = "CHAMPAIGN",
                        Phones = new List<string> { "217-555-1234", "217-555-4321" },
                        Providers = new List<Provider> { new Provider { Name = "Doctor Person" }, new Provider { Name = "Another Doctor" } },
                        IsOutOfArea = true,
                        DateOfBirth = DateTime.Parse("8/7/1953", CultureInfo.InvariantCulture),
                        Gender = "Female",
                        MaritalStatus = "Married",
                        RelationshipToSubscriber = "Spouse",
                        PcpName = "Some Guy, MD",
                        PcpNumber = "000001",
                        IsSubscriber = true,
                        StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                        IsPcpChangeAllowed = true
                    }
                });

                // make bad model
                var badModelEr = new Errorable<ObservableCollection<MobileMemberDemographics>>(new ObservableCollection<MobileMemberDemographics>())
                {
                    UserFriendlyError = "There was a mock service error. Please try again."
                };

                // The early return means the Williams list below is built only for other numbers.
                return await MockHelpers.MockTask(model, badModelEr, badModelWeight: 0.01);
            }

            // The Williams household has Matthew as Self, a spouse at a different address and two
            // children. The children share the parents' address and have their own primary care
            // physician number, 000002.
            var modelErr = new Errorable<ObservableCollection<MobileMemberDemographics>>(new ObservableCollection<MobileMemberDemographics>
            {
                new MobileMemberDemographics
                {
                    // Number is a fixed literal, not memberNumber, so every caller that reaches
                    // this list sees the same first number, whatever was requested.
                    Number = "94012345678",
                    FirstName = "Matthew",
                    LastName = "Williams",
                    AddressLine1 = "311 W UNIVERSITY AVE",
                    AddressLine2 = "APT 201",
                    City = "CHAMPAIGN",
                    State = "IL",
                    Zip = "61820",
                    County = "CHAMPAIGN",
                    Phones = new List<string> { "217-555-1234", "217-555-4321" },
                    Providers = new List<Provider> { new Provider { Name = "Not Required" } },
                    IsOutOfArea = true,
                    DateOfBirth = DateTime.Parse("2/29/1912", CultureInfo.InvariantCulture),
                    Gender = "Male",
                    MaritalStatus = "Married",
                    RelationshipToSubscriber = "Self",
                    PcpName = "Some Guy, MD",
                    PcpNumber = "000001",
                    IsSubscriber = true,
                    StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                    IsPcpChangeAllowed = true
                },
                new MobileMemberDemographics
                {
                    Number = "94000000002",
                    FirstName = "Ann",
                    LastName = "Williams",
                    AddressLine1 = "204 SOMEOTHERPLACE LN.",
                    City = "CHAMPAIGN",
                    State = "IL",
                    Zip = "61821",
                    County = "CHAMPAIGN",
                    Phones = new List<string> { "217-555-1234", "217-555-4321" },
                    Providers = new List<Provider> { new Provider { Name = "Doctor Person" }, new Provider { Name = "Another Doctor" } },
                    IsOutOfArea = true,
                    DateOfBirth = DateTime.Parse("8/7/1953", CultureInfo.InvariantCulture),
                    Gender = "Female",
                    MaritalStatus = "Married",
                    RelationshipToSubscriber = "Spouse",
                    PcpName = "Some Guy, MD",
                    PcpNumber = "000001",
                    IsSubscriber = true,
                    StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                    IsPcpChangeAllowed = true
                },
                new MobileMemberDemographics
                {
                    Number = "94000000003",
                    FirstName = "Rebecca",
                    LastName = "Williams",
                    AddressLine1 = "311 W UNIVERSITY AVE",
                    AddressLine2 = "APT 201",
                    City = "CHAMPAIGN",
                    State = "IL",
                    Zip = "61820",
                    County = "CHAMPAIGN",
                    Phones = new List<string> { "217-555-1234", "217-555-4321" },
                    Providers = new List<Provider> { new Provider { Name = "Not Required" } },
                    IsOutOfArea = true,
                    DateOfBirth = DateTime.Parse("3/21/2015", CultureInfo.InvariantCulture),
                    Gender = "Male",
                    MaritalStatus = "Single",
                    RelationshipToSubscriber = "Child",
                    PcpName = "Some Otherguy, MD",
                    PcpNumber = "000002",
                    IsSubscriber = true,
                    StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                    IsPcpChangeAllowed = true
                },
                new MobileMemberDemographics
                {
                    Number = "94000000004",
                    FirstName = "Justin",
                    LastName = "Williams",
                    AddressLine1 = "311 W UNIVERSITY AVE",
                    AddressLine2 = "APT 201",
                    City = "CHAMPAIGN",
                    State = "IL",
                    Zip = "61820",
                    County = "CHAMPAIGN",
                    Phones = new List<string> { "217-555-1234", "217-555-4321" },
                    Providers = new List<Provider> { new Provider { Name = "Not Required" } },
                    IsOutOfArea = true,
                    DateOfBirth = DateTime.Parse("3/21/2016", CultureInfo.InvariantCulture),
                    Gender = "Male",
                    MaritalStatus = "Single",
                    RelationshipToSubscriber = "Child",
                    PcpName = "Some Otherguy, MD",
                    PcpNumber = "000002",
                    IsSubscriber = true,
                    StartingDate = DateTime.Parse("1/1/2018", CultureInfo.InvariantCulture),
                    IsPcpChangeAllowed = true
                }
            });

            // make bad model
            var badModelEr2 = new Errorable<ObservableCollection<MobileMemberDemographics>>(new ObservableCollection<MobileMemberDemographics>())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // Uses the same weight as the Doe branch, so both households have the same failure
            // odds.
            return await MockHelpers.MockTask(modelErr, badModelEr2, badModelWeight: 0.01);
        }

        /// <summary>
        /// Returns fixed links for the legal pages. MemberAgreementUrl and
        /// ProviderSearchDisclaimerUrl are empty strings rather than null, so a check for null
        /// alone would treat them as present. Only successWeight is named, at 0.01. accessToken is
        /// not read.
        /// </summary>
        public virtual async Task<Errorable<LegalPdfUrls>> GetLegalPdfUrls(string accessToken)
        {
            // make a good model
            var model = new LegalPdfUrls
            {
                ComplianceLineUrl = "https://www.lakesidecare.example/compliance_line",
                LegalAndPrivacyUrl = "https://www.lakesidecare.example/privacy-policy",
                PrivacyPracticesUrl = "https://www.lakesidecare.example/media/Resources/privacy_practices.pdf",
                MedicarePrivacyPracticesUrl = "https://www.lakesidecare.example/media/Resources/medicare-privacy-practices.pdf",
                CodeOfConductUrl = "https://www.lakesidecare.example/media/code_of_conduct_web.pdf",
                RightsAndResponsibilitiesUrl = "https://www.lakesidecare.example/media/Resources/cmp-RandR.pdf",
                NonDiscriminationUrl = "https://www.lakesidecare.example/media/Resources/cmp-nondiscnotice15.pdf",
                MemberAgreementUrl = string.Empty,
                ProviderSearchDisclaimerUrl = string.Empty,
                MedicareDisclaimerUrl = "https://medicare.lakesidecare.example/disclaimers"
            };

            // put model into errorable
            var modelEr = new Errorable<LegalPdfUrls>(model);

            // make bad model
            var badModelEr = new Errorable<LegalPdfUrls>(new LegalPdfUrls())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(
                       modelEr,
                       badModelEr,
                       successWeight: 0.01);
        }

        /// <summary>
        /// Returns the window of the last 60 days ending today. It is computed from DateTime.Today
        /// at call time, so both ends have a midnight time part. memberNumber and accessToken are
        /// not read, and only successWeight is named, at 0.01.
        /// </summary>
        public virtual async Task<Errorable<GetDefaultDateRangeResponse>> GetDefaultDates(string accessToken, string memberNumber)
        {
            // make a good model
            var model = new GetDefaultDateRangeResponse
            {
                DateFrom = DateTime.Today.AddDays(-60), // dates don't matter for mocking
                DateTo = DateTime.Today
            };

            // put model into errorable
            var modelEr = new Errorable<GetDefaultDateRangeResponse>(model);

            // make bad model
            var badModelEr = new Errorable<GetDefaultDateRangeResponse>(new GetDefaultDateRangeResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(
                       modelEr,
                       badModelEr,
                       successWeight: 0.01);
        }

        /// <summary>
        /// Picks the data set by the member number's last character. A number ending in "8", such
        /// as the first fixed number, gets the multi-period family data, and any other number gets
        /// the single-member data. memberNumber must not be null, since EndsWith is called on it.
        /// The final call sets the success, bad-model and timeout weights to 0.01 each, while
        /// unhandledExceptionWeight keeps its default.
        /// </summary>
        public async Task<Errorable<GetSpendingResponse>> GetSpendingAsync(string accessToken, string memberNumber, string benefitPeriodKey)
        {
            // make a good model
            var model = memberNumber.EndsWith("8") ?
                GetSpendingResponseForFamily(memberNumber, benefitPeriodKey)
                : GetSpendingResponseForSingleNoFamily(memberNumber, benefitPeriodKey);

            // put model into errorable
            var modelEr = new Errorable<GetSpendingResponse>(model);

            // make bad model
            var badModelEr = new Errorable<GetSpendingResponse>(new GetSpendingResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(
                       modelEr,
                       badModelEr,
                       successWeight: 0.01,
                       badModelWeight: 0.01,
                       timeoutWeight: 0.01);
        }

        /// <summary>
        /// Returns the same figures whichever period is asked for. benefitPeriodKey only fills
        /// BenefitPeriodKey, falling back to the 2017 key when it is null. The three periods appear
        /// under identical keys in both dictionaries, so a key chosen from one always finds its
        /// details in the other.
        /// </summary>
        private static GetSpendingResponse GetSpendingResponseForSingleNoFamily(string memberNumber, string benefitPeriodKey)
        {
            return new GetSpendingResponse
            {
                AvailableBenefitPeriods = new Dictionary<string, string>
                {
                    { "2017S0003D55D20170102", "01/02/2017 - 12/31/2017 - RIVERBEND MEDICAL QHDHP (55Z)" },
                    { "2016S0003D55D20160102", "01/02/2016 - 12/31/2016 - RIVERBEND MEDICAL QHDHP (55Z)" },
                    { "2015S0003D55D20150102", "01/02/2015 - 12/31/2015 - RIVERBEND MEDICAL QHDHP (55Z)" }
                },
                AvailableBenefitPeriodDetails = new Dictionary<string, Period>
                {
                    { "2017S0003D55D20170102", new Period { EffectiveDate = DateTime.Parse("01/02/2017", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2017", CultureInfo.InvariantCulture), PlanId = "55Z", PlanName = "RIVERBEND MEDICAL QHDHP" } },
                    { "2016S0003D55D20160102", new Period { EffectiveDate = DateTime.Parse("01/02/2016", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2016", CultureInfo.InvariantCulture), PlanId = "55Z", PlanName = "RIVERBEND MEDICAL QHDHP" } },
                    { "2015S0003D55D20150102", new Period { EffectiveDate = DateTime.Parse("01/02/2015", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2015", CultureInfo.InvariantCulture), PlanId = "55Z", PlanName = "RIVERBEND MEDICAL QHDHP" } }
                },
                BenefitPeriodEffectiveDate = DateTime.Parse("1/2/2017", CultureInfo.InvariantCulture),
                BenefitPeriodKey = benefitPeriodKey ?? "2017S0003D55D20170102",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2017", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55Z",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // The deductible counts toward out-of-pocket here, and the figures agree.
                        // 2000 − 1753.44 = 246.56 has been spent on the deductible, and 4000 −
                        // 3753.44 = 246.56 has been spent out of pocket. The family fields are
                        // null because this response has only one member.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // Decimal literals with an m suffix keep the amounts exact, so
                                // subtracting remaining from maximum gives whole cents without
                                // binary rounding.
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 1753.4400m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    },
                    new Tier
                    {
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // In the non-preferred tier, nothing has been used yet: both
                                // remaining amounts equal their maximums, 4000 and 25000.
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 4000.0000m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 25000.0000m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Nonpreferred
                    }
                }
            };
        }

        /// <summary>
        /// Builds all seven period responses on every call and returns one of them chosen by
        /// benefitPeriodKey. All seven share the same two dictionaries, so whichever response is
        /// returned lists every period, and the caller can ask for another period by its key.
        /// Member numbers for the two dependants come from AccumTestHelpers.GetMemberNumber, given
        /// the subscriber's number together with "2" or "3".
        /// </summary>
        private static GetSpendingResponse GetSpendingResponseForFamily(string memberNumber, string benefitPeriodKey)
        {
            // Every key here must match a case in the switch at the end of the method exactly. A
            // key added here without a matching case would return the 2017 response instead.
            var availablePlans = new Dictionary<string, string>
            {
                { "2017S0003D55D20170101", "01/01/2017 - 12/31/2017 - RIVERBEND MEDICAL QHDHP (55D)" },
                { "2016S0003D55D20160101", "01/01/2016 - 12/31/2016 - Unlimited OOP" },
                { "2015S0003D55D20150101", "01/01/2015 - 12/31/2015 - No deductible" },
                { "2014S0003D55D20140101", "01/01/2014 - 12/31/2014 - No out of pocket" },
                { "2013S0003D55D20130101", "01/01/2013 - 12/31/2013 - No ded, no oop" },
                { "2012S0003D55D20120101", "01/01/2012 - 12/31/2012 - Triple tier" },
                { "2011S0003D55D20110101", "01/01/2011 - 12/31/2011 - Family plan" }
            };

            // Only the 2017 entry carries a plan id and name. The other six use empty strings,
            // while their descriptions in availablePlans name the case each one covers.
            var availablePlanDetails = new Dictionary<string, Period>
            {
                { "2017S0003D55D20170101", new Period { EffectiveDate = DateTime.Parse("01/01/2017", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2017", CultureInfo.InvariantCulture), PlanId = "55D", PlanName = "RIVERBEND MEDICAL QHDHP" } },
                { "2016S0003D55D20160101", new Period { EffectiveDate = DateTime.Parse("01/01/2016", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2016", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } },
                { "2015S0003D55D20150101", new Period { EffectiveDate = DateTime.Parse("01/01/2015", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2015", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } },
                { "2014S0003D55D20140101", new Period { EffectiveDate = DateTime.Parse("01/01/2014", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2014", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } },
                { "2013S0003D55D20130101", new Period { EffectiveDate = DateTime.Parse("01/01/2013", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2013", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } },
                { "2012S0003D55D20120101", new Period { EffectiveDate = DateTime.Parse("01/01/2012", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2012", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } },
                { "2011S0003D55D20110101", new Period { EffectiveDate = DateTime.Parse("01/01/2011", CultureInfo.InvariantCulture), TermDate = DateTime.Parse("12/31/2011", CultureInfo.InvariantCulture), PlanId = string.Empty, PlanName = string.Empty } }
            };

            // When benefitPeriodKey is null, the switch falls to default and this response comes
            // back with its key set to the 2017 key. An unrecognised non-null key also returns
            // this response, and that key is copied into BenefitPeriodKey as it was given.
            var spending2017 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2017", CultureInfo.InvariantCulture),
                BenefitPeriodKey = benefitPeriodKey ?? "2017S0003D55D20170101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2017", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // The family deductible is shown as amounts, 3000 maximum with 452.1
                        // remaining, next to each member's own figures. The family out-of-pocket
                        // is set further down, at 5000 maximum with 2543.23 remaining.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = new DeductibleFamilyMemberMax { Maximum = 3000m, Remaining = 452.1m },
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>()
                        {
                            new Member
                            {
                                // Matthew is 13.5 short of his 2000 deductible, while Ann has
                                // 1999.44 left. This puts two members at opposite ends of the same
                                // scale.
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 13.5m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 1999.4400m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 0m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = new OutOfPocketFamilyMemberMax
                        {
                            IsUnlimited = false,
                            Maximum = 5000m,
                            Remaining = 2543.23m,
                        },
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    },
                    new Tier
                    {
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = new FamilyMemberMeet { NumberOfMembers = 3, NumberOfMembersMet = 0 },
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // This tier gives family progress as counts rather than amounts.
                                // The deductible has been met by 0 of 3 members, and out-of-pocket
                                // by 1 of 3. The one member is Rebecca, whose IsOutOfPocketMet is
                                // true and whose OutOfPocketRemaining is 0.
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 1m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 25000.0000m
                            },
                            new Member
                            {
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 1222.0000m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 25000.0000m
                            },
                            new Member
                            {
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 3567m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = true,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 0m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = new FamilyMemberMeet { NumberOfMembers = 3, NumberOfMembersMet = 1 },
                        TierType = TierType.Nonpreferred
                    }
                }
            };

            // This is the unlimited out-of-pocket case. Every member sets IsOutOfPocketUnlimited
            // to true, and the family maximum sets only IsUnlimited. The numeric out-of-pocket
            // fields still carry values, and Messages is an empty object rather than null.
            var spending2016 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2016", CultureInfo.InvariantCulture),
                BenefitPeriodKey = "2016S0003D55D20160101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2016", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // There is a single Preferred tier with three members and no family
                        // deductible figures.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // Matthew has 1500 of 2000 remaining, so 500 has been used.
                                // Rebecca's remaining is 0.
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 1500m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = true,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 2010m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = true,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 4000.0000m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 0m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = true,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 4000.0000m
                            }
                        },
                        Messages = new Messages(),
                        OutOfPocketFamilyMemberMax = new OutOfPocketFamilyMemberMax { IsUnlimited = true },
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    }
                }
            };

            // This is the no-deductible case for one member: the deductible fields are null, but
            // out-of-pocket shows 405 maximum with 201 remaining, so 204 has been used.
            var spending2015 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2015", CultureInfo.InvariantCulture),
                BenefitPeriodKey = "2015S0003D55D20150101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2015", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // Messages sets only DeductibleToOutOfPocket and MobileMessages, so
                        // ValuesAreDollarAmounts and WebMessages keep the defaults of Messages.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // Null deductible amounts sit alongside IsDeductibleMet false, so
                                // a screen has to read the deductible as absent rather than as
                                // unmet.
                                DeductibleMaximum = null,
                                DeductibleRemaining = null,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 405m,
                                OutOfPocketRemaining = 201m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "Ded applies to oop",
                            MobileMessages = new List<string> { "Ded applies to oop" }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    }
                }
            };

            // This is the no-out-of-pocket case: one member with a deductible of 100 and 25
            // remaining, so 75 has been used, and both out-of-pocket fields null.
            var spending2014 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2014", CultureInfo.InvariantCulture),
                BenefitPeriodKey = "2014S0003D55D20140101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2014", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // IsOutOfPocketMet stays false although there is no out-of-pocket
                                // maximum at all.
                                DeductibleMaximum = 100m,
                                DeductibleRemaining = 25m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = null,
                                OutOfPocketRemaining = null
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "Ded applies to oop",
                            MobileMessages = new List<string> { "Ded applies to oop" }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    }
                }
            };

            // This is the case with neither figure: every amount is null,
            // DeductibleAppliesToOutOfPocket is false, and the only tier is Nonpreferred rather
            // than Preferred.
            var spending2013 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2013", CultureInfo.InvariantCulture),
                BenefitPeriodKey = "2013S0003D55D20130101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2013", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // This is the one tier in the family data whose deductible does not count
                        // toward out-of-pocket, and its Messages has no DeductibleToOutOfPocket
                        // text.
                        DeductibleAppliesToOutOfPocket = false,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // All four amounts are null, so this member has no numbers to show
                                // in either column.
                                DeductibleMaximum = null,
                                DeductibleRemaining = null,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = null,
                                OutOfPocketRemaining = null
                            }
                        },
                        Messages = new Messages
                        {
                            MobileMessages = new List<string> { "Message 1" }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Nonpreferred
                    }
                }
            };

            // This is the three-tier case, with TierOne, Preferred and Nonpreferred in that order.
            // It is also the only response here that sets IsHmo, to false.
            var spending2012 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2012", CultureInfo.InvariantCulture),
                BenefitPeriodKey = benefitPeriodKey ?? "2012S0003D55D20120101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2012", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                IsHmo = false,
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // In TierOne the family deductible is fully used, with 1000 maximum and 0
                        // remaining, while each member still shows an individual remaining amount.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = new DeductibleFamilyMemberMax { Maximum = 1000m, Remaining = 0m },
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // The member figures in TierOne and Preferred are identical. Only
                                // the family-level fields tell the two tiers apart.
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 13.5m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 1999.4400m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 2000m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = new FamilyMemberMeet { NumberOfMembers = 4, NumberOfMembersMet = 1 },
                        TierType = TierType.TierOne
                    },
                    new Tier
                    {
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = new DeductibleFamilyMemberMax { Maximum = 3000m, Remaining = 452.1m },
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // The Preferred tier repeats the family amounts of the 2017
                                // Preferred tier: deductible 3000 with 452.1 left, and
                                // out-of-pocket 5000 with 2543.23 left.
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 13.5m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 1999.4400m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            },
                            new Member
                            {
                                DeductibleMaximum = 2000.0000m,
                                DeductibleRemaining = 2000m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 4000.0000m,
                                OutOfPocketRemaining = 3753.4400m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = new OutOfPocketFamilyMemberMax
                        {
                            IsUnlimited = false,
                            Maximum = 5000m,
                            Remaining = 2543.23m,
                        },
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    },
                    new Tier
                    {
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = null,
                        DeductibleFamilyMemberMeet = new FamilyMemberMeet { NumberOfMembers = 3, NumberOfMembersMet = 0 },
                        Members = new List<Member>
                        {
                            new Member
                            {
                                // In the non-preferred tier, Matthew has met his deductible, with
                                // 0 of 4000 remaining and IsDeductibleMet true. He is the only
                                // member in any period here with that flag set.
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 0m,
                                FirstName = "MATTHEW",
                                FullName = "MATTHEW WILLIAMS",
                                IsDeductibleMet = true,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = true,
                                LastName = "WILLIAMS",
                                MemberNumber = memberNumber,
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 25000.0000m
                            },
                            new Member
                            {
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 1222.0000m,
                                FirstName = "ANN",
                                FullName = "ANN WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = false,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "2"),
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 25000.0000m
                            },
                            new Member
                            {
                                DeductibleMaximum = 4000.0000m,
                                DeductibleRemaining = 3567m,
                                FirstName = "REBECCA",
                                FullName = "REBECCA WILLIAMS",
                                IsDeductibleMet = false,
                                IsOutOfPocketMet = true,
                                IsOutOfPocketUnlimited = false,
                                IsSubscriber = false,
                                LastName = "WILLIAMS",
                                MemberNumber = AccumTestHelpers.GetMemberNumber(memberNumber, "3"),
                                OutOfPocketMaximum = 25000.0000m,
                                OutOfPocketRemaining = 0m
                            }
                        },
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = null,
                        OutOfPocketFamilyMemberMeet = new FamilyMemberMeet { NumberOfMembers = 3, NumberOfMembersMet = 1 },
                        TierType = TierType.Nonpreferred
                    }
                }
            };

            // This is the family-plan case. It keeps benefitPeriodKey when the key is non-null,
            // though the switch reaches this response only through its own key.
            var spending2011 = new GetSpendingResponse
            {
                AvailableBenefitPeriods = availablePlans,
                AvailableBenefitPeriodDetails = availablePlanDetails,
                BenefitPeriodEffectiveDate = DateTime.Parse("1/1/2011", CultureInfo.InvariantCulture),
                BenefitPeriodKey = benefitPeriodKey ?? "2011S0003D55D20110101",
                BenefitPeriodTermDate = DateTime.Parse("12/31/2011", CultureInfo.InvariantCulture),
                Error = null,
                Exclusions = new List<string>(),
                GroupId = "S0003D",
                PlanId = "55D",
                Tiers = new List<Tier>
                {
                    new Tier
                    {
                        // The tier has an empty Members list, so only family-level figures exist:
                        // the 3000 deductible is fully used, and the 5000 out-of-pocket has not
                        // been touched.
                        DeductibleAppliesToOutOfPocket = true,
                        DeductibleFamilyMemberMax = new DeductibleFamilyMemberMax { Maximum = 3000m, Remaining = 0m },
                        DeductibleFamilyMemberMeet = null,
                        Members = new List<Member>(),
                        Messages = new Messages
                        {
                            DeductibleToOutOfPocket = "When paying a deductible, it also applies to the out-of-pocket maximum.",
                            ValuesAreDollarAmounts = "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                            MobileMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            },
                            WebMessages = new List<string>
                            {
                                "The values listed are the remaining dollar amounts required in order to reach the maximum.",
                                "When paying a deductible, it also applies to the out-of-pocket maximum."
                            }
                        },
                        OutOfPocketFamilyMemberMax = new OutOfPocketFamilyMemberMax
                        {
                            IsUnlimited = false,
                            Maximum = 5000m,
                            Remaining = 5000m,
                        },
                        OutOfPocketFamilyMemberMeet = null,
                        TierType = TierType.Preferred
                    }
                }
            };

            // Matches the key exactly and case-sensitively. Null and unknown keys go to default.
            switch (benefitPeriodKey)
            {
                // The cases list the same seven keys as availablePlans. Every response was already
                // built above, whether or not it is chosen.
                case "2017S0003D55D20170101":
                    return spending2017;
                case "2016S0003D55D20160101":
                    return spending2016;
                case "2015S0003D55D20150101":
                    return spending2015;
                case "2014S0003D55D20140101":
                    return spending2014;
                case "2013S0003D55D20130101":
                    return spending2013;
                case "2012S0003D55D20120101":
                    return spending2012;
                case "2011S0003D55D20110101":
                    return spending2011;
                default:
                    // This is the fallback for null or unmatched keys. It is the same object as
                    // the "2017" case.
                    return spending2017;
            }
        }

        /// <summary>
        /// Returns a fixed formulary link whose Url is a path relative to the site, beginning with
        /// "/", rather than an absolute address. None of the arguments are read.
        /// </summary>
        public async Task<Errorable<FormularyLink>> GetFormularyLink(string accessToken, string memberNumber, string planCode, string groupId)
        {
            // make a good model
            var model = new Errorable<FormularyLink>(new FormularyLink
            {
                DrugFormularyId = 1,
                FormularyId = "661",
                IncludesPrescriptionBenefits = true,
                Text = "Public Sector Employee",
                Url = "/media/Resources/Lakeside-Care-Standard-Commercial-Formulary-2019.pdf"
            });

            // make bad model
            var badModelEr2 = new Errorable<FormularyLink>(new FormularyLink())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // No weights are named, so MockTask's defaults decide between the link and the bad
            // result.
            return await MockHelpers.MockTask(model, badModelEr2);
        }

        /// <summary>
        /// Returns three fixed care gaps that differ in which optional fields they fill. The first
        /// has a Url but no due date and no details. The second has a due date and details but no
        /// Url. The third adds a Phone. memberNumber, accessToken and useCache do not affect the
        /// result.
        /// </summary>
        public virtual async Task<Errorable<List<CareGap>>> GetCareGaps(string accessToken, string memberNumber, bool useCache)
        {
            // Every gap is built anew on each call, so the caller gets a list it can change
            // without affecting later calls.
            var gaps = new List<CareGap>
            {
                new CareGap
                {
                    // Id, Name and RecordType are set on every gap, while ServiceNeededByDate,
                    // Details, Url and Phone vary between them.
                    Id = "a470P000000Cn6XQAS",
                    Title = "Complete a health survey",
                    GapIdentified = "HRA Visit",
                    Name = "GAP-15185",
                    RecordType = "Health Survey",
                    ServiceNeededByDate = null,
                    Details = null,
                    Url = "https://somesurveryurl.com"
                },
                new CareGap
                {
                    Id = "a470P000000Cn8zQAC",
                    Title = "Schedule a Mammogram",
                    GapIdentified = "Mammogram",
                    Name = "GAP-15337",
                    RecordType = "Medical Services",
                    ServiceNeededByDate = new DateTime(2019, 12, 20),
                    Details = "Identify and treath health issues before they become worse.",
                    Url = null
                },
                new CareGap
                {
                    Id = "a470P123450Cn8zQAF",
                    Title = "Complete an Annual Medication Therapy Management Review",
                    GapIdentified = "????",
                    Name = "GAP-15339",
                    RecordType = "Medication Therapy Management",
                    ServiceNeededByDate = new DateTime(2019, 12, 25),
                    Details = "Call OptumRx’s MTM team at 1-866-352-5305 (TTY 711)",
                    Url = null,
                    Phone = "1-866-352-5305"
                }
            };

            var modelEr = new Errorable<List<CareGap>>(gaps);

            // make bad model
            var badModelEr = new Errorable<List<CareGap>>(new List<CareGap>())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // No weights are named here, as with GetFormularyLink and GetLogo.
            return await MockHelpers.MockTask(modelEr, badModelEr);
        }

        /// <summary>
        /// Reports one pending primary care physician change with status "Not Processed".
        /// EffectiveDate and SubmitDate both take DateTime.Today at call time. memberNumber and
        /// useCache are not read, and only successWeight is named, at 0.01.
        /// </summary>
        public virtual async Task<Errorable<MobilePcpChangeStatusResponse>> GetPcpChangeStatusAsync(string accessToken, string memberNumber, bool useCache)
        {
            // make a good model
            var model = new MobilePcpChangeStatusResponse
            {
                EffectiveDate = DateTime.Today,
                MemberName = "Matthew Williams",
                ProviderName = "Doctor Person, MD",
                ProviderNumber = "123456",
                RequestingRole = "Member",
                RequestingUserName = "Matthew Williams",
                Status = "Not Processed",
                SubmitDate = DateTime.Today
            };

            // put model into errorable
            var modelEr = new Errorable<MobilePcpChangeStatusResponse>(model);

            // make bad model
            var badModelEr = new Errorable<MobilePcpChangeStatusResponse>(new MobilePcpChangeStatusResponse())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(
                       modelEr,
                       badModelEr,
                       successWeight: 0.01);
        }

        /// <summary>
        /// Returns two invoices a month apart that share the same PaidThruDate1, with balances of
        /// 100 and 50. Dates are parsed with InvariantCulture as month/day/year. Only successWeight
        /// is named, at 0.01.
        /// </summary>
        public virtual async Task<Errorable<List<PremiumBillingDetail>>> GetPremium(string accessToken, string memberNumber)
        {
            // make a good model
            var model = new List<PremiumBillingDetail>
            {
                new PremiumBillingDetail
                {
                    // The second invoice keeps the first invoice's paid-through date, so the later
                    // bill shows as not yet paid through.
                    InvoiceDate = DateTime.Parse("2/1/2020", CultureInfo.InvariantCulture),
                    PaidThruDate1 = DateTime.Parse("2/14/2020", CultureInfo.InvariantCulture),
                    CurrentBalance = 100m
                },
                new PremiumBillingDetail
                {
                    InvoiceDate = DateTime.Parse("3/1/2020", CultureInfo.InvariantCulture),
                    PaidThruDate1 = DateTime.Parse("2/14/2020", CultureInfo.InvariantCulture),
                    CurrentBalance = 50m
                }
            };

            // put model into errorable
            var modelEr = new Errorable<List<PremiumBillingDetail>>(model);

            // make bad model
            var badModelEr = new Errorable<List<PremiumBillingDetail>>(new List<PremiumBillingDetail>())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // return errorable
            return await MockHelpers.MockTask(
                       modelEr,
                       badModelEr,
                       successWeight: 0.01);
        }

        /// <summary>
        /// Ignores the access token and the request, and returns whatever
        /// MockHelpers.MockEmptyResponse produces. The method is not async, so that task is handed
        /// back directly.
        /// </summary>
        public Task<Errorable<EmptyResponse>> ChangePcpAsync(string accessToken, MobilePcpChangeRequest request)
        {
            return MockHelpers.MockEmptyResponse();
        }

        /// <summary>
        /// The good model always has Logo "fc". GetMobileMemberAsync instead draws its logo at
        /// random, so the two methods can disagree for the same member. memberNumber is not read.
        /// </summary>
        public virtual async Task<Errorable<MobileLogo>> GetLogo(string memberNumber)
        {
            // make a good model
            var model = new Errorable<MobileLogo>(new MobileLogo
            {
                Logo = "fc"
            });

            // make bad model
            var badModelEr2 = new Errorable<MobileLogo>(new MobileLogo())
            {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            // No weights are named, so MockTask's defaults apply.
            return await MockHelpers.MockTask(model, badModelEr2);
        }

        /// <summary>
        /// Builds the fixed contact record used by GetCustomerServiceInformationAsync. Only
        /// BillPayAddress sets Attn, while MailingAddress and VisitingAddress leave it unset. The
        /// phone values are strings that mix digits and letters, so they are not in a plain numeric
        /// format.
        /// </summary>
        private CustomerServiceInformation GetMockCustomerServiceInformation()
        {
            return new CustomerServiceInformation
            {
                BillPayAddress = new CustomerServiceAddress
                {
                    Attn = "ATTN: BOB",
                    Name = "Lakeside Care",
                    AddressLine = "1 Main St",
                    CityStateZip = "City, State Zip"
                },
                ContactInstructions = "Contact instructions here",
                BillPayPhone = "1-pay-my-bill-1",
                CareCoordinationPhone = "1-car-for-coor",
                Email = "customerservice@test.email",
                Hours = "Customer Service Hours",
                MailingAddress = new CustomerServiceAddress
                {
                    Name = "Lakeside Care Mailing Address",
                    AddressLine = "2 Second Street",
                    CityStateZip = "Champaign, IL 61820"
                },
                NursePhone = "1-hlp-me-nurse",
                NursePhoneDescription = "Help Nurse",
                PaymentInstructions = "Payment instructions here",
                Phone = "1-800-cus-omer",
                TechSupportEmail = "tech@support.test.address",
                TechSupportPhone = "1-800-tech-sup",
                Tty = "tty",
                TtyRelay = "tty relay",
                TtyRelayDescription = "tty description",
                VisitingAddress = new CustomerServiceAddress
                {
                    Name = "Visit Lakeside Care",
                    AddressLine = "3 Third St",
                    CityStateZip = "Urbana, IL 61821"
                }
            };
        }
    }
}
