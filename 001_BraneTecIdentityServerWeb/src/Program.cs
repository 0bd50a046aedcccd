/*
 * Starts the WebAssembly client by mounting App and HeadOutlet and reading the
 * IdentityServerOptions section, stopping at startup with MissingOptionsException when it is
 * absent. It then registers one IdentityServer built from those options and the JS runtime.
 */
using BraneTec.IdentityServer.Web;
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Auth.Exceptions;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var options = builder.Configuration.GetSection("IdentityServerOptions").Get<IdentityServerOptions>()
    ?? throw new MissingOptionsException("IdentityServerOptions ontbreekt in de instellingen.");
builder.Services.AddSingleton<IIdentityServer>(services => new IdentityServer(options, services.GetRequiredService<IJSRuntime>()));

await builder.Build().RunAsync();
