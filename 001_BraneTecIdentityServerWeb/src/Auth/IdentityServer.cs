/*
 * Client for an identity server's User endpoints that also holds the signed-in session for a
 * Blazor app. Initialize restores tokens from browser local storage through JS interop and signs
 * the user in again. Password login, refresh-token login and stored-token login all go through
 * setToken, which refreshes a stale access token when asked, reads the access token's claims into
 * UserData and then stores Token. The Token and UserData setters copy their values to local
 * storage, and the Token setter raises OnChange so layouts can react. All HTTP goes through
 * request, which adds a bearer header from getToken when asked; most handlers sign out on
 * unexpected status codes before throwing the Auth.Exceptions types.
 */
using System.Text;
using System.Text.Json;
using BraneTec.IdentityServer.Web.Auth.Contracts;
using BraneTec.IdentityServer.Web.Auth.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Web;
using System.Security.Claims;

namespace BraneTec.IdentityServer.Web.Auth
{
    /// <summary>
    /// Session state lives in _token and _userdata and is read by the layouts through Token and
    /// UserData.
    /// </summary>
    public class IdentityServer : ComponentBase, IIdentityServer
    {
        /// <summary>
        /// HttpClient whose BaseAddress and default headers the Client setter configures; endpoints
        /// passed to request are relative to that base.
        /// </summary>
        private HttpClient _client;
        /// <summary>
        /// Backing field of Token; assigning it directly skips both the local storage writes and
        /// OnChange.
        /// </summary>
        private IIdentityServerToken? _token;
        /// <summary>
        /// Backing field of UserData; assigning it directly leaves loginName in local storage
        /// untouched.
        /// </summary>
        private IdentityServerUserData? _userdata;
        private IdentityServerOptions _options;

        /// <summary>
        /// Null outside a browser, in which case every local storage read and write is skipped.
        /// Each call casts it to IJSInProcessRuntime, and the cast throws if the runtime is not
        /// in-process.
        /// </summary>
        private IJSRuntime? JS;

        public IdentityServer(IdentityServerOptions serverOptions, IJSRuntime? JS = null, HttpClient? customClient = null)
        {
            _options = serverOptions;

            _client = customClient ?? new HttpClient();

            this.JS = JS;

            // Must come after the _options assignment, because the Client setter reads
            // Options.ServerAddress, and new Uri throws if that is empty or not an absolute
            // address.
            Client = _client;
            
            // Insert API Version header
            Client.DefaultRequestHeaders.Add("x-api-version", Options.APIVersion);
        }


