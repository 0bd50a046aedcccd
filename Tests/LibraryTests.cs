/*
 * Drives the shared library through LibraryContext, with a fresh context, FakeApi and storage for
 * every test. Identity tests queue answers per call key and sign in through SignedIn or a stored
 * session. They then read Api.Requests and Storage.Items to see what was sent and kept. Component
 * tests render with bUnit and inspect markup, component state and recorded JS interop calls.
 * Flash, module and list-state tests call the services and events directly, sometimes on the
 * renderer's dispatcher.
 */
using System.Net;
using System.Reflection;
using System.Web;
using BraneTec.Shared.Web.Common.Auth.Exceptions;
using BraneTec.Shared.Web.Common.Components.Auth;
using BraneTec.Shared.Web.Common.Components.Elements;
using BraneTec.Shared.Web.Common.Components.Flashes;
using BraneTec.Shared.Web.Common.Components.Forms;
using BraneTec.Shared.Web.Common.Components.Lists;
using BraneTec.Shared.Web.Common.Components.Navigation;
using BraneTec.Shared.Web.Common.Components.Sections;
using BraneTec.Shared.Web.Common.Components.Tables;
using BraneTec.Shared.Web.Common.Flashes;
using BraneTec.Shared.Web.Common.Layouts;
using BraneTec.Shared.Web.Common.Modules;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Xunit;

namespace BraneTec.Web.Tests;

public class LibraryTests : LibraryContext
{
    /// <summary>
    /// Answer for a successful renewal: an access JWT named 'Jan Renewed', refresh token
    /// 'refresh-2' and an expiry five minutes ahead, each visible afterwards in storage or user
    /// data.
    /// </summary>
    private static string RenewedBody() =>
        FakeApi.TokenBody(FakeApi.Jwt("Jan Renewed"), "refresh-2", DateTime.Now.AddMinutes(5));

    [Fact]
    public void Inlogger_keeps_the_handed_over_tokens_and_goes_to_the_homepage()
    {
        var access = FakeApi.Jwt();
        var expires = DateTime.Now.AddMinutes(5);

        // Every token, expiry and the login name is passed as a parameter; the access token is the
        // default test JWT for 'Jan Jansen' with role 'user'.
        Render<Inlogger>(p => p
            .Add(i => i.AccessToken, access).Add(i => i.AccessTokenExpiresAt, expires)
            .Add(i => i.RefreshToken, "refresh-1").Add(i => i.RefreshTokenExpiresAt, expires.AddDays(7))
            .Add(i => i.LoginName, "jan@branetec.nl").Add(i => i.Homepage, "/"));

        Assert.Equal("http://localhost/", Navigation.Uri);
        Assert.Equal(access, Storage.Items["accessToken"]);
        Assert.Equal("refresh-1", Storage.Items["refreshToken"]);
        Assert.Equal("jan@branetec.nl", Storage.Items["loginName"]);
        Assert.Equal("Jan Jansen", Identity.UserData.name);
        Assert.Equal(new[] { "user" }, Identity.UserData.roles);
    }

    [Fact]
    public void Inlogger_without_tokens_sends_the_browser_to_the_site_with_itself_as_redirect()
    {
        // A current address with a query shows that the whole address, query included, is handed
        // on as the return target.
        Navigation.NavigateTo("/inloggen?a=1&b=2");

        Render<Inlogger>(p => p.Add(i => i.Homepage, "/"));

        Assert.StartsWith("http://localhost:5000/inloggen?redirect=", Navigation.Uri);
        // The redirect value arrives URL-encoded inside the query, so ParseQueryString decodes it
        // before the comparison.
        Assert.Equal("http://localhost/inloggen?a=1&b=2", HttpUtility.ParseQueryString(new Uri(Navigation.Uri).Query)["redirect"]);
    }

    [Fact]
    public async Task Initialize_restores_a_stored_session()
    {
        Storage.StoreSession(DateTime.Now.AddMinutes(5));

        await Identity.Initialize();

        Assert.Equal("refresh-1", Identity.Token.RefreshToken);
        Assert.Equal("jan@branetec.nl", Identity.UserData.loginName);
        // An empty request list shows that a still-valid stored access token is restored without a
        // renewal call.
        Assert.Empty(Api.Requests);
    }

