using Bunit;
using Xunit;

namespace BraneTec.Web.Tests;

public class SiteTests : SiteContext
{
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
        Assert.Empty(Api.Requests);
    }
}
