using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using BraneTec.IdentityServer.Web.Auth;

namespace BraneTec.IdentityServer.Web.Pages {

    [Route("/")]
    public class Index : ComponentBase {
        [Inject]
        private IConfiguration Configuration {
            get;
            set;
        }

        [Inject]
        private IIdentityServer IdentityServer {
            get;
            set;
        }

        [Inject]
        private NavigationManager NavManager {
            get;
            set;
        }

        /// <summary>
        /// Renders only a PageTitle whose text is "Home - " followed by the configured "Name"
        /// value. The fixed sequence numbers 0 to 3 let Blazor match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => {
                titleBuilder.AddContent(2, "Home - ");
                // If "Name" is not configured, GetValue returns null and the title reads just
                // "Home - ".
                titleBuilder.AddContent(3, Configuration.GetValue<string>("Name"));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Initialize must complete before Token is read, because Token's value after
        /// initialization decides where the user is sent.
        /// </summary>
        protected override async Task OnInitializedAsync() {
            try {
                await this.IdentityServer.Initialize();

                if(this.IdentityServer.Token != null) {
                    // forceLoad and replace are both false, so navigation stays client-side and
                    // adds a history entry. If "Homepage" is unset, the target falls back to
                    // "/inloggen".
                    NavManager.NavigateTo(Configuration.GetValue<string>("Homepage") ?? "/inloggen", false, false);
                } else if(!NavManager.Uri.EndsWith("/inloggen")) {
                    NavManager.NavigateTo("/inloggen", false, false);
                }
            } catch {
                // Any exception from Initialize gets the same redirect as a null Token.
                if(!NavManager.Uri.EndsWith("/inloggen")) {
                    NavManager.NavigateTo("/inloggen", false, false);
                }
            }
        }
    }
}