    [Fact]
    public async Task Initialize_without_a_stored_session_throws_and_stays_signed_out()
    {
        // With nothing in storage, Initialize throws and neither the service nor storage ends up
        // with a token.
        await Assert.ThrowsAsync<ExpiredTokenException>(() => Identity.Initialize());

        Assert.Null(Identity.Token);
        Assert.False(Storage.Items.ContainsKey("accessToken"));
    }

    [Fact]
    public async Task Request_sends_the_bearer_token()
    {
        await SignedIn();
        Api.Answer("GET items.json", HttpStatusCode.OK, "[]");

        var response = await Identity.Request(AppClient, HttpMethod.Get, "items.json");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Bearer " + Storage.Items["accessToken"], Api.Requests.Single().Authorization);
    }

    [Fact]
    public async Task Request_renews_an_expired_access_token_first()
    {
        await SignedIn();
        // Same access and refresh tokens, but with an access expiry five minutes in the past, so
        // the next Request has to renew before sending.
        Identity.Authenticate(Identity.Token.AccessToken, "refresh-1", DateTime.Now.AddMinutes(-5), DateTime.Now.AddDays(7), "jan@branetec.nl");
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, RenewedBody());
        Api.Answer("GET items.json", HttpStatusCode.OK, "[]");

        await Identity.Request(AppClient, HttpMethod.Get, "items.json");

