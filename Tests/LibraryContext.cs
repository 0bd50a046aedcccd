/*
 * Each test instance gets a new bUnit context, and the constructor registers all services before
 * any of them is resolved. The identity service and AppClient share one FakeApi, so identity calls
 * and app calls end up in one ordered Requests list.
 */
using BraneTec.Shared.Web.Common.Auth;
using BraneTec.Shared.Web.Common.Flashes;
using BraneTec.Shared.Web.Common.Modules;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BraneTec.Web.Tests;

/// <summary>
/// The library as its example client app joins it: the example's settings, the library's
/// IdentityServer over the test's HTTP answers, FlashService and ModuleService.
/// </summary>
public class LibraryContext : BunitContext
{
    public FakeApi Api { get; } = new();
    public BrowserStorage Storage { get; }
    public HttpClient AppClient { get; }
    public IIdentityServer Identity => Services.GetRequiredService<IIdentityServer>();
    public IFlashService Flashes => Services.GetRequiredService<IFlashService>();
    public NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    public LibraryContext()
    {
        Storage = new BrowserStorage(JSInterop);
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.GetFullPath("../../../../002_BraneTecSharedWebCommon/example/wwwroot/appsettings.json", AppContext.BaseDirectory))
            .Build();
        T Options<T>() => configuration.GetSection(typeof(T).Name).Get<T>()!;
        Services.AddSingleton<IIdentityServer>(new Shared.Web.Common.Auth.IdentityServer(Options<IdentityServerOptions>(), JSInterop.JSRuntime, new HttpClient(Api)));
        // A one-second flash lifetime keeps the expiry tests short.
        Services.AddSingleton<IFlashService>(new FlashService(new FlashOptions { FlashDurationSeconds = 1 }));
        Services.AddSingleton<IModuleService>(new ModuleService(Options<ModuleOptions>()));
        AppClient = new HttpClient(Api) { BaseAddress = new Uri("http://localhost:5200/") };
    }

    public async Task SignedIn()
    {
        // The access token stays valid for five more minutes, so Initialize restores the session
        // without a renewal call.
        Storage.StoreSession(DateTime.Now.AddMinutes(5));
        await Identity.Initialize();
    }
}
