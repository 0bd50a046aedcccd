/*
 * Drives the whole site through the router, treating each page as a user would. The tests fill
 * fields, submit forms, wait for the resulting URI or markup, and then check what reached the
 * scripted API and browser storage. Each test first queues the API answers it needs or plants a
 * stored session, and only then opens a page, because loading a page can already trigger renewal
 * or a redirect. Several tests also call the identity service directly to check token renewal,
 * concurrent requests and sign-out apart from the pages.
 */
using System.Net;
using System.Web;
using Bunit;
using Xunit;

namespace BraneTec.Web.Tests;

public class SiteTests : SiteContext
{
    private const string Target = "http://localhost:5200/inloggen";

    /// <summary>
    /// Plants a stored session without any API call. Its access token stays valid for one hour
    /// unless the caller passes another expiry. The assertions below expect this session to carry
    /// refresh token refresh-1 and the same login name used in the forms.
    /// </summary>
    private void SignedIn(DateTime? accessExpires = null) =>
        Storage.StoreSession(accessExpires ?? DateTime.Now.AddHours(1));

    private void Fill(IRenderedComponent<IdentityServer.Web.App> page, string id, string value) =>
        page.WaitForElement("#" + id).Change(value);

    /// <summary>
    /// Matches on the end of the URI, so a query string after the path makes the wait fail.
    /// </summary>
    private void WaitForUri(string end) => WaitForUri(uri => uri.EndsWith(end));

    /// <summary>
    /// Polls the current URI for up to five seconds. Open must have been called first, because Page
    /// is null until then.
    /// </summary>
    private void WaitForUri(Func<string, bool> landed) =>
        Page!.WaitForState(() => landed(Navigation.Uri), TimeSpan.FromSeconds(5));

    [Fact]
    public void Index_sends_a_visitor_to_login_and_a_signed_in_user_to_the_homepage()
    {
        Open("/");
        WaitForUri("/inloggen");

        SignedIn();
        Open("/");
        // Opening the site root a second time, once a session is stored, must now route to the
        // settings page instead of the login page.
        WaitForUri("/instellingen");
    }

    [Fact]
    public void Login_with_empty_fields_shows_the_models_messages()
    {
        var page = Open("/inloggen");

        page.WaitForElement("form").Submit();

        page.WaitForAssertion(() =>
        {
            Assert.Contains("Email veld is verplicht.", page.Markup);
            Assert.Contains("Wachtwoord veld is verplicht.", page.Markup);
        });
        // No API request was sent, so form validation stops the submit before the identity service
        // is called.
        Assert.Empty(Api.Requests);
    }