        // The renewal goes first and posts the old refresh token as JSON; the GET then carries the
        // renewed access token, and storage and UserData switch to the renewed session.
        Assert.Equal(new[] { "POST User/refresh-token", "GET items.json" }, Api.Requests.Select(r => r.Call));
        Assert.Equal("""{"token":"refresh-1"}""", Api.Requests[0].Body);
        Assert.Equal("Bearer " + Identity.Token.AccessToken, Api.Requests[1].Authorization);
        Assert.Equal("refresh-2", Storage.Items["refreshToken"]);
        Assert.Equal("Jan Renewed", Identity.UserData.name);
    }

    [Fact]
    public async Task Request_renews_and_retries_once_on_401()
    {
        await SignedIn();
        // The queue order drives the flow: the first GET is refused, the renewal succeeds, and the
        // second GET on the same key dequeues the OK answer.
        Api.Answer("GET items.json", HttpStatusCode.Unauthorized);
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, RenewedBody());
        Api.Answer("GET items.json", HttpStatusCode.OK, "[]");

        var response = await Identity.Request(AppClient, HttpMethod.Get, "items.json");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(new[] { "GET items.json", "POST User/refresh-token", "GET items.json" }, Api.Requests.Select(r => r.Call));
        // Different Authorization headers on the first and third requests show the retry used the
        // renewed token.
        Assert.NotEqual(Api.Requests[0].Authorization, Api.Requests[2].Authorization);
    }

    [Fact]
    public async Task Request_signs_out_when_the_retry_is_refused_again()
    {
        await SignedIn();
        Api.Answer("GET items.json", HttpStatusCode.Unauthorized);
        Api.Answer("POST User/refresh-token", HttpStatusCode.OK, RenewedBody());
        Api.Answer("GET items.json", HttpStatusCode.Unauthorized);

        await Assert.ThrowsAnyAsync<Exception>(() => Identity.Request(AppClient, HttpMethod.Get, "items.json"));

        // Three requests in all mean one renewal and one retry, no more; after the second refusal,
        // memory and storage hold no session.
        Assert.Equal(3, Api.Requests.Count);
        Assert.Null(Identity.Token);
        Assert.False(Storage.Items.ContainsKey("refreshToken"));
    }

    [Fact]
    public async Task A_refused_renewal_signs_out_instead_of_sending()
    {
        // A stored session whose access token expired five minutes ago makes Initialize renew at
        // once, and that renewal is refused.
        Storage.StoreSession(DateTime.Now.AddMinutes(-5));
        Api.Answer("POST User/refresh-token", HttpStatusCode.Unauthorized);

        var refused = await Assert.ThrowsAsync<ExpiredTokenException>(() => Identity.Initialize());

        Assert.IsType<IncorrectRefreshTokenException>(refused.InnerException);
        Assert.Null(Identity.Token);
        Assert.False(Storage.Items.ContainsKey("accessToken"));
        // Once signed out, Request throws ExpiredTokenException before anything is sent, so no GET
        // is recorded.
        await Assert.ThrowsAsync<ExpiredTokenException>(() => Identity.Request(AppClient, HttpMethod.Get, "items.json"));
        Assert.DoesNotContain(Api.Requests, r => r.Call == "GET items.json");
    }

    [Fact]
    public async Task Outlogger_clears_the_session_and_goes_to_the_sites_logout()
    {
        await SignedIn();

        // Rendering Outlogger alone signs out, clearing the token and the stored access token, and
        // sends the browser to the identity site's uitloggen page.
        Render<Outlogger>();

        Assert.Null(Identity.Token);
        Assert.False(Storage.Items.ContainsKey("accessToken"));
        Assert.Equal("http://localhost:5000/uitloggen", Navigation.Uri);
    }

    [Fact]
    public async Task SidebarLayout_shows_the_modules_keeps_collapse_and_tab_and_the_profile_menu()
    {
        await SignedIn();
        Storage.Items["AgroCommon_theme"] = "dark";
        var layout = Render<SidebarLayout>();
        Assert.Contains("dark", layout.Find("main").ClassList);

        layout.Find("aside > button").Click();
        // A second layout rendered after the collapse click already has the zero-width aside, so
        // the state outlives the instance.
        Assert.Contains("ac-w-[0px]", Render<SidebarLayout>().Find("aside").ClassName);
        layout.Find("header button").Click();

        // After the header button's click the stored flags read 'True' for the modules tab and
        // 'False' for collapse. A layout rendered afterwards shows the 300-pixel aside for large
        // screens, the module headings Voorbeeld and Identity in order, and J as the profile
        // initial.
        Assert.Equal("True", Storage.Items["AgroCommon_menuTabModules"]);
        Assert.Equal("False", Storage.Items["AgroCommon_menuCollapsed"]);
        var reloaded = Render<SidebarLayout>();
        Assert.Contains("lg:ac-w-[300px]", reloaded.Find("aside").ClassName);
        Assert.Equal(new[] { "Voorbeeld", "Identity" }, reloaded.FindAll("aside h5").Select(h => h.TextContent));
        Assert.Equal("J", reloaded.Find("#profileDropdownAgroCommon button div").TextContent);
    }

    [Fact]
    public async Task CenteredLayout_uses_the_identity_profile_menu_unless_told_otherwise()
    {
        await SignedIn();

        // By default the profile dropdown links to the identity site's instellingen and uitloggen
        // pages.
        var withIdentity = Render<CenteredLayout>();
        withIdentity.Find("#profileDropdownAgroCommon button").Click();
        // With UseISProfileDropdown false, the given logout link and username are used instead, so
        // 'Piet' gives the initial P, and this variant renders exactly one HorizontalLine.
        var own = Render<CenteredLayout>(p => p.Add(l => l.UseISProfileDropdown, false)
            .Add(l => l.ProfileSettings, "/profiel").Add(l => l.ProfileLogout, "/weg").Add(l => l.ProfileUsername, "Piet"));
        own.Find("#profileDropdownAgroCommon button").Click();

        var identityLinks = withIdentity.FindAll("#profileDropdownAgroCommon a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("http://localhost:5000/instellingen", identityLinks);
        Assert.Contains("http://localhost:5000/uitloggen", identityLinks);
        Assert.Contains("/weg", own.FindAll("#profileDropdownAgroCommon a").Select(a => a.GetAttribute("href")));
        Assert.Equal("P", own.Find("#profileDropdownAgroCommon button div").TextContent);
        Assert.Single(own.FindComponents<HorizontalLine>());
    }

    [Fact]
    public void FlashSummary_shows_a_flash_and_closes_it()
    {
        var summary = Render<FlashSummary>();

        // AddFlash runs on the renderer's dispatcher through InvokeAsync, and WaitForAssertion
        // retries until the summary has re-rendered with the text.
        summary.InvokeAsync(() => Flashes.AddFlash(new Flash("Opgeslagen.", FlashTypes.SUCCESS)));
        summary.WaitForAssertion(() => Assert.Contains("Opgeslagen.", summary.Find(".flash").TextContent));
        summary.Find(".flash button").Click();

        Assert.Empty(summary.FindAll(".flash"));
        Assert.Empty(Flashes.Flashes);
    }

    [Fact]
    public async Task FlashService_replaces_a_flash_with_the_same_text_and_expires_it()
    {
        // Kept to check afterwards that the later of the two identical SUCCESS flashes is the one
        // that stays.
        var second = new Flash("Opgeslagen.", FlashTypes.SUCCESS);
        // On the renderer's dispatcher, as in the app, so the expiry timers run one at a time.
        await Renderer.Dispatcher.InvokeAsync(() =>
        {
            Flashes.AddFlash(new Flash("Opgeslagen.", FlashTypes.SUCCESS));
            Flashes.AddFlash(second);
            Flashes.AddFlash(new Flash("Opgeslagen.", FlashTypes.INFO));
        });

        // Three adds leave two flashes: the later SUCCESS flash replaces the earlier identical
        // one, while the INFO flash with the same text is kept apart.
        Assert.Equal(2, Flashes.Flashes.Count);
        Assert.Contains(second, Flashes.Flashes);
        // Flashes last one second under LibraryContext's options; SpinUntil polls for up to five
        // seconds, and the next line fails if any remain.
        SpinWait.SpinUntil(() => Flashes.Flashes.Count == 0, TimeSpan.FromSeconds(5));
        Assert.Empty(Flashes.Flashes);
    }

    [Fact]
    public void FlashService_adds_and_clears_loading_flashes_only()
    {
        Flashes.AddFlash(new Flash("Let op.", FlashTypes.WARNING));
        Flashes.AddLoadingFlash();
        Flashes.AddLoadingFlash("Items laden...");

        // Both loading flashes, with and without a text, go away while the warning stays.
        Flashes.RemoveLoadingFlashes();

        Assert.Equal("Let op.", Flashes.Flashes.Single().text);
    }

    [Fact]
    public void ModuleService_lines_up_names_urls_and_images()
    {
        // The three comma-separated lists are paired by position: the first name, URL and image
        // form module A, and the second form B.
        var modules = new ModuleService(new ModuleOptions { ModuleNames = "A,B", ModuleUrls = "/a,/b", ModuleImages = "a.png,b.png" }).GetModules();

        Assert.Equal(new[] { "A /a a.png", "B /b b.png" }, modules.Select(m => $"{m.Name} {m.Url} {m.Image}"));
    }

    [Fact]
    public void BaseList_opens_the_sidebar_for_the_selected_item_and_closes_it()
    {
        var list = Render<BaseList>(p => p.Add(l => l.Items, new List<string> { "Tractor", "Ploeg" }).Add(l => l.ItemsLoaded, true));

        list.Find("#listitem-Ploeg").Click();

        // Clicking an item opens the sidebar with that item in its heading and marks the item with
        // the accent class.
        list.WaitForAssertion(() => Assert.Contains("Ploeg", list.Find("sidebar h5").TextContent));
        Assert.Contains("ac-bg-branetec-accent", list.Find("#listitem-Ploeg").ClassName);
        list.Find("sidebar button").Click();
        // The sidebar's removal may land after later renders, so the check is retried for up to
        // two seconds; closing also clears SelectedItem and stores 'False'.
        list.WaitForAssertion(() => Assert.Empty(list.FindAll("sidebar")), TimeSpan.FromSeconds(2));
        Assert.Null(list.Instance.SelectedItem);
        Assert.Equal("False", Storage.Items["ObdaVik_sidebarShow"]);
    }

    [Fact]
    public void ListSidebar_resizes_within_bounds_and_keeps_the_width()
    {
        JSInterop.Setup<int>("blazorExtensions.GetWindowWidth").SetResult(1600);
        var list = Render<BaseList>(p => p.Add(l => l.Items, new List<string> { "Tractor" }).Add(l => l.ItemsLoaded, true));
        list.Find("#listitem-Tractor").Click();
        var sidebar = list.FindComponent<ListSidebar>();

        // The drag starts at x 800; RecordMouse(700, 0), RecordMouse(0, 0) and StopResize(0, 0)
        // are then called directly on ListSidebar through its dispatcher, with the window width
        // fixed at 1600.
        list.Find("div.ac-cursor-w-resize").MouseDown(new MouseEventArgs { ClientX = 800 });
        sidebar.InvokeAsync(() => sidebar.Instance.RecordMouse(700, 0));
        sidebar.InvokeAsync(() => sidebar.Instance.RecordMouse(0, 0));
        sidebar.InvokeAsync(() => sidebar.Instance.StopResize(0, 0));

        // The width ends at 600 and is stored under ObdaVik_sidebarWidth, and a freshly rendered
        // list reads it back as SidebarWidthSaved.
        Assert.Equal(600, sidebar.Instance.SidebarWidth);
        Assert.Equal("600", Storage.Items["ObdaVik_sidebarWidth"]);
        Assert.Equal(600, Render<BaseList>().FindComponent<ListSidebar>().Instance.SidebarWidthSaved);
    }

    [Fact]
    public void ListItem_right_click_opens_its_context_menu_and_closes_the_others()
    {
        var list = Render<BaseList>(p => p.Add(l => l.Items, new List<string> { "Tractor", "Ploeg" }).Add(l => l.ItemsLoaded, true));

        // The context-menu handler sits on the item's parent element, so the right-click is raised
        // there with a position of 40, 30.
        list.Find("#listitem-Tractor").ParentElement!.ContextMenu(new MouseEventArgs { ClientX = 40, ClientY = 30 });
        list.WaitForAssertion(() => Assert.True(list.FindComponents<ListItem>()[0].Instance.ContextMenuOpened));
        list.Find("#listitem-Ploeg").ParentElement!.ContextMenu();

        // Opening Ploeg's menu closes Tractor's, ContextItem follows the last right-click, and
        // Tractor keeps its recorded position.
        list.WaitForAssertion(() => Assert.Equal(new[] { false, true }, list.FindComponents<ListItem>().Select(i => i.Instance.ContextMenuOpened)));
        Assert.Equal("Ploeg", list.Instance.ContextItem);
        Assert.Equal((40, 30), (list.FindComponents<ListItem>()[0].Instance.ContextMenuXPos, list.FindComponents<ListItem>()[0].Instance.ContextMenuYPos));
    }

    /// <summary>
    /// Reads a private event field of ListState by reflection and counts its subscribers; an event
    /// with no subscriber holds null, which counts as 0.
    /// </summary>
    private static int Handlers(ListState state, string name) =>
        ((Delegate?)typeof(ListState).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(state))?.GetInvocationList().Length ?? 0;

    [Fact]
    public async Task List_children_let_go_of_the_state_once_removed()
    {
        var list = Render<BaseList>(p => p.Add(l => l.Items, new List<string> { "Tractor", "Ploeg" }).Add(l => l.ItemsLoaded, true));

        var state = list.Instance;

        // Rerendering with only Tractor removes Ploeg's item, which must unsubscribe so that one
        // handler is left on each event.
        list.Render(p => p.Add(l => l.Items, new List<string> { "Tractor" }));

        Assert.Equal(1, Handlers(state, "SelectedItemChange"));
        Assert.Equal(1, Handlers(state, "ContextItemChange"));
        // With every component disposed, no handler is left on SidebarOpenChange or
        // SelectedItemChange.
        await DisposeComponentsAsync();
        Assert.Equal(0, Handlers(state, "SidebarOpenChange") + Handlers(state, "SelectedItemChange"));
    }

    [Fact]
    public async Task Sidebar_navigation_items_follow_the_address_until_removed()
    {
        var root = Render<SidebarNavigationRootItem>(p => p.Add(r => r.Anchor, "/items").Add(r => r.Text, "Items")).Instance;
        var sub = Render<SidebarNavigationSubItem>(p => p.Add(s => s.Anchor, "/items#tabel").Add(s => s.Text, "Tabel")).Instance;

        // Both the root item for /items and the sub-item for /items#tabel count as selected at
        // this address.
        Navigation.NavigateTo("/items#tabel");
        Assert.True(root.Selected && sub.Selected);
        // Leaving the address clears both flags first, so after disposal only an item still
        // listening could become selected again on the return.
        Navigation.NavigateTo("/elders");
        await DisposeComponentsAsync();
        Navigation.NavigateTo("/items#tabel");

        Assert.False(root.Selected || sub.Selected);
    }

    [Fact]
    public void ListState_raises_sidebar_and_selection_events_in_order()
    {
        var list = Render<BaseList>();
        var events = new List<string>();
        list.Instance.SidebarOpenChange += open => events.Add("sidebar " + open);
        list.Instance.SelectedItemChange += id => events.Add("selected " + (id ?? "none"));

        list.InvokeAsync(() => list.Instance.SelectItem("Tractor"));
        list.InvokeAsync(() => list.Instance.CloseSidebar());

        // SelectItem raises the sidebar event before the selection; CloseSidebar reverses that
        // order, and the null id is written as 'none'.
        Assert.Equal(new[] { "sidebar True", "selected Tractor", "selected none", "sidebar False" }, events);
        Assert.False(list.Instance.SidebarOpen);
    }

    [Fact]
    public void TableStructure_shows_loading_then_no_items_or_the_rows()
    {
        RenderFragment rows = b => b.AddMarkupContent(0, "<tr><td>Tractor</td></tr>");
        // Not loaded shows the spinner and withholds the rows, loaded with Count 0 shows the empty
        // text, and loaded with Count 1 shows the headings and rows.
        var loading = Render<TableStructure>(p => p.Add(t => t.Loaded, false).Add(t => t.ChildContent, rows));
        var empty = Render<TableStructure>(p => p.Add(t => t.Loaded, true).Add(t => t.Count, 0));
        var filled = Render<TableStructure>(p => p.Add(t => t.Loaded, true).Add(t => t.Count, 1)
            .Add(t => t.Headings, new List<string> { "Naam" }).Add(t => t.ChildContent, rows));

        Assert.Contains("ac-animate-spin", loading.Markup);
        Assert.DoesNotContain("Tractor", loading.Markup);
        Assert.Contains("Geen items gevonden.", empty.Markup);
        Assert.Equal("Naam", filled.Find("th").TextContent);
        Assert.Equal("Tractor", filled.Find("td").TextContent);
        Assert.DoesNotContain("ac-animate-spin", filled.Markup);
    }

    [Fact]
    public void ButtonConfirm_opens_its_modal_and_runs_the_action_only_on_yes()
    {
        var runs = 0;
        var confirm = Render<ButtonConfirm>(p => p.Add(b => b.Action, "verwijderen").Add(b => b.ClickAction, () => runs++)
            .AddChildContent("Verwijder"));
        var id = confirm.Find("dialog").Id;

        // The first click opens the modal, 'Nee' closes it without running the action, and 'Ja'
        // runs the action once and closes it.
        confirm.Find("button").Click();
        confirm.Find("dialog button:has(span:contains('Nee, niet verwijderen'))").Click();
        confirm.Find("dialog button:has(span:contains('Ja, verwijderen'))").Click();

        Assert.Equal(1, runs);
        // Each JS call name is reduced to its second dot-separated part, and every modal call
        // receives the dialog's own id.
        Assert.Equal(new[] { "OpenModal", "CloseModal", "CloseModal" },
            JSInterop.Invocations.Where(i => i.Identifier.Contains("Modal")).Select(i => i.Identifier.Split('.')[1]));
        Assert.All(JSInterop.Invocations.Where(i => i.Identifier.Contains("Modal")), i => Assert.Equal(id, i.Arguments[0]));
    }

    [Theory]
    [InlineData(1, "1 minuut geleden ververst")]
    [InlineData(7, "7 minuten geleden ververst")]
    public void Heading_shows_the_count_and_the_age_of_the_data(int minutes, string age)
    {
        // Count 3 appears in the h4; one minute uses the singular minuut and seven the plural
        // minuten.
        var heading = Render<Heading>(p => p.Add(h => h.Name, "Items").Add(h => h.Count, 3).Add(h => h.LastRefresh, DateTime.Now.AddMinutes(-minutes)));

        Assert.Contains("3 items", heading.Find("h4").TextContent);
        Assert.Contains(age, heading.Markup);
    }

    [Fact]
    public void Heading_refresh_calls_the_refresh_method_while_the_tab_is_active()
    {
        var refreshed = 0;
        var tabActive = JSInterop.Setup<bool>("blazorExtensions.IsTabActive");
        tabActive.SetResult(false);
        var heading = Render<Heading>(p => p.Add(h => h.LastRefresh, DateTime.Now).Add(h => h.RefreshMethod, () => refreshed++));

        // The first click falls while the tab reports inactive and does nothing; after the result
        // is switched to true, the second click refreshes once.
        heading.Find("button").Click();
        tabActive.SetResult(true);
        heading.Find("button").Click();

        Assert.Equal(1, refreshed);
    }

    [Fact]
    public void SubmenuButton_opens_and_closes_on_an_outside_click()
    {
        var menu = Render<SubmenuButton>(p => p.Add(s => s.Text, "Meer").AddChildContent("<a href='/uitloggen'>Uitloggen</a>"));

        menu.Find("button").Click();
        Assert.Contains("Uitloggen", menu.Markup);
        // Opening registers an outside-click listener whose second argument is this menu's ID;
        // CloseDropdown then hides the content.
        Assert.Equal(menu.Instance.ID, JSInterop.Invocations["blazorExtensions.AddClickListener"].Single().Arguments[1]);
        menu.InvokeAsync(() => menu.Instance.CloseDropdown());

        Assert.DoesNotContain("Uitloggen", menu.Markup);
    }

    /// <summary>
    /// Each button type maps to a colour class and a type attribute; among these names only
    /// 'submit' yields type submit, and an unknown name falls back to white.
    /// </summary>
    [Theory]
    [InlineData("highlight", "ac-bg-branetec-highlight", "button")]
    [InlineData("submit", "ac-bg-branetec-highlight", "submit")]
    [InlineData("delete", "ac-bg-red-800", "button")]
    [InlineData("link", "ac-bg-transparent", "button")]
    [InlineData("onbekend", "ac-bg-white", "button")]
    public void Button_classes_and_type_follow_the_button_type(string buttonType, string colour, string type)
    {
        var button = Render<Button>(p => p.Add(b => b.ButtonType, buttonType)).Find("button");

        Assert.Contains(colour, button.ClassName);
        Assert.Equal(type, button.GetAttribute("type"));
    }

    [Fact]
    public void Disabled_button_and_anchor_render_inert()
    {
        var button = Render<Button>(p => p.Add(b => b.ButtonType, "disabled").Add(b => b.AdditionalAttributes, new Dictionary<string, object> { ["onclick"] = "x" }));
        var anchor = Render<Anchor>(p => p.Add(a => a.ButtonType, "disabled_link").Add(a => a.Link, "/ergens"));

        Assert.True(button.Find("button").HasAttribute("disabled"));
        // A disabled button drops the onclick passed in its extra attributes, and a disabled_link
        // Anchor renders a disabled button instead of an a element.
        Assert.False(button.Find("button").HasAttribute("onclick"));
        Assert.Empty(anchor.FindAll("a"));
        Assert.True(anchor.Find("button").HasAttribute("disabled"));
    }
}
