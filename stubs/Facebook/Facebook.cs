// Plain stand-in for the Facebook SDK (sign-in): it holds only the members the WPF
// client's FacebookDialog calls. It reaches no network: the login address it gives is already the OAuth answer
// (about:blank carrying a fresh access token and the dialog's state), and the Graph API's "me" is answered with
// one account id for the run of the program, which the API stand-in takes as proof.
using System;
using System.Dynamic;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Facebook
{
    public class FacebookClient
    {
        private static readonly string Subject = Guid.NewGuid().ToString("N");

        public string AppId { get; set; }

        public Uri GetLoginUrl(object parameters)
        {
            var state = parameters.GetType().GetProperty("state")?.GetValue(parameters, null);

            return new Uri("about:blank#access_token=" + Guid.NewGuid().ToString("N") + "&state=" + Uri.EscapeDataString(Convert.ToString(state)));
        }

        public bool TryParseOAuthCallbackUrl(Uri url, out FacebookOAuthResult facebookOAuthResult)
        {
            facebookOAuthResult = null;
            // The answer comes in the fragment (response_type=token) or, for errors, in the query.
            var values = HttpUtility.ParseQueryString(url.Fragment.TrimStart('#'));
            values.Add(HttpUtility.ParseQueryString(url.Query));
            if (values["access_token"] == null && values["error"] == null)
                return false;

            facebookOAuthResult = new FacebookOAuthResult(values["access_token"], values["state"], values["error_description"] ?? values["error"]);
            return true;
        }

        public Task<object> GetTaskAsync(string path, object parameters, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // An ExpandoObject, so the caller's dynamic reads (response.id, response.email) bind.
            IDictionary<string, object> me = new ExpandoObject();
            me["id"] = Subject;
            me["email"] = Subject + "@facebook.invalid";
            return Task.FromResult<object>(me);
        }
    }

    public class FacebookOAuthResult
    {
        internal FacebookOAuthResult(string accessToken, string state, string error)
        {
            AccessToken = accessToken;
            State = state;
            Error = error;
        }

        public bool IsSuccess => AccessToken != null;
        public string AccessToken { get; }
        public string State { get; }
        public string Error { get; }
    }
}
