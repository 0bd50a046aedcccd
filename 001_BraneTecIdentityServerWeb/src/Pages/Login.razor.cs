/*
 * Sign-in page at /inloggen that passes tokens on to a redirect target. If a token already exists
 * on initialization, the page navigates away at once; otherwise HandleSubmit authenticates through
 * IIdentityServer and then navigates the same way. The redirect query value is used only when it
 * is listed in Options.AllowedTargets and a token is present. In every other successful case the
 * user goes to the configured Homepage or to /.
 */
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Layouts;
using BraneTec.IdentityServer.Web.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;
using System.Web;
using BraneTec.IdentityServer.Web.Shared;

namespace BraneTec.IdentityServer.Web.Pages
{

    [Layout(typeof(UnauthorisedLayout))]
    [Route("/inloggen")]
    public partial class Login : ComponentBase
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IIdentityServer IdentityServer { get; set; } = null!;
        [Inject]
        private NavigationManager NavManager { get; set; } = null!;
        [Parameter, SupplyParameterFromQuery(Name = "redirect")]
        public string RedirectTo { get; set; } = string.Empty;

        private LoginFormModel credentials = new();
        private string errors = string.Empty;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // This is the same test as in HandleSubmit. With no token neither branch runs, so the
            // sign-in form stays on screen.
            if (RedirectTo != null && RedirectTo.Length > 0 && IdentityServer.Options.AllowedTargets.Contains(RedirectTo) && IdentityServer.Token != null)
            {
                // Expiry times are formatted as yyyy-MM-dd HH:mm:ss on a 24-hour clock, and a
                // missing UserData or loginName yields an empty loginName value.
                NavManager.NavigateTo(RedirectTo + "?accessToken=" + HttpUtility.UrlEncode(IdentityServer.Token.AccessToken) + "&accessTokenExpiresAt=" + HttpUtility.UrlEncode(IdentityServer.Token.AccessTokenExpires.ToString("yyyy-MM-dd HH:mm:ss")) + "&refreshToken=" + HttpUtility.UrlEncode(IdentityServer.Token.RefreshToken) + "&refreshTokenExpiresAt=" + HttpUtility.UrlEncode(IdentityServer.Token.RefreshTokenExpires.ToString("yyyy-MM-dd HH:mm:ss")) + "&loginName=" + HttpUtility.UrlEncode(IdentityServer.UserData?.loginName ?? ""));
            } else if (IdentityServer.Token != null)
            {
                NavManager.NavigateTo(Configuration.GetValue<string>("Homepage") ?? "/");
            }
        }

        /// <summary>
        /// Called with the bound credentials. On success it repeats the redirect choice made in
        /// OnInitialized, now using the token just obtained.
        /// </summary>
        private async Task HandleSubmit()
        {
            try
            {
                // Null form values become empty strings. Any exception thrown during
                // authentication skips navigation and is caught below.
                await IdentityServer.authenticateWithPassword(credentials.name ?? "", credentials.password ?? "");
                
                if (RedirectTo != null && RedirectTo.Length > 0 && IdentityServer.Options.AllowedTargets.Contains(RedirectTo) && IdentityServer.Token != null)
                {
                    NavManager.NavigateTo(RedirectTo + "?accessToken=" + HttpUtility.UrlEncode(IdentityServer.Token.AccessToken) + "&accessTokenExpiresAt=" + HttpUtility.UrlEncode(IdentityServer.Token.AccessTokenExpires.ToString("yyyy-MM-dd HH:mm:ss")) + "&refreshToken=" + HttpUtility.UrlEncode(IdentityServer.Token.RefreshToken) + "&refreshTokenExpiresAt=" + HttpUtility.UrlEncode(IdentityServer.Token.RefreshTokenExpires.ToString("yyyy-MM-dd HH:mm:ss")) + "&loginName=" + HttpUtility.UrlEncode(IdentityServer.UserData?.loginName ?? ""));
                }
                else
                {
                    NavManager.NavigateTo(Configuration.GetValue<string>("Homepage") ?? "/");
                }
            } catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The exception message is kept in errors, and no navigation takes place.
                errors = ex.Message;
            }
        }
    }
}
