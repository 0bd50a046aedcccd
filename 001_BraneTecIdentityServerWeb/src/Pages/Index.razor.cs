using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;

namespace BraneTec.IdentityServer.Web.Pages {

    /// <summary>
    /// Start page that renders nothing but a title and immediately redirects.
    /// </summary>
    [Microsoft.AspNetCore.Components.Route("/")]
    public class Index : Microsoft.AspNetCore.Components.ComponentBase {
        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration {
            get;
            set;
        }

        [Microsoft.AspNetCore.Components.Inject]
        private BraneTec.IdentityServer.Web.Auth.IIdentityServer IdentityServer {
            get;
            set;
        }

        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.AspNetCore.Components.NavigationManager NavManager {
            get;
            set;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => {
                titleBuilder.AddContent(2, "Home - ");
                titleBuilder.AddContent(3, Configuration.GetValue<string>("Name"));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Initialize must finish before Token is read. Signed-in users go to the configured
        /// Homepage, or to sign-in when that setting is missing.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializedAsync() {
            try {
                await this.IdentityServer.Initialize();

                if(this.IdentityServer.Token != null) {
                    NavManager.NavigateTo(Configuration.GetValue<string>("Homepage") ?? "/inloggen", false, false);
                } else if(!NavManager.Uri.EndsWith("/inloggen")) {
                    NavManager.NavigateTo("/inloggen", false, false);
                }
            } catch {
                if(!NavManager.Uri.EndsWith("/inloggen")) {
                    NavManager.NavigateTo("/inloggen", false, false);
                }
            }
        }
    }
}