    [Fact]
    public void Login_stores_the_session_and_lands_on_the_homepage()
    {
        Api.Answer("POST User/authenticate", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-1", DateTime.Now.AddMinutes(5)));
        var page = Open("/inloggen");

        Fill(page, "name", "jan@branetec.nl");
        Fill(page, "password", "Welkom123");
        page.Find("form").Submit();

        WaitForUri("/instellingen");
        // The JSON body is compared as an exact string, so the property names and their order are
        // part of the contract.
        Assert.Equal("""{"username":"jan@branetec.nl","password":"Welkom123"}""", Api.Requests[0].Body);
        Assert.Equal("refresh-1", Storage.Items["refreshToken"]);
        Assert.Equal("jan@branetec.nl", Storage.Items["loginName"]);
    }

    [Theory]
    [InlineData(HttpStatusCode.Unauthorized, "Deze inloggegevens zijn niet bij ons bekend.")]
    [InlineData(HttpStatusCode.BadRequest, "Inloggen is geblokkeerd voor 10 minuten.")]
    [InlineData(HttpStatusCode.InternalServerError, "Toevoegen van token gefaald.")]
    public void Login_refused_shows_the_reason_and_stays(HttpStatusCode status, string message)
    {
        Api.Answer("POST User/authenticate", status);
        var page = Open("/inloggen");

        Fill(page, "name", "jan@branetec.nl");
        Fill(page, "password", "fout");
        page.Find("form").Submit();

        // Each refusal status maps to its own fixed message in the form's error paragraph. The
        // page stays on login and no access token is stored.
        page.WaitForAssertion(() => Assert.Contains(message, page.Find("form p.text-red-500").TextContent));
        Assert.EndsWith("/inloggen", Navigation.Uri);
        Assert.False(Storage.Items.ContainsKey("accessToken"));
    }

    [Fact]
    public void Login_hands_the_tokens_to_an_allowed_target_when_signed_in()
    {
        SignedIn();

        // Target must be one of the allowed targets in the loaded settings. The test named after
        // AllowedTargets shows that any other target is not followed.
        Open("/inloggen?redirect=" + HttpUtility.UrlEncode(Target));

        WaitForUri(uri => uri.StartsWith(Target));
        var query = HttpUtility.ParseQueryString(new Uri(Navigation.Uri).Query);
        Assert.Equal(Storage.Items["accessToken"], query["accessToken"]);
        Assert.Equal("refresh-1", query["refreshToken"]);
        Assert.Equal("jan@branetec.nl", query["loginName"]);
        // The expiry times are compared after parsing, so the stored text and the query text may
        // use different formats as long as they give the same moment.
        Assert.Equal(DateTime.Parse(Storage.Items["accessTokenExpiresAt"]), DateTime.Parse(query["accessTokenExpiresAt"]!));
        // The refresh expiry in the query is expected to be more than six days from now.
        Assert.True(DateTime.Parse(query["refreshTokenExpiresAt"]!) > DateTime.Now.AddDays(6));
    }

    [Fact]
    public void Login_hands_the_tokens_to_an_allowed_target_after_signing_in()
    {
        Api.Answer("POST User/authenticate", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-2", DateTime.Now.AddMinutes(5)));
        var page = Open("/inloggen?redirect=" + HttpUtility.UrlEncode(Target));

        Fill(page, "name", "jan@branetec.nl");
        Fill(page, "password", "Welkom123");
        page.Find("form").Submit();

        // The access token must be the first query parameter placed on the target.
        WaitForUri(uri => uri.StartsWith(Target + "?accessToken="));
        Assert.Contains("refreshToken=refresh-2", Navigation.Uri);
    }

    [Fact]
    public void Login_sends_a_target_outside_AllowedTargets_to_the_homepage()
    {
        SignedIn();

        Open("/inloggen?redirect=" + HttpUtility.UrlEncode("http://elders.example/inloggen"));

        WaitForUri("/instellingen");
        // The whole navigation history is checked, not only the final URI, so even a passing visit
        // to the foreign host would fail this test.
        Assert.DoesNotContain(((Bunit.TestDoubles.BunitNavigationManager)Navigation).History, h => h.Uri.StartsWith("http://elders"));
    }

    [Fact]
    public void A_stored_session_with_an_expired_access_token_is_renewed_on_load()
    {
        // The stored access token expired five minutes ago, so loading any page that needs the
        // session must renew it before showing it.
        SignedIn(accessExpires: DateTime.Now.AddMinutes(-5));
        var renewed = FakeApi.Jwt("Jan Renewed");
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, FakeApi.TokenBody(renewed, "refresh-2", DateTime.Now.AddMinutes(5)));

        var page = Open("/instellingen");

        page.WaitForAssertion(() => Assert.Contains("Naam: Jan Renewed", page.Markup));
        // Exactly one request is sent, and it is the refresh call using the stored refresh token.
        // The login name is then kept from the stored session, because the renewal answer does not
        // carry it.
        Assert.Equal("""{"token":"refresh-1"}""", Api.Requests.Single().Body);
        Assert.Equal(renewed, Storage.Items["accessToken"]);
        Assert.Equal("refresh-2", Storage.Items["refreshToken"]);
        Assert.Equal("jan@branetec.nl", Storage.Items["loginName"]);
    }

    [Fact]
    public void A_refused_renewal_ends_the_session()
    {
        SignedIn(accessExpires: DateTime.Now.AddMinutes(-5));
        Api.Answer("POST User/refresh-token", HttpStatusCode.Unauthorized);

        Open("/instellingen");

        // A refused renewal discards the stored session and routes to the logout page.
        WaitForUri("/uitloggen");
        Assert.False(Storage.Items.ContainsKey("accessToken"));
    }

    [Fact]
    public async Task GetToken_renews_an_access_token_that_has_expired_since_sign_in()
    {
        // The access token is only good for 30 seconds after sign-in. The test expects getToken to
        // renew it anyway, which uses up the second queued answer.
        Api.Answer("POST User/authenticate", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-1", DateTime.Now.AddSeconds(30)));
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-2", DateTime.Now.AddMinutes(5)));
        await Identity.authenticateWithPassword("jan@branetec.nl", "Welkom123");

        var token = await Identity.getToken();

        Assert.Equal("refresh-2", token.RefreshToken);
        Assert.False(token.AccessTokenExpired());
        Assert.Equal("jan@branetec.nl", Identity.UserData!.loginName);
        Assert.Equal("jan@branetec.nl", Storage.Items["loginName"]);
    }

    [Fact]
    public async Task Authorized_requests_sent_together_while_renewing_each_carry_the_bearer_token()
    {
        Api.Answer("POST User/authenticate", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-1", DateTime.Now.AddSeconds(30)));
        // Two refresh answers are queued because both overlapping calls may try to renew the
        // token.
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-1", DateTime.Now.AddMinutes(5)));
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, FakeApi.TokenBody(FakeApi.Jwt(), "refresh-1", DateTime.Now.AddMinutes(5)));
        await Identity.authenticateWithPassword("jan@branetec.nl", "Welkom123");
        // The 50 ms delay keeps the responses in flight, so the two profile requests really
        // overlap with the renewal.
        Api.Delay = TimeSpan.FromMilliseconds(50);

        // Both requests start on the renderer's dispatcher, the same way component code would
        // start them.
        await Renderer.Dispatcher.InvokeAsync(() => Task.WhenAll(
            Identity.request(HttpMethod.Get, "User/profile"), Identity.request(HttpMethod.Get, "User/profile")));

        var sent = Api.Requests.Where(r => r.Call == "GET User/profile").ToList();
        Assert.Equal(2, sent.Count);
        // Every profile request must carry the bearer token that is current once both calls
        // finish. None may go out without it or with a token dropped during renewal.
        Assert.All(sent, r => Assert.Equal("Bearer " + Identity.Token!.AccessToken, r.Authorization));
    }

    [Fact]
    public void Settings_shows_the_user_the_buttons_and_the_profile_menu()
    {
        SignedIn();

        var page = Open("/instellingen");

        page.WaitForAssertion(() => Assert.Contains("Naam: Jan Jansen", page.Markup));
        Assert.Contains("Email: jan@branetec.nl", page.Markup);
        var links = page.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("/instellingen", links);
        Assert.Contains("/uitloggen", links);
        Assert.Contains("/wachtwoord-veranderen", links);
        Assert.Contains("/wachtwoord-vergeten", links);
        page.Find("#profileDropdownAgroCommon button").Click();
        page.WaitForAssertion(() => Assert.Contains("Profiel", page.Find("#profileDropdownAgroCommon").TextContent));
        // The menu button shows a single letter taken from the user's displayed name.
        Assert.Equal("J", page.Find("#profileDropdownAgroCommon button div").TextContent);
    }

    [Theory]
    [InlineData("/instellingen", "Profiel")]
    [InlineData("/wachtwoord-vergeten", "Wachtwoord vergeten")]
    public async Task A_removed_layout_no_longer_follows_sign_out(string path, string heading)
    {
        SignedIn();
        var page = Open(path);
        page.WaitForAssertion(() => Assert.Contains(heading, page.Markup));

        // The layout is disposed before sign-out. The empty dispatcher call then lets any sign-out
        // handler still subscribed by that layout run. The URI staying unchanged shows that no
        // handler navigated.
        await DisposeComponentsAsync();
        await Identity.signOut();
        await Renderer.Dispatcher.InvokeAsync(() => { });

        Assert.EndsWith(path, Navigation.Uri);
    }

    [Fact]
    public void Settings_without_a_session_goes_to_logout()
    {
        Open("/instellingen");

        // Without a stored session the settings page routes to logout instead of rendering.
        WaitForUri("/uitloggen");
    }

    [Fact]
    public void Logout_revokes_the_refresh_token_and_clears_the_session()
    {
        SignedIn();
        Api.Answer("POST User/revoke-token", HttpStatusCode.OK, """{"message":"Token ingetrokken."}""");

        var page = Open("/uitloggen");

        page.WaitForAssertion(() => Assert.Contains("Uitgelogd", page.Markup));
        Assert.Contains(Api.Requests, r => r.Call == "POST User/revoke-token" && r.Body == """{"token":"refresh-1"}""");
        // Logout sends the stored refresh token to be revoked and leaves both browser storage and
        // the in-memory token empty.
        Assert.Empty(Storage.Items);
        Assert.Null(Identity.Token);
    }

    [Fact]
    public void Forgot_password_asks_for_a_reset_link_for_the_name()
    {
        // The '+' in the name appears unencoded in the request path that the answer is keyed on.
        Api.Answer("GET User/forgot-password/jan+werk@branetec.nl", HttpStatusCode.OK);
        var page = Open("/wachtwoord-vergeten");

        Fill(page, "name", "jan+werk@branetec.nl");
        page.Find("form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Email met een reset link is verstuurd.", page.Markup));
        var callback = HttpUtility.ParseQueryString(Api.Requests.Single().Uri.Query)["callback"]!;
        // Inside the callback, the name is percent-encoded, so '+' becomes %2b and '@' becomes
        // %40. The callback ends with an empty resetLinkId parameter.
        Assert.Equal("http://localhost:5000/wachtwoord-veranderen?name=jan%2bwerk%40branetec.nl&redirectTo=/inloggen&resetLinkId=", callback);
        // Decoding the callback's query gives back the '+' intact. Left unencoded, a '+' would
        // decode as a space.
        Assert.Equal("jan+werk@branetec.nl", HttpUtility.ParseQueryString(new Uri(callback).Query)["name"]);
    }

    [Fact]
    public void Forgot_password_for_a_locked_name_shows_the_lock()
    {
        Api.Answer("GET User/forgot-password/jan@branetec.nl", HttpStatusCode.BadRequest);
        var page = Open("/wachtwoord-vergeten");

        Fill(page, "name", "jan@branetec.nl");
        page.Find("form").Submit();

        // A 400 answer shows the lock message, and the success text about a sent email must not
        // appear.
        page.WaitForAssertion(() => Assert.Contains("Inloggen is geblokkeerd voor 10 minuten.", page.Find("form p.text-red-500").TextContent));
        Assert.DoesNotContain("verstuurd", page.Markup);
    }

    private IRenderedComponent<IdentityServer.Web.App> ChangePassword(string query, string old = "Welkom123")
    {
        var page = Open("/wachtwoord-veranderen" + query);
        // A query carrying resetLinkId opens the reset form, which has no old-password field, so
        // only the new password is filled in.
        if (!query.Contains("resetLinkId"))
            Fill(page, "oldPassword", old);
        Fill(page, "newPassword", "Nieuw12345");
        Fill(page, "newPasswordRepeat", "Nieuw12345");
        page.Find("form").Submit();
        return page;
    }

    [Fact]
    public void Change_password_with_the_old_one_goes_to_the_confirmation()
    {
        SignedIn();
        Api.Answer("PUT User/password", HttpStatusCode.OK);

        ChangePassword("");

        WaitForUri("/wachtwoord-gewijzigd");
        // The username comes from the stored session, because this form has no name field of its
        // own.
        Assert.Equal("""{"username":"jan@branetec.nl","oldPassword":"Welkom123","newPassword":"Nieuw12345"}""", Api.Requests.Last().Body);
    }

    [Theory]
    [InlineData(HttpStatusCode.BadRequest, "\"Wachtwoord moet minimaal één cijfer bevatten (0-9).\"", "Wachtwoord moet minimaal één cijfer bevatten (0-9).")]
    [InlineData(HttpStatusCode.Unauthorized, "", "Deze inloggegevens zijn niet bij ons bekend.")]
    public void Change_password_refused_shows_the_reason_on_the_form(HttpStatusCode status, string body, string message)
    {
        SignedIn();
        Api.Answer("PUT User/password", status, body);

        var page = ChangePassword("", "Fout12345");

        // A 400 body is a JSON string and is shown without its quotes. A 401 with an empty body
        // falls back to the fixed message. Both are compared exactly.
        page.WaitForAssertion(() => Assert.Equal(message, page.Find("form p.text-red-500").TextContent));
        Assert.EndsWith("/wachtwoord-veranderen", Navigation.Uri);
    }

    [Theory]
    [InlineData("/instellingen", "http://localhost/instellingen")]
    [InlineData("http://elders.example/", "http://localhost/wachtwoord-gewijzigd")]
    [InlineData("//elders.example/pad", "http://localhost/wachtwoord-gewijzigd")]
    public void Change_password_follows_only_a_same_site_redirect(string redirectTo, string landing)
    {
        SignedIn();
        Api.Answer("PUT User/password", HttpStatusCode.OK);

        ChangePassword("?redirectTo=" + HttpUtility.UrlEncode(redirectTo));

        WaitForUri(uri => uri == landing);
    }

    [Fact]
    public void The_mailed_reset_link_sets_a_password_without_the_old_one()
    {
        Api.Answer("PUT User/password", HttpStatusCode.OK);

        var page = ChangePassword("?name=jan@branetec.nl&redirectTo=/inloggen&resetLinkId=abc123");

        WaitForUri("/inloggen");
        Assert.Empty(page.FindAll("#oldPassword"));
        // The name and resetLinkId come from the link's query, and no old password is sent.
        Assert.Equal("""{"username":"jan@branetec.nl","resetLinkId":"abc123","newPassword":"Nieuw12345"}""", Api.Requests.Single().Body);
    }

    [Fact]
    public void Any_other_path_shows_not_found()
    {
        var page = Open("/bestaat/niet");

        // Any path that matches no route renders the not-found text inside the App router.
        page.WaitForAssertion(() => Assert.Contains("Pagina kon niet gevonden worden", page.Markup));
    }
}
