/*
 * Every method is virtual. Each builds a URI and passes it to Device.OpenUri, except Toast, which
 * looks up the platform's IToaster.
 */
using System;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Helpers
{
	// Hands web pages, calls, emails and maps to the phone, and shows toasts through its IToaster.
	public class Launcher
	{
		public enum ToastDuration
		{
			Short,
			Long
		}

		public virtual void Browse(string url)
		{
			// Blank input is ignored; a malformed URL makes new Uri throw.
			if (!string.IsNullOrWhiteSpace(url))
				Device.OpenUri(new Uri(url));
		}

		public virtual void Call(string phone)
		{
			// Spaces are dropped, so "555 123 4567" dials tel:5551234567.
			if (!string.IsNullOrWhiteSpace(phone))
				Device.OpenUri(new Uri("tel:" + phone.Replace(" ", "")));
		}

		public virtual void Email(string to, string subject, string body)
		{
			// Subject and body are escaped, with null becoming empty; the address goes in as
			// given.
			Device.OpenUri(new Uri($"mailto:{to}?subject={Uri.EscapeDataString(subject ?? "")}&body={Uri.EscapeDataString(body ?? "")}"));
		}

		public virtual void Map(string address)
		{
			// Line breaks become spaces before escaping, so a multi-line address is sent as one
			// query.
			var query = Uri.EscapeDataString(address?.Replace("\n", " ") ?? "");
			// iOS opens an Apple Maps web link; every other platform gets a geo: URI.
			Device.OpenUri(new Uri(Device.RuntimePlatform == Device.iOS ? "http://maps.apple.com/?q=" + query : "geo:0,0?q=" + query));
		}

		public virtual void Toast(string message, ToastDuration duration = ToastDuration.Long)
		{
			// With no IToaster registered, the toast is skipped.
			var toaster = DependencyService.Get<IToaster>();
			if (duration == ToastDuration.Short)
				toaster?.ShortToast(message);
			else
				toaster?.LongToast(message);
		}
	}
}
