/*
 * A WPF window that runs a Facebook OAuth token login. LoginUri builds the authorize URL with a
 * random per-instance state. ProcessAsync parses a callback URL, checks its success and state,
 * then reads id and email from the Graph "me" endpoint into Info. Fail and Finish end the dialog
 * through DialogResult: false with an Error, or true once Info is set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Utilities;
using Microsoft.Web.WebView2.Core;
using Facebook;
using System.Windows;

namespace Branerex.Controls.Dialogs
{
    public class FacebookDialog : Window
    {
        private const string RedirectUri = "https://dashboard.example/social-welcome/";
        private const string AppId = "YOUR_FACEBOOK_APP_ID";
        private const string Fields = "id,email";
        private readonly FacebookClient _client = new FacebookClient
        {
            AppId = AppId
        };

        /// <summary>
        /// A new GUID for each dialog; the callback must return it unchanged or Validate throws.
        /// </summary>
        private readonly string _state = Guid.NewGuid().ToString();

        public AuthorizationInfo Info { get; protected set; }
        public string Error { get; protected set; }
        protected Uri LoginUri => _client.GetLoginUrl(new
        {
            redirect_uri = RedirectUri,
            response_type = "token",
            display = "dialog",
            scope = "email",
            state = _state
        });

        protected async Task ProcessAsync(Uri uri, CancellationToken cancellationToken)
        {
            // A URL that isn't an OAuth callback is ignored, so Info stays null and Finish does
            // nothing.
            if (_client.TryParseOAuthCallbackUrl(uri, out var result))
            {
                Validate(result);

                dynamic response = await _client.GetTaskAsync("me", new
                {
                    access_token = result.AccessToken,
                    fields = Fields
                }, cancellationToken);

                Info = new AuthorizationInfo
                {
                    Email = response.email,
                    Id = response.id,
                    Token = result.AccessToken
                };
            }
        }

        private void Validate(FacebookOAuthResult result)
        {
            // A mismatched state is rejected even when IsSuccess is true.
            if (!result.IsSuccess || result.State != _state)
                throw new Exception(result.Error);
        }
        
        protected void Fail(string error, CancellationToken cancellationToken)
        {
            // An error reported after cancellation is dropped, so Error and DialogResult stay
            // unchanged.
            if (cancellationToken.IsCancellationRequested) return;

            Error = error;

            DialogResult = false;
        }

        protected void Finish()
        {
            // With no Info yet, the window stays open.
            if (Info == null)
                return;

            DialogResult = true;
        }
    }
}
