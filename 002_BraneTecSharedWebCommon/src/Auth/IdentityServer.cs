/*
 * Holds the client-side login session for a Blazor app: it keeps a JWT access token and refresh
 * token, mirrors them in the browser's sessionStorage through synchronous JS calls, and sends HTTP
 * requests that carry the access token. Authenticate decodes the access token's claims into
 * UserData and stores both, which raises OnTokenChange, and Initialize restores a stored session
 * after a page load. Request and Initialize go through EnsureValidToken, which renews an expired
 * access token through RetrieveNewToken and RefreshToken, and a failure there ends in SignOut,
 * which clears the stored session. The HttpClient's base address, Accept header and Authorization
 * header are shared by every request.
 */
using BraneTec.Shared.Web.Common.Auth.Contracts;
using BraneTec.Shared.Web.Common.Auth.Exceptions;
using Microsoft.IdentityModel.Tokens;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Components;
using System.Linq;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.JSInterop;

namespace BraneTec.Shared.Web.Common.Auth
{
    public class IdentityServer : ComponentBase, IIdentityServer
    {
        /// <summary>
        /// Shared by every Request call that is given this client, so default headers set on it,
        /// including Authorization, stay on it between calls.
        /// </summary>
        private HttpClient _client;

        private IIdentityServerToken _token;

        private IdentityServerUserData _userdata;

        private IdentityServerOptions _options;

        /// <summary>
        /// Every use casts it to IJSInProcessRuntime for synchronous calls; a runtime that does not
        /// implement that interface makes the cast throw InvalidCastException.
        /// </summary>
        private IJSRuntime JS;

        public IdentityServer(IdentityServerOptions serverOptions, IJSRuntime JS, HttpClient? customClient = null)
        {
            // Options must be assigned before Client, because the Client setter reads
            // Options.ServerAddress to build the base address.
            Options = serverOptions;
            // A supplied client is reused as is, but its BaseAddress is overwritten and an Accept
            // header is added to it.
            Client = customClient ?? new HttpClient();
            this.JS = JS;
        }

        public async Task Initialize()
        {
            // Reads back the keys that the UserData and Token setters write, and the checks below
            // cover keys that hold no value.
            var usernameResult = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadSessionStorage", "loginName");
            var tokenResult = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadSessionStorage", "accessToken");
            var refreshTokenResult = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadSessionStorage", "refreshToken");
            var tokenExpiryResult = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadSessionStorage", "accessTokenExpiresAt");
            var refreshTokenExpiryResult = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadSessionStorage", "refreshTokenExpiresAt");

            // A session is restored only when both tokens are non-empty; a missing expiry falls
            // back to the current time and a missing login name falls back to a placeholder text.
            if(tokenResult != null && tokenResult.Length > 0
                && refreshTokenResult != null && refreshTokenResult.Length > 0)
            {
                // Opgeslagen sessie uit sessionStorage halen en authenticatie doorvoeren
                Authenticate(tokenResult, 
                             refreshTokenResult, 
                             tokenExpiryResult != null? DateTime.Parse(tokenExpiryResult): DateTime.Now, 
                             refreshTokenExpiryResult != null ? DateTime.Parse(refreshTokenExpiryResult) : DateTime.Now, 
                             usernameResult ?? "Onbekende gebruikersnaam");
            }

            // This also runs when nothing was restored: with Token still null, EnsureValidToken
            // throws ExpiredTokenException, so the session is cleared and callers of Initialize
            // get that exception when no session exists.
            try
            {
                await EnsureValidToken();
            }
            catch (ExpiredTokenException)
            {
                await SignOut();

                throw;
            }
        }

        /// <summary>
        /// Opties voor het instellen van de login.
        /// </summary>
        public IdentityServerOptions Options
        {
            get
            {
                return _options;
            }
            private set
            {
                _options = value;
            }
        }

