/*
 * Adds one query parameter to a URI: the configured token as "jwt", or an MD5 hex digest of a user
 * id as "id". Each method parses the existing query, sets its key, and rebuilds the absolute URI,
 * returning the base URI unchanged when the token or id is empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Branerex.Core.Configuration;
using Branerex.Common.Loggers;

namespace Branerex.Core {
	public class UriEnricher : IUriEnricher {
		private readonly IIdentifierSettings _identifierSettings;
		private readonly ILogger _logger;

		public UriEnricher(IIdentifierSettings settings, ILogger logger) {
			_identifierSettings = settings;
			_logger = logger;
		}

		public string EnrichUriWithToken(string baseUri) {
			var token = _identifierSettings.Token;
			// No try block here, so a malformed baseUri throws to the caller instead of falling
			// back.
			if (string.IsNullOrEmpty(token))
				return baseUri;

			var uri = new UriBuilder(baseUri);
			var query = HttpUtility.ParseQueryString(uri.Query);
			// The indexer replaces any existing jwt value rather than appending a second one.
			query["jwt"] = token;

			uri.Query = query.ToString();
			return uri.Uri.AbsoluteUri;
		}

		public string EnrichUriWithHashedId(string baseUri, string userId) {
			if (string.IsNullOrEmpty(userId))
				return baseUri;

			try {
				var uri = new UriBuilder(baseUri);
				var query = HttpUtility.ParseQueryString(uri.Query);
				query["id"] = HashMD5(userId);

				uri.Query = query.ToString();
				return uri.Uri.AbsoluteUri;
			}
			catch (Exception ex) {
				// The failing uri and user id are attached to the exception before it is logged.
				ex.Data.Add("uri", baseUri);
				ex.Data.Add("userId", userId);
				_logger.Warning(ex);

				return baseUri;
			}
		}

		private static string HashMD5(string input) {
			using (var md5 = MD5.Create()) {
				// The id is hashed as UTF-8, so ids differing only in characters outside ASCII get
				// different hashes.
				var inputBytes = Encoding.UTF8.GetBytes(input);
				var hashBytes = md5.ComputeHash(inputBytes);

				var sb = new StringBuilder();
				foreach (var item in hashBytes)
					sb.Append(item.ToString("X2"));

				return sb.ToString();
			}
		}
	}
}