        /// <summary>
        /// Does nothing without JS. With both tokens stored, the pair is checked again and
        /// refreshed if the access token is stale; with only a refresh token, a new pair is
        /// requested; with neither, it throws.
        /// </summary>
        public async Task Initialize()
        {
            if (JS != null)
            {
                string? loginName = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "loginName");
                string? accessToken = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "accessToken");
                string? refreshToken = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "refreshToken");
                string? accessTokenExpiresAt = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "accessTokenExpiresAt");
                string? refreshTokenExpiresAt = ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.ReadLocalStorage", "refreshTokenExpiresAt");

                if (accessToken?.Length > 0 && refreshToken?.Length > 0)
                {
                    // Dates are reformatted to yyyy-MM-dd HH:mm:ss and parsed again in
                    // authenticateWithAccessToken. A missing access expiry becomes now, which
                    // forces a refresh. A missing refresh expiry also becomes now, which
                    // RefreshTokenExpired already reports as expired, so setToken throws
                    // IncorrectRefreshTokenException.
                    await authenticateWithAccessToken(accessToken, refreshToken, 
                        accessTokenExpiresAt != null ? DateTime.Parse(accessTokenExpiresAt).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 
                        refreshTokenExpiresAt != null ? DateTime.Parse(refreshTokenExpiresAt).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        loginName ?? "Onbekende gebruikersnaam");
                }
                else if (refreshToken?.Length > 0)
                {
                    // Exchanges the refresh token for a new pair; a 401 answer signs out and
                    // throws.
                    await authenticateWithRefreshToken(refreshToken, loginName ?? "Onbekende gebruikersnaam");
                }
                else
                {
                    // BaseLayout catches this and navigates to /uitloggen unless the page is
                    // already /inloggen.
                    throw new Exception("No valid token set");
                }
            }
        }

        ///////////////////////////////
        // OnChange Methods
        public event Action? OnChange;
        /// <summary>
        /// Raised only from the Token setter, so every token change, sign-out included, reaches the
        /// subscribers.
        /// </summary>
        private void NotifyStateChanged() => OnChange?.Invoke();

        ///////////////////////////////
        // IdentityService Methods
        public IdentityServerOptions Options
        {
            get { return _options; }
        }

        public HttpClient Client
        {
            get { return _client; }
            // Each assignment appends another Accept entry to the default headers, so it is set
            // only from the constructor.
            private set
            { 
                _client = value;

                _client.BaseAddress = new Uri(Options.ServerAddress);
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
        }

        public IdentityServerUserData? UserData
        {
            get
            {
                return _userdata;
            }
            // Writes loginName to local storage, or removes it on null, so that Initialize can
            // restore it after a reload.
            private set
            {
                _userdata = value;
                if (JS != null)
                {
                    if (value == null)
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveLocalStorage", "loginName");
                    else
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "loginName", value.loginName);
                }
            }
        }

        /// <summary>
        /// Reads the access token with JwtSecurityTokenHandler.ReadToken, which throws on a string
        /// that is not a JWT, before the claims check below runs. It copies four claims into a new
        /// object and turns missing claims into empty strings; roles and the registered-claim
        /// fields are left unset.
        /// </summary>
        private IdentityServerUserData setUserData(string tokenString, string? loginName = null) {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadToken(tokenString) as JwtSecurityToken;

            var claims = token?.Claims;
            // Also reached when ReadToken returns a token that is not a JwtSecurityToken, because
            // the as-cast then gives null.
            if (claims == null)
                throw new InvalidJWTFormattingException("JWT token bevat geen claims");

            IdentityServerUserData data = new IdentityServerUserData();
            try
            {
                data.givenName = claims.FirstOrDefault(a => a.Type == "given_name")?.Value ?? "";
                data.name = claims.FirstOrDefault(a => a.Type == "name")?.Value ?? "";
                data.preferredName = claims.FirstOrDefault(a => a.Type == "preferred_name")?.Value ?? "";
                data.ipAddr = claims.FirstOrDefault(a => a.Type == "ip_addr")?.Value ?? "";
                data.loginName = loginName ?? "";
            }
            catch (Exception e)
            {
                throw new InvalidJWTFormattingException(e.Message);
            }

            // Assigning through UserData writes loginName to local storage, and the same object is
            // returned.
            return UserData = data;
        }

        //////////////////////////
        // Server Requests

        public async Task signOut()
        {
            // Errors from revocation are swallowed so that local state is always cleared. A null
            // Token throws inside the try and is swallowed as well. The setters run first, so
            // storage is cleared and OnChange fires.
            try
            {
                await PostUserRevokeToken(Token!.RefreshToken);
            }
            catch { }
            UserData = null;
            Token = null;
            _userdata = null;
            _token = null;
        }

        /// <summary>
        /// The server sends no refresh expiry, so it is set locally to now plus
        /// RefreshTokenValidDays. With that option left at 0, the refresh expiry is now, and
        /// setToken throws IncorrectRefreshTokenException. checkForExpiration is false because the
        /// pair was just issued.
        /// </summary>
        public async Task<IIdentityServerToken> authenticateWithPassword(string username, string password)
        {
            var tokenResponse = await PostUserAuthenticate(username, password);
            return await setToken(new IdentityServerToken(tokenResponse.access_token, 
                tokenResponse.refresh_token, DateTime.Parse(tokenResponse.expires), DateTime.Now.AddDays(_options.RefreshTokenValidDays)), username, false);
        }

        /// <summary>
        /// The server returns a new refresh token along with the access token, and that new token
        /// replaces the one passed in.
        /// </summary>
        public async Task<IIdentityServerToken> authenticateWithRefreshToken(string refreshToken, string loginName = "")
        {
            var tokenResponse = await PostUserRefreshToken(refreshToken);
            return await setToken(new IdentityServerToken(tokenResponse.access_token, 
                tokenResponse.refresh_token, DateTime.Parse(tokenResponse.expires), DateTime.Now.AddDays(_options.RefreshTokenValidDays)), loginName, false);
        }

        /// <summary>
        /// DateTime.Parse throws FormatException on a bad date string. checkForExpiration keeps its
        /// default of true, so a stale access token is refreshed before it is stored.
        /// </summary>
        public async Task<IIdentityServerToken> authenticateWithAccessToken(string accessToken, string refreshToken, string expiresAccess, string expiresRefresh, string loginName = "")
        {
            return await setToken(new IdentityServerToken(accessToken, refreshToken, DateTime.Parse(expiresAccess), DateTime.Parse(expiresRefresh)), loginName);
        }
        
        public IIdentityServerToken? Token
        {
            get
            {
                return _token;
            }
            // Fires OnChange before writing storage, so handlers already see the new value. The
            // four entries written here are the ones Initialize reads back.
            private set
            {
                _token = value;
                NotifyStateChanged();

                if (JS != null)
                {
                    if (value == null)
                    {
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveLocalStorage", "accessToken");
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveLocalStorage", "refreshToken");
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveLocalStorage", "accessTokenExpiresAt");
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.RemoveLocalStorage", "refreshTokenExpiresAt");
                    }
                    else
                    {
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "accessToken", value.AccessToken);
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "refreshToken", value.RefreshToken);
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "accessTokenExpiresAt", value.AccessTokenExpires);
                        ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.WriteLocalStorage", "refreshTokenExpiresAt", value.RefreshTokenExpires);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when signed out. If the refresh token has expired, the stale pair is
        /// returned unchanged. If the refresh fails, signOut has already cleared the session by the
        /// time the exception arrives.
        /// </summary>
        public async Task<IIdentityServerToken?> getToken()
        {
            // Renews the pair when the access token is within a minute of expiry and the refresh
            // token can still be used; the signed-in login name is kept.
            if (Token != null && Token.AccessTokenExpired() && !Token.RefreshTokenExpired()) {
                await authenticateWithRefreshToken(Token.RefreshToken, UserData?.loginName ?? "");
            }
            
            return Token;
        }
        
        /// <summary>
        /// Order matters: refresh first if asked, then reject an expired refresh token, then read
        /// the claims, and only then assign Token, so that OnChange fires with UserData already
        /// filled.
        /// </summary>
        private async Task<IIdentityServerToken> setToken(IIdentityServerToken newToken, string loginName, bool checkForExpiration = true) {
            // Example: the access token expires at 10:00, the refresh token at 12:00, and it is
            // now 09:59:30. Since 09:59:30 is later than 09:59, the access token counts as expired
            // and a new pair is fetched.
            if (checkForExpiration && newToken.AccessTokenExpired() && !newToken.RefreshTokenExpired()){
                var tokenResponse = await PostUserRefreshToken(newToken.RefreshToken);
                newToken = new IdentityServerToken(tokenResponse.access_token, tokenResponse.refresh_token, 
                    DateTime.Parse(tokenResponse.expires), DateTime.Now.AddDays(_options.RefreshTokenValidDays));
            }
            // Checked after the optional refresh, so a refreshed pair is tested against its new
            // locally set expiry.
            if (newToken.RefreshTokenExpired())
                throw new IncorrectRefreshTokenException("Toevoegen van token gefaald.");
            
            // Throws on an unreadable access token before Token changes, so the previous session
            // stays in place.
            setUserData(newToken.AccessToken, loginName);

            Token = newToken;
            return Token;
        }
        
        /// <summary>
        /// These public wrappers return true only on 200 and throw on any other status.
        /// </summary>
        public async Task<bool> forgotPasswordForUser(string name) {
            return await GetUserForgotPassword(name);
        }

        public async Task<bool> changePasswordForUserWithOldPassword(string name, string newPassword, string oldPassword) {
            return await PutUserPassword(name, newPassword, oldPassword);
        }

        /// <summary>
        /// Sends resetLinkId without an old password; PutUserPassword includes resetLinkId only
        /// when oldPassword is empty.
        /// </summary>
        public async Task<bool> changePasswordForUserWithResetLink(string name, string newPassword, string resetLinkId) {
            return await PutUserPassword(name, newPassword, null, resetLinkId);
        }

        /// <summary>
        /// Sent without an Authorization header. Both 400 and 401 become
        /// IncorrectPasswordException, each with its own message. Every non-200 status signs out
        /// first, so a failed login also clears any earlier session.
        /// </summary>
        private async Task<AccessTokenResponseContract> PostUserAuthenticate(string username, string password)
        {
            var body = new CredentialsContract {
                username = username,
                password = password,
            };

            var response = await request(HttpMethod.Post, "User/authenticate", false, JsonSerializer.Serialize(body));

            switch(response.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    var data = JsonSerializer.Deserialize<AccessTokenResponseContract>(await response.Content.ReadAsStringAsync());

                    // Catches an OK body that deserializes but lacks a field; Deserialize itself
                    // throws JsonException on malformed JSON.
                    if (data?.access_token == null || data?.refresh_token == null || data?.expires == null)
                        throw new UnknownApiResponseException("Unexpected response from Identity Server while applying access token");
                    return data;

                case System.Net.HttpStatusCode.BadRequest:
                        await signOut();
                        throw new IncorrectPasswordException("Inloggen is geblokkeerd voor 10 minuten.");

                case System.Net.HttpStatusCode.Unauthorized:
                    await signOut();
                    throw new IncorrectPasswordException("Deze inloggegevens zijn niet bij ons bekend.");

                default:
                    await signOut();
                    throw new UnknownApiResponseException("Toevoegen van token gefaald.");
            };
        }

        /// <summary>
        /// Posts a JSON object with a single token field. Any non-200 answer signs out before
        /// throwing, which ends the session.
        /// </summary>
        private async Task<AccessTokenResponseContract> PostUserRefreshToken(string refreshToken)
        {
            var payload = new Dictionary<string, object> {
                { "token", refreshToken }
            };

            var response = await request(HttpMethod.Post, "User/refresh-token", false, JsonSerializer.Serialize(payload));

            switch(response.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    var data = JsonSerializer.Deserialize<AccessTokenResponseContract>(await response.Content.ReadAsStringAsync());

                    if (data?.access_token == null || data?.refresh_token == null || data?.expires == null)
                        throw new UnknownApiResponseException("Onverwacht antwoord van Identity Server.");
                    return data;

                case System.Net.HttpStatusCode.Unauthorized:
                    await signOut();
                    throw new IncorrectRefreshTokenException("Toevoegen van token gefaald.");
                default: 
                    await signOut();
                    throw new UnknownApiResponseException();
            };
        }

        /// <summary>
        /// Called from signOut, which swallows every exception thrown here. Unlike the other
        /// handlers, it does not sign out on failure.
        /// </summary>
        private async Task<RevokeRefreshTokenResponseContract> PostUserRevokeToken(string refreshToken)
        {
            var payload = new Dictionary<string, object>();
            payload.Add("token", refreshToken);

            var response = await request(HttpMethod.Post, "User/revoke-token", false, JsonSerializer.Serialize(payload));
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var data = JsonSerializer.Deserialize<RevokeRefreshTokenResponseContract>(await response.Content.ReadAsStringAsync());

                if (data?.message == null)
                    throw new UnknownApiResponseException("Onverwacht antwoord van Identity Server.");
                return data;
            }
            else throw new UnknownApiResponseException("Verwijderen van token gefaald.");
        }

        private async Task<bool> GetUserForgotPassword(string name) {
            // The callback carries the name and ends in an empty resetLinkId=. For example, the
            // name a b becomes a+b inside it. The whole callback is then encoded again, so its ?
            // and & stay inside the callback query value.
            var response = await request(HttpMethod.Get, "User/forgot-password/"+ name + "?callback=" + HttpUtility.UrlEncode(_options.ResetPasswordLinkCallback + "?name=" + HttpUtility.UrlEncode(name) + "&redirectTo=/inloggen&resetLinkId="), false);

            switch(response.StatusCode) {
                case System.Net.HttpStatusCode.OK:
                    return true;
                case System.Net.HttpStatusCode.BadRequest:
                    // A 400 answer is reported as a lockout without signing out; any other non-200
                    // status signs out.
                    throw new LockedException("Inloggen is geblokkeerd voor 10 minuten.");
                default:
                    await signOut();
                    throw new UnknownApiResponseException();
            };
        }

        /// <summary>
        /// Body order is username, then oldPassword if given, else resetLinkId if given, then
        /// newPassword. When both are given, only oldPassword is sent.
        /// </summary>
        private async Task<bool> PutUserPassword(string name, string newPassword, string? oldPassword = null, string? resetLinkId = null) {
            var payload = new Dictionary<string, object>();
            payload.Add("username", name);
            if(!string.IsNullOrEmpty(oldPassword)) {
                payload.Add("oldPassword", oldPassword);
            }
            if(string.IsNullOrEmpty(oldPassword) && !string.IsNullOrEmpty(resetLinkId)) {
                payload.Add("resetLinkId", resetLinkId);
            }
            payload.Add("newPassword", newPassword);

            var response = await request(HttpMethod.Put, "User/password", false, JsonSerializer.Serialize(payload));
            switch(response.StatusCode) {
                case System.Net.HttpStatusCode.OK:
                    return true;
                case System.Net.HttpStatusCode.BadRequest:
                    var msg = await response.Content.ReadAsStringAsync();
                    // Strips the first and last characters, so a JSON string body such as "Too
                    // short" becomes Too short. A body shorter than two characters makes Substring
                    // throw ArgumentOutOfRangeException.
                    throw new InvalidPasswordChangeException(msg.Substring(1, msg.Length-2));
                case System.Net.HttpStatusCode.Unauthorized:
                    // Unlike a login failure, a 401 here does not sign out.
                    throw new IncorrectPasswordException("Deze inloggegevens zijn niet bij ons bekend.");
                default:
                    await signOut();
                    throw new UnknownApiResponseException();
            }
        }

        /// <summary>
        /// withAuthorization defaults to true, while the User calls in this class pass false,
        /// because they run without a session or while building one.
        /// </summary>
        public async Task<HttpResponseMessage> request(HttpMethod type, string endpoint, bool withAuthorization = true, string? data = null)
        {
            try
            {
                var request = new HttpRequestMessage(type, endpoint);
                if (data != null)
                    request.Content = new StringContent(data, Encoding.UTF8, "application/json");

                if (withAuthorization)
                {
                    // The bearer value goes on this request alone, so requests that run at the same
                    // time don't share it.
                    if (Token == null)
                        throw new Exception("Token nodig om server requests uit te voeren.");

                    // getToken may refresh first; if that refresh fails, it signs out and throws,
                    // and the request is not sent.
                    request.Headers.Add("Authorization", "Bearer " + (await getToken())?.AccessToken.ToString());
                }

                // Adds the version header again only if it is missing from the client; the
                // constructor has already added it once.
                if (!string.IsNullOrEmpty(_options.APIVersion) && !Client.DefaultRequestHeaders.Contains("x-api-version"))
                    Client.DefaultRequestHeaders.Add("x-api-version", _options.APIVersion);

                var response = await Client.SendAsync(request);

                return response;
            } catch(HttpRequestException)
            {
                throw;
            }
        }
    }
}
