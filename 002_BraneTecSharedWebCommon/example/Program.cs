// The library's one short example: a client app that does the host's part for the library.
using BraneTec.Shared.Web.Common.Auth;
using BraneTec.Shared.Web.Common.Example;
using BraneTec.Shared.Web.Common.Flashes;
using BraneTec.Shared.Web.Common.Modules;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// Binds the configuration section named after the type, so FlashOptions is read from a section
// called FlashOptions.
T Options<T>() => builder.Configuration.GetSection(typeof(T).Name).Get<T>()!;
var identityOptions = Options<IdentityServerOptions>();
// The factory defers construction until IIdentityServer is first resolved, taking the JS runtime
// from the container.
builder.Services.AddSingleton<IIdentityServer>(services => new IdentityServer(identityOptions, services.GetRequiredService<IJSRuntime>()));
// Flash and module services are built at once from their options.
builder.Services.AddSingleton<IFlashService>(new FlashService(Options<FlashOptions>()));
builder.Services.AddSingleton<IModuleService>(new ModuleService(Options<ModuleOptions>()));
// Relative app requests resolve against the host's base address.
builder.Services.AddSingleton(new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

await builder.Build().RunAsync();