        /// <summary>
        /// Copies selected claims into a new user data object; an absent claim becomes an empty
        /// string and every "role" claim goes into roles, e.g. role claims "admin" and "user" give
        /// ["admin", "user"], and no role claims give an empty array.
        /// </summary>
        private IdentityServerUserData CreateUserData(string tokenString, string loginName = null)
        {
            var userdata = new IdentityServerUserData();
            // A string that ReadToken cannot parse throws here, outside the try block below, so
            // that exception reaches the caller without being wrapped; a result that is not a
            // JwtSecurityToken becomes null and ends in the no-claims error.
            var token = (new JwtSecurityTokenHandler()).ReadToken(tokenString) as JwtSecurityToken;


            var claims = token?.Claims;

            if(claims == null)
            {
                throw new InvalidJWTFormattingException("JWT token bevat geen claims");
            }

            try
            {
                userdata.givenName = claims.FirstOrDefault(a => a.Type == "given_name")?.Value ?? "";
                userdata.name = claims.FirstOrDefault(a => a.Type == "name")?.Value ?? "";
                userdata.preferredName = claims.FirstOrDefault(a => a.Type == "preferred_name")?.Value ?? "";
                userdata.ipAddr = claims.FirstOrDefault(a => a.Type == "ip_addr")?.Value ?? "";
                userdata.loginName = loginName ?? "";
                userdata.roles = claims.Where(x => x.Type == "role").Select(x => x.Value).ToArray();
            }
            catch (Exception e)
            {
                throw new InvalidJWTFormattingException(e.Message);
            }

            return userdata;
        }

