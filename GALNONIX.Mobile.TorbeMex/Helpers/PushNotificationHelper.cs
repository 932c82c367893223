/*
 * Turns a push notification's action type, key and link into a Xamarin Forms page wrapped in an
 * Errorable, and picks the icon for each type. Services and the session come from the dependency
 * service once, in the constructor. Session values are read through properties on each use, so PDF
 * pages that load lazily use the token current at load time. Claim pages fetch the claim header
 * first. Most other types build their page at once, without a network call. Any failure or unknown
 * type returns an Errorable with a null page and a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.Views.Claims;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Api.Letters.Contracts;
using GALNONIX.Api.Notifications.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
	public class PushNotificationHelper
	{
		#region Action Types

		public const string ClaimEob = "claim:eob";
		public const string ClaimNew = "claim:new";
		public const string ClaimComplete = "claim:complete";
		public const string BookletNew = "booklet:new";
		public const string SbcNew = "sbc:new";
		public const string LetterNewSfw = "letter:new:sfw";
		public const string LetterNew400 = "letter:new:400";
		public const string CardNew = "card:new";
		public const string QuestionResponse = "questionresponse";
		public const string CareGap = "caregap";
		public const string Marketing = "marketing";

		#endregion

		private readonly IDependencyService dependencyService;
		private readonly IClaimService claimService;
		private readonly Session session;
		private readonly IMemberDetailsService memberDetailsService;
		private readonly Launcher appLauncher;
		
		/// <summary>
		/// Expression-bodied, so each use reads the session's current value instead of a copy taken
		/// at construction.
		/// </summary>
		private string accessToken => session.AccessToken;
		private string activeMemberNumber => session.ActiveMemberNumber;
		/// <summary>
		/// A missing active user id becomes 0.
		/// </summary>
		private int userId => session.ActiveUserId.GetValueOrDefault();

		public PushNotificationHelper() : this(new DependencyServiceWrapper())
		{
		}

		public PushNotificationHelper(IDependencyService dependencyService)
		{
			this.dependencyService = dependencyService;
			this.claimService = dependencyService.Get<IClaimService>();
			this.session = this.dependencyService.Get<Session>();
			this.memberDetailsService = this.dependencyService.Get<IMemberDetailsService>();
			this.appLauncher = this.dependencyService.Get<Launcher>();
		}

		/// <summary>
		/// Returns an Errorable Page using the Xamarin Forms library (not the native library). Caller must handle any UI/Navigation stuff.
		/// </summary>
		public virtual Task<Errorable<Page>> GetPageAsync(string actionType, string actionKey, string actionLink, INavigation navigation)
		{
			// Blank or whitespace-only keys and links count as absent.
			bool hasKey = !string.IsNullOrWhiteSpace(actionKey);
			bool hasLink = !string.IsNullOrWhiteSpace(actionLink);

			// Matching ignores case and surrounding whitespace, so " Claim:EOB" selects ClaimEob;
			// a null type matches no case and falls to the error below.
			switch (actionType?.ToLowerInvariant().Trim())
			{
				case ClaimEob:
					if (hasKey) return this.GetClaimEobPageAsync(actionKey);
					// A known type with no key breaks out of the switch and also gets the error
					// result.
					break;
				case ClaimNew:
				case ClaimComplete:
					if (hasKey) return this.GetClaimCompletePageAsync(actionKey, navigation);
					break;
				case BookletNew:
					if (hasKey) return this.GetBookletNewPageAsync(actionKey);
					break;
				case SbcNew:
					if (hasKey) return this.GetSbcNewPageAsync(actionKey);
					break;
				case LetterNewSfw:
					if (hasKey) return this.GetLetterNewSfwPageAsync(actionKey);
					break;
				case LetterNew400:
					if (hasKey) return this.GetLetterNew400PageAsync(actionKey);
					break;
				case CardNew:
					if (hasKey) return this.GetCardNewPageAsync(actionKey);
					break;
				case QuestionResponse:
					if (hasKey) return this.GetQuestionResponseAsync(actionKey);
					break;
				case CareGap:
					if (hasKey) return this.GetCareGapPageAsync(actionKey);
					break;
				// Marketing always returns the activities page; the link is opened in the browser
				// first, and only when it is present.
				case Marketing:
					if (hasLink) this.appLauncher.Browse(actionLink);
					return Task.FromResult(new Errorable<Page>(new ActivitiesPage()));
			}

			return Task.FromResult(new Errorable<Page>(null)
			{
				UserFriendlyError = $"Sorry, there is a problem finding the item '{actionType}' with key '{actionKey}'."
			});
		}

		/// <summary>
		/// Claim types share one icon; the document, letter, card and care-gap types share another;
		/// unknown or null types get the general icon.
		/// </summary>
		public virtual string GetImageSourceString(string actionType)
		{
			switch (actionType?.ToLowerInvariant().Trim())
			{
				case ClaimEob:
				case ClaimNew:
				case ClaimComplete:
					return "notification-claim.png";
				case SbcNew:
				case BookletNew:
				case LetterNewSfw:
				case LetterNew400:
				case CardNew:
				case CareGap:
					return "notification-edelivery.png";
				case QuestionResponse:
					return "notification-nurse.png";
				default:
					return "notification-general.png";
			}
		}

		public virtual ImageSource GetImageSource(string actionType)
		{
			var imageSourceString = this.GetImageSourceString(actionType);
			// Themer is looked up on every call rather than held in a field.
			return this.dependencyService.Get<Themer>().GetImageSource(imageSourceString);
		}

		public virtual async Task<Errorable<Page>> GetClaimEobPageAsync(string actionKey)
		{
			var claimHeader = await this.GetClaimHeaderAsync(actionKey);
			// An invalid key or a failed claim lookup carries its error over into a page result
			// with no page.
			if (Error.IsError(claimHeader)) return ServiceHelpers.InjectErrorFrom(new Errorable<Page>(null), claimHeader);

			var eobRequest = new EobRequest
			{
				ClaimId = claimHeader.Model.Id,
				MemberNumber = claimHeader.Model.Member.Number,
				ViewingMemberNumber = this.activeMemberNumber
			};

			// The EOB request is fixed now, but GetEob runs only when the PdfPage invokes the
			// delegate.
			var page = new PdfPage("EOB", () => this.claimService.GetEob(this.accessToken, eobRequest));
			return new Errorable<Page>(page); 
		}

		public virtual async Task<Errorable<Page>> GetClaimCompletePageAsync(string actionKey, INavigation navigation)
		{
			var claimHeader = await this.GetClaimHeaderAsync(actionKey);
			if (Error.IsError(claimHeader)) return ServiceHelpers.InjectErrorFrom(new Errorable<Page>(null), claimHeader);

			var claimDetailModel = new ClaimHeaderModel(claimHeader.Model, navigation);
			var page = new ClaimDetailPage(claimDetailModel);
			return new Errorable<Page>(page);
		}

		public virtual Task<Errorable<Page>> GetBookletNewPageAsync(string actionKey)
		{
			return this.GetPdfPageAsync("DOC", () => this.memberDetailsService.GetDocPdf(accessToken, actionKey));
		}

		public virtual Task<Errorable<Page>> GetSbcNewPageAsync(string actionKey)
		{
			return this.GetPdfPageAsync("SBC", () => this.memberDetailsService.GetSbcPdf(this.accessToken, actionKey));
		}

		public virtual Task<Errorable<Page>> GetLetterNewSfwPageAsync(string actionKey)
		{
			return this.GetLetterPageAsync(actionKey, "SFW");
		}

		public virtual Task<Errorable<Page>> GetLetterNew400PageAsync(string actionKey)
		{
			return this.GetLetterPageAsync(actionKey, "400");
		}

		public virtual Task<Errorable<Page>> GetCardNewPageAsync(string actionKey)
		{
			// No lookup happens here; the key is handed straight to the card page.
			return Task.FromResult(new Errorable<Page>(new CardPage(actionKey)));
		}

		public virtual Task<Errorable<Page>> GetQuestionResponseAsync(string actionKey)
		{
			// Non-numeric keys such as "abc" fail here, before any page is built.
			if (!int.TryParse(actionKey, out var id))
			{
				var badActionKeyErrorablePage = new Errorable<Page>(null);
				badActionKeyErrorablePage.UserFriendlyError = $"Question id '{actionKey}' was invalid.";
				return Task.FromResult(badActionKeyErrorablePage);
			}

			return Task.FromResult(new Errorable<Page>(new MessageDetailPage(id)));
		}

		public virtual Task<Errorable<Page>> GetCareGapPageAsync(string actionKey)
		{
			return Task.FromResult(new Errorable<Page>(new HomePage(actionKey)));
		}

		/// <summary>
		/// Wraps an already-built page in a completed task; the download delegate runs later, when
		/// the page calls it.
		/// </summary>
		private Task<Errorable<Page>> GetPdfPageAsync(string title, Func<Task<Errorable<DownloadFileResult>>> get)
		{
			var page = new PdfPage(title, get);
			return Task.FromResult(new Errorable<Page>(page));
		}

		private Task<Errorable<Page>> GetLetterPageAsync(string actionKey, string source)
		{
			// The user id and member number are captured when the request is built, while the
			// token in the delegate is read when the PDF is fetched.
			var letterRequest = new GetLetterRequest(source, actionKey, userId, this.activeMemberNumber);
			var page = new PdfPage("Letter", () => this.memberDetailsService.GetLetterPdf(this.accessToken, this.activeMemberNumber, letterRequest));
			return Task.FromResult(new Errorable<Page>(page));
		}

		private async Task<Errorable<ClaimHeader>> GetClaimHeaderAsync(string actionKey)
		{
			// A key like "12a" returns an error without calling the claim service.
			if(!int.TryParse(actionKey, out var id))
			{
				return new Errorable<ClaimHeader>(null)
				{
					UserFriendlyError = $"Claim id '{actionKey}' was invalid."
				};
			}

			return await this.claimService.Detail(accessToken, activeMemberNumber, id);
		}

	}
}
