/*
 * Builds a query string of the form function?name=value&name=value. The constructor that takes a
 * function name rejects a blank name. It adds a token parameter when the ISession resolved through
 * IDependencyService has an access token. AddParameter returns the builder so further pairs can be
 * chained, and ToString joins the pairs with '&' after the function name and '?'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.Shared
{
	public class QueryBuilder
	{
		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

		public QueryBuilder()
			: this(new DependencyServiceWrapper())
		{
		}

		public QueryBuilder(IDependencyService dependencyService)
		{
			session = dependencyService.Get<ISession>();
		}

		readonly ISession session;
		readonly string function;

		public QueryBuilder(string function)
			: this()
		{
			if (string.IsNullOrWhiteSpace(function))
			{
				throw new ArgumentNullException(nameof(function), "query function name must not be null or empty");
			}

			if (!string.IsNullOrWhiteSpace(session?.AccessToken))
			{
				AddParameter("token", session.AccessToken);
			}

			this.function = function;
		}

		public QueryBuilder AddParameter(string name, string value)
		{
			// Dictionary.Add throws ArgumentException on a repeated name, and that includes
			// 'token' once the constructor has added it.
			parameters.Add(name, value);
			return this;
		}

		public override string ToString()
		{
			string paramStr = string.Join("&", parameters.Select(p => p.Key + "=" + p.Value));
			return function + "?" + paramStr;
		}
	}
}
