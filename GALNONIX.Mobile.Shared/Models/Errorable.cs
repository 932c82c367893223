/*
 * A result paired with an optional user-facing error text and an unauthorized flag; IsError treats
 * either as a failure and treats a null wrapper as no error.
 */
namespace GALNONIX.Mobile.Shared.Models
{
	public class Errorable<T> : IError
	{
		public Errorable(T model)
		{
			Model = model;
		}

		public T Model { get; set; }

		public string UserFriendlyError { get; set; }

		public bool IsUnauthorizedError { get; set; }
	}

	public static class Error
	{
		public static bool IsError(this IError error)
		{
			return error != null && (error.UserFriendlyError != null || error.IsUnauthorizedError);
		}
	}
}
