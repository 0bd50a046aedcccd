/*
 * Replaces the network for every HttpClient the tests build on it. Each request is keyed by method
 * and path, recorded, delayed, and then answered from that key's queue, which the test fills
 * beforehand with Answer.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;

namespace BraneTec.Web.Tests;

/// <summary>
/// HTTP handler whose answers the test gives, keyed by method and path, after Delay; it records
/// every request.
/// </summary>
public class FakeApi : HttpMessageHandler
{
    public Dictionary<string, Queue<(HttpStatusCode Status, string Body)>> Answers { get; } = new();
    public List<(string Call, Uri Uri, string Body, string? Authorization)> Requests { get; } = new();
    public TimeSpan Delay { get; set; }

    public void Answer(string call, HttpStatusCode status, string body = "")
    {
        if (!Answers.ContainsKey(call))
            Answers[call] = new();
        Answers[call].Enqueue((status, body));
    }

    /// <summary>
    /// Unsigned token with name, given_name and role claims; 'Jan Jansen' gives given_name 'Jan'.
    /// </summary>
    public static string Jwt(string name = "Jan Jansen") =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[]
        {
            new Claim("name", name), new Claim("given_name", name.Split(' ')[0]), new Claim("role", "user"),
        }));

    /// <summary>
    /// The $$ raw string keeps single braces literal; expires uses the sortable s format,
    /// yyyy-MM-ddTHH:mm:ss.
    /// </summary>
    public static string TokenBody(string access, string refresh, DateTime expires) =>
        $$"""{"access_token":"{{access}}","refresh_token":"{{refresh}}","expires":"{{expires:s}}"}""";

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var call = request.Method + " " + request.RequestUri!.AbsolutePath.TrimStart('/');
        var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
        Requests.Add((call, request.RequestUri, body, request.Headers.Authorization?.ToString()));
        await Task.Delay(Delay, cancellationToken);
        // Answers are used once each, in order; an unknown or exhausted key gets 404 with an empty
        // body.
        var (status, answer) = Answers.TryGetValue(call, out var queue) && queue.Count > 0 ? queue.Dequeue() : (HttpStatusCode.NotFound, "");
        return new HttpResponseMessage(status) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
    }
}