        public IdentityServerUserData UserData
        {
            get
            {
                return _userdata;
            }
            private set
            {
                // Reference comparison, so assigning the same object skips the sessionStorage
                // write.
                if (_userdata == value)
                    return;
                _userdata = value;

                // Only loginName is persisted; the rest of the user data is rebuilt from the
                // access token when Initialize calls Authenticate.
                if(value == null)
                {
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "loginName");
                }
                else
                {
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "loginName", value.loginName);
                }
            }
        }


        /// <summary>
        /// Callback om iets te doen als wordt geauthenticate door Authenticate(), of Token wordt op null gezet.
        /// </summary>
        public event Action OnTokenChange;

        /// <summary>
        /// Huidige JWT.
        /// </summary>
        public IIdentityServerToken Token
        {
            get
            {
                return _token;
            }
            private set
            {
                // Niets doen als de token niet verandert.
                if (_token == value)
                    return;


                
                _token = value;

                // Raised before sessionStorage is updated, so a handler that reads sessionStorage
                // still sees the previous values; Authenticate always creates a new token object,
                // so each of its calls raises this event.
                OnTokenChange?.Invoke();

                // These four keys are the ones Initialize reads back on the next page load.
                if (value == null)
                {
                    // Verwijderen uit sessionStorage
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveSessionStorage", "accessToken");
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveSessionStorage", "refreshToken");
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveSessionStorage", "accessTokenExpiresAt");
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveSessionStorage", "refreshTokenExpiresAt");
                }
                else
                {
                    // Opslaan in sessionStorage
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "accessToken", value.AccessToken);
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "refreshToken", value.RefreshToken);
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "accessTokenExpiresAt", value.AccessTokenExpires);
                    ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteSessionStorage", "refreshTokenExpiresAt", value.RefreshTokenExpires);
                }
            }
        }

        /// <summary>
        /// Controleert de geldigheid van de Access Token en haalt een nieuwe indien mogelijk. Als dat niet kan wordt er Exception geworpen.
        /// </summary>
        /// <exception cref="ExpiredTokenException"></exception>
        private async Task EnsureValidToken()
        {
            // Checked before the access token, so a missing or refresh-expired token never leads
            // to a refresh request.
            if (Token == null || Token.RefreshTokenExpired())
            {
                throw new ExpiredTokenException("Token niet beschikbaar of verlopen. Handmatig opnieuw inloggen vereist.");
            }

            if (Token.AccessTokenExpired())
            {
                // Any refresh failure, from a network error to an unexpected server answer, is
                // rethrown as ExpiredTokenException with the cause kept as the inner exception, so
                // callers handle one type.
                try
                {
                    await RetrieveNewToken();
                }
                catch (Exception ex)
                {
                    throw new ExpiredTokenException("Token niet beschikbaar of verlopen. Handmatig opnieuw inloggen vereist.", ex);
                }
            }
        }

        /// <summary>
        /// Haalt een nieuwe AccessToken op via RefreshToken();
        /// </summary>
        private async Task RetrieveNewToken()
        {
            var tokenResponse = await RefreshToken();

            // The server's expires string sets the access expiry, while the refresh expiry
            // restarts locally at now plus RefreshTokenValidDays, e.g. seven days from now with
            // the default; the login name is carried over from the current UserData because
            // CreateUserData takes it as a parameter rather than from a claim.
            this.Authenticate(tokenResponse.access_token, tokenResponse.refresh_token, DateTime.Parse(tokenResponse.expires), DateTime.Now.AddDays(Options.RefreshTokenValidDays), UserData?.loginName ?? "");
        }

        public async Task SignOut()
        {
            Console.WriteLine("Signing out...");
            // Clearing Token also removes all four token keys from sessionStorage and raises
            // OnTokenChange, after the user data is gone.
            UserData = null;
            Token = null;
        }

        public void Authenticate(string accessToken, string refreshToken, DateTime accessTokenExpires, DateTime refreshTokenExpires, string loginName = "")
        {
            // UserData is set first, so OnTokenChange subscribers already see the new user.
            this.UserData = CreateUserData(accessToken, loginName);
            this.Token = new IdentityServerToken(accessToken, refreshToken, accessTokenExpires, refreshTokenExpires);
        }

        public HttpClient Client
        {
            get
            {
                return _client;
            }
            private set
            {
                _client = value;
                // Add appends to the Accept list, so each assignment adds another value instead of
                // replacing one.
                _client.BaseAddress = new Uri(Options.ServerAddress);
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
        }

        /// <summary>
        /// Posts the refresh token as the JSON body {"token": ...} without authorization, so it
        /// neither calls EnsureValidToken again nor enters Request's retry path, and a 401 reaches
        /// the switch below.
        /// </summary>
        private async Task<AccessTokenResponseContract> RefreshToken()
        {
            if (Token == null)
            {
                throw new CannotRefreshTokenException("Refreshtoken nodig.");
            }

            var result = await Request(Client, HttpMethod.Post, "User/refresh-token", false, System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>() { { "token", Token.RefreshToken } }));
            switch (result.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    var results = System.Text.Json.JsonSerializer.Deserialize<AccessTokenResponseContract>(await result.Content.ReadAsStringAsync());

                    // A 200 response that lacks any of the three fields is treated as an unknown
                    // answer rather than returned.
                    if (results?.access_token == null || results?.refresh_token == null || results?.expires == null)
                    {
                        throw new UnknownApiResponseException("Onverwacht antwoord van IdentityServer bij refreshen van token.");
                    }

                    return results;

                // The server rejected the refresh token itself.
                case System.Net.HttpStatusCode.Unauthorized:
                    throw new IncorrectRefreshTokenException("Toevoegen van token gefaald.");

                default:
                    throw new UnknownApiResponseException();
            }
        }

        /// <summary>
        /// Gebruik deze om een request te sturen naar de data server.
        /// </summary>
        /// <param name="client">Benodigde HttpClient.</param>
        /// <param name="type">Request type (POST, GET, etc).</param>
        /// <param name="endpoint">Request path.</param>
        /// <param name="withAuthorization">Authorization header met JWT.</param>
        public async Task<HttpResponseMessage> Request(HttpClient client, HttpMethod type, string endpoint, bool withAuthorization = true, string? data = null)
        {
            var request = new HttpRequestMessage(type, endpoint);

            // Renews the token first if needed; if that fails, the session is cleared and
            // ExpiredTokenException propagates before anything is sent.
            if (withAuthorization)
            {
                try
                {
                    await EnsureValidToken();
                }
                catch (ExpiredTokenException)
                {
                    await SignOut();

                    throw;
                }

                // The header is set on the shared client rather than on this request, so it stays
                // for later calls; removing it first keeps a single value, since Add would append
                // a second one.
                if (client.DefaultRequestHeaders.Contains("Authorization"))
                {
                    client.DefaultRequestHeaders.Remove("Authorization");
                }

                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token?.AccessToken);
            }

            if(data != null)
            {
                request.Content = new StringContent(data, Encoding.UTF8, "application/json"); // CONTENT-TYPE header
            }

            var response = await client.SendAsync(request);

            // Only one refresh-and-retry is attempted, which prevents a loop on repeated 401
            // responses. A call without authorization gets its 401 back, as RefreshToken expects.
            if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                if (!withAuthorization) {
                    return response;
                }

                // Any failure in this retry path, including the retried request returning 401
                // again, clears the session and rethrows.
                try
                {
                    await RetrieveNewToken();

                    client.DefaultRequestHeaders.Remove("Authorization");
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token?.AccessToken);

                    // A new message is built because HttpClient does not send the same
                    // HttpRequestMessage twice.
                    request = new HttpRequestMessage(type, endpoint);
                    if (data != null)
                    {
                        request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                    }

                    response = await client.SendAsync(request);

                    if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        throw new Exception("Token niet beschikbaar of verlopen. Handmatig opnieuw inloggen vereist.");
                    }
                }
                catch(Exception)
                {
                    await SignOut();  // force logout

                    throw;
                }
            }

            // Status codes other than 401, including errors, are returned to the caller unchanged.
            return response;
        }
    }
}
