using Bunit;

namespace BraneTec.Web.Tests;

/// <summary>
/// Answers the blazorExtensions storage calls from one dictionary, as local and session storage
/// would, for every result type the code asks for.
/// </summary>
public class BrowserStorage
{
    public Dictionary<string, string> Items { get; } = new();

    public BrowserStorage(BunitJSInterop interop)
    {
        interop.Mode = JSRuntimeMode.Loose;
        interop.AddInvocationHandler(new Handler<string>(this));
        interop.AddInvocationHandler(new Handler<int>(this));
        interop.AddInvocationHandler(new Handler<bool>(this));
    }

    /// <summary>
    /// Stores a signed-in session for jan@branetec.nl under the keys both identity clients use.
    /// </summary>
    public void StoreSession(DateTime accessExpires)
    {
        Items["accessToken"] = FakeApi.Jwt();
        Items["refreshToken"] = "refresh-1";
        Items["accessTokenExpiresAt"] = accessExpires.ToString("s");
        Items["refreshTokenExpiresAt"] = DateTime.Now.AddDays(7).ToString("s");
        Items["loginName"] = "jan@branetec.nl";
    }

    private object? Handle(JSRuntimeInvocation invocation)
    {
        var key = (string)invocation.Arguments[0]!;
        var method = invocation.Identifier;
        if (method.Contains("Read"))
            return Items.GetValueOrDefault(key);
        if (method.Contains("Write"))
            Items[key] = invocation.Arguments.Count > 1 ? Convert.ToString(invocation.Arguments[1]) ?? "" : "";
        else
            Items.Remove(key);
        return null;
    }

    private class Handler<T> : JSRuntimeInvocationHandlerBase<T>
    {
        private readonly BrowserStorage storage;

        public Handler(BrowserStorage storage)
            : base(i => i.Identifier.Contains("Storage"), false) => this.storage = storage;

        protected override Task<T> HandleAsync(JSRuntimeInvocation invocation)
        {
            base.HandleAsync(invocation);
            var value = storage.Handle(invocation);
            return Task.FromResult(value is T result ? result : default!);
        }
    }
}
