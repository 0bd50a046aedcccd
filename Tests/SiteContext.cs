/*
 * Builds a bUnit test host that is wired like the running site. It reads the web project's own
 * settings file and registers one identity service. That service's HTTP calls go to the test's
 * scripted answers, and its script calls go to bUnit's JS interop. Open navigates first and then
 * renders the App router, so routing sees the requested path.
 */
using BraneTec.IdentityServer.Web;
using BraneTec.IdentityServer.Web.Auth;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BraneTec.Web.Tests;

/// <summary>
/// The site as Program.cs joins it: its own settings file, one IdentityServer over the test's
/// HTTP answers and bUnit's JS interop, and the App router.
/// </summary>
public class SiteContext : BunitContext
{
    /// <summary>
    /// Serves as the HttpClient's message handler, so every API call the identity service makes is
    /// answered and recorded here.
    /// </summary>
    public FakeApi Api { get; } = new();
    /// <summary>
    /// Reads and writes the browser storage the site uses, through the same JS interop the identity
    /// service is given.
    /// </summary>
    public BrowserStorage Storage { get; }
    public IIdentityServer Identity => Services.GetRequiredService<IIdentityServer>();
    public NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    public SiteContext()
    {
        Storage = new BrowserStorage(JSInterop);
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.GetFullPath("../../../../001_BraneTecIdentityServerWeb/src/wwwroot/appsettings.json", AppContext.BaseDirectory))
            .Build();
        var options = configuration.GetSection("IdentityServerOptions").Get<IdentityServerOptions>()!;
        Services.AddSingleton<IConfiguration>(configuration);
        Services.AddSingleton<IIdentityServer>(new IdentityServer.Web.Auth.IdentityServer(options, JSInterop.JSRuntime, new HttpClient(Api)));
    }

    public IRenderedComponent<App>? Page { get; private set; }

    /// <summary>
    /// Navigates before rendering so the router starts on the requested path. Page keeps the latest
    /// render for the URI waits in the tests.
    /// </summary>
    public IRenderedComponent<App> Open(string path)
    {
        Navigation.NavigateTo(path);
        return Page = Render<App>();
    }
}
