/*
 * Collects a login name and a new password, sends them to the identity service and then leaves the
 * page. Query values are bound before OnInitialized runs, and OnInitialized fills the name in the
 * shared form model. BuildRenderTree reads that model, plus Name, ResetLinkId and the service's
 * Token, to decide which fields appear. On a valid submit, HandleSubmit chooses the service call
 * by ResetLinkId. It then navigates to Redirect when IsWithinBaseUri accepts it, or else to the
 * fixed confirmation page. If the call throws, its message is stored in errors and drawn above the
 * fields on the next render.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using BraneTec.IdentityServer.Web.Auth;
using BraneTec.IdentityServer.Web.Layouts;
using BraneTec.IdentityServer.Web.Models;
using BraneTec.Shared.Web.Common.Components.Elements;
using BraneTec.Shared.Web.Common.Components.Sections;
using Microsoft.JSInterop;

namespace BraneTec.IdentityServer.Web.Pages {

    /// <summary>
    /// Page for changing a password, either with the old password or with a reset link id passed in
    /// the query string; every query value defaults to empty, never null, when absent.
    /// </summary>
    [Route("/wachtwoord-veranderen")]
    [Layout(typeof(UnauthorisedLayout))]
    public class ChangePassword : ComponentBase {
        /// <summary>
        /// Supplies the top-level Name setting that follows the fixed text in the page title.
        /// </summary>
        [Inject]
        private IConfiguration Configuration {
            get;
            set;
        }

        /// <summary>
        /// Used to leave the page after a successful change and, through BaseUri, to decide whether
        /// a redirect target stays under this app's base address.
        /// </summary>
        [Inject]
        private NavigationManager NavManager {
            get;
            set;
        }

        [Inject]
        private IJSRuntime JS {
            get;
            set;
        }

        /// <summary>
        /// Shared identity state: Token decides whether the email field appears, UserData gives the
        /// prefilled login name, and its two change methods perform the request.
        /// </summary>
        [Inject]
        private IIdentityServer IdentityServer {
            get;
            set;
        }

        /// <summary>
        /// Value of the name query parameter; a non-empty value hides the email field, so the name
        /// that would otherwise be typed is taken from here instead.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name="name")]
        public string Name {
            get;
            set;
        }
        = string.Empty;

        /// <summary>
        /// Value of the resetLinkId query parameter; when non-empty the old-password field is
        /// hidden and the reset-link call is used instead.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name="resetLinkId")]
        public string ResetLinkId {
            get;
            set;
        }
        = string.Empty;

        /// <summary>
        /// Target after a successful change; it is only followed when IsWithinBaseUri accepts it,
        /// otherwise the fixed confirmation page is used.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name="redirectTo")]
        public string Redirect {
            get;
            set;
        }
        = string.Empty;

        /// <summary>
        /// The one model instance bound to every input and checked by the EditForm; HandleSubmit
        /// reads name, oldPassword and newPassword from it, while newPasswordRepeat is only bound
        /// and validated and no service call receives it.
        /// </summary>
        private ChangePasswordFormModel formitems = new ChangePasswordFormModel();

        /// <summary>
        /// Empty means no error paragraph is drawn; it is assigned only in HandleSubmit's catch
        /// block.
        /// </summary>
        private string errors = string.Empty;

        /// <summary>
        /// Sequence numbers must stay constant per source position so the renderer can diff; reuse
        /// or reorder them only together with the matching conditional blocks.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // PageTitle sets the browser tab title; the second text is the configured Name, read
            // again on every render.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => {
                titleBuilder.AddContent(2, "Wachtwoord veranderen - ");
                titleBuilder.AddContent(3, Configuration.GetValue<string>("Name"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n\n");
            builder.OpenComponent<Page>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(pageBuilder => {
                pageBuilder.OpenElement(7, "div");
                pageBuilder.AddAttribute(8, "class", "max-w-[600px] mx-auto flex flex-col gap-6");
                pageBuilder.OpenComponent<Heading>(9);
                pageBuilder.AddAttribute(10, "Icon", "password");
                pageBuilder.AddAttribute(11, "Name", "Wachtwoord veranderen");
                pageBuilder.CloseComponent();
                pageBuilder.AddMarkupContent(12, "\n\n        ");
                pageBuilder.OpenComponent<InnerBox>(13);
                pageBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(boxBuilder => {
                    boxBuilder.OpenComponent<EditForm>(15);
                    boxBuilder.AddAttribute(16, "class", "flex flex-col gap-5");
                    // Given a model rather than an EditContext, EditForm builds its own
                    // EditContext over formitems, and the validator and messages below work
                    // against that context.
                    boxBuilder.AddAttribute(17, "Model", formitems);
                    // OnValidSubmit runs only when validation leaves no messages; because this
                    // component is the callback's receiver, it re-renders after HandleSubmit
                    // finishes, which is how a newly set errors value appears.
                    boxBuilder.AddAttribute(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                    boxBuilder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => {
                        // Drawn before the fields so the latest failure message sits at the top of
                        // the form.
                        if(errors.Length > 0) {
                            formBuilder.OpenElement(20, "p");
                            formBuilder.AddAttribute(21, "class", "text-red-500");
                            formBuilder.AddContent(22, errors);
                            formBuilder.CloseElement();
                        }

                        // The email field shows only when nobody is signed in and no name came
                        // from the query; otherwise formitems.name is already filled by
                        // OnInitialized.
                        if(this.IdentityServer.Token == null && string.IsNullOrEmpty(Name)) {
                            formBuilder.OpenElement(23, "div");
                            formBuilder.AddAttribute(24, "class", "flex flex-col");
                            formBuilder.OpenComponent<InputText>(25);
                            formBuilder.AddAttribute(26, "class", "text-lg py-1 px-5 rounded shadow-inner");
                            formBuilder.AddAttribute(27, "type", "text");
                            formBuilder.AddAttribute(28, "id", "name");
                            formBuilder.AddAttribute(29, "placeholder", "Email");
                            // Value, ValueChanged and ValueExpression make the two-way binding by
                            // hand: the lambda writes each edit into formitems, and the expression
                            // names the model field so validation messages attach to it; InputText
                            // will not render without that expression.
                            formBuilder.AddAttribute(30, "Value", formitems.name);
                            formBuilder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => formitems.name = value));
                            formBuilder.AddAttribute(32, "ValueExpression", (Expression<Func<string>>)(() => formitems.name));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(33, "\n                        ");
                            // Shows only the messages recorded for formitems.name, matched by the
                            // same expression the input uses.
                            formBuilder.OpenComponent<ValidationMessage<string>>(34);
                            formBuilder.AddAttribute(35, "class", "text-red-500");
                            formBuilder.AddAttribute(36, "For", (Expression<Func<string>>)(() => formitems.name));
                            formBuilder.CloseComponent();
                            formBuilder.CloseElement();
                        }

                        // With a reset link the old password is not asked for, so
                        // formitems.oldPassword stays at whatever default the model gives it.
                        if(string.IsNullOrEmpty(ResetLinkId)) {
                            formBuilder.OpenElement(37, "div");
                            formBuilder.AddAttribute(38, "class", "flex flex-col");
                            formBuilder.OpenComponent<InputText>(39);
                            formBuilder.AddAttribute(40, "class", "text-lg py-1 px-5 rounded shadow-inner");
                            formBuilder.AddAttribute(41, "id", "oldPassword");
                            // The password type masks the typed text; the binding follows the same
                            // pattern as the email field.
                            formBuilder.AddAttribute(42, "type", "password");
                            formBuilder.AddAttribute(43, "placeholder", "Oude wachtwoord");
                            formBuilder.AddAttribute(44, "Value", formitems.oldPassword);
                            formBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => formitems.oldPassword = value));
                            formBuilder.AddAttribute(46, "ValueExpression", (Expression<Func<string>>)(() => formitems.oldPassword));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(47, "\n                        ");
                            formBuilder.OpenComponent<ValidationMessage<string>>(48);
                            formBuilder.AddAttribute(49, "class", "text-red-500");
                            formBuilder.AddAttribute(50, "For", (Expression<Func<string>>)(() => formitems.oldPassword));
                            formBuilder.CloseComponent();
                            formBuilder.CloseElement();
                        }

                        // The new password and its repeat are rendered in every case, whichever
                        // proof the user gives.
                        formBuilder.OpenElement(51, "div");
                        formBuilder.AddAttribute(52, "class", "flex flex-col");
                        formBuilder.OpenComponent<InputText>(53);
                        formBuilder.AddAttribute(54, "class", "text-lg py-1 px-5 rounded shadow-inner");
                        formBuilder.AddAttribute(55, "id", "newPassword");
                        formBuilder.AddAttribute(56, "type", "password");
                        formBuilder.AddAttribute(57, "placeholder", "Nieuwe wachtwoord");
                        formBuilder.AddAttribute(58, "Value", formitems.newPassword);
                        formBuilder.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => formitems.newPassword = value));
                        formBuilder.AddAttribute(60, "ValueExpression", (Expression<Func<string>>)(() => formitems.newPassword));
                        formBuilder.CloseComponent();
                        formBuilder.AddMarkupContent(61, "\n                    ");
                        formBuilder.OpenComponent<ValidationMessage<string>>(62);
                        formBuilder.AddAttribute(63, "class", "text-red-500");
                        formBuilder.AddAttribute(64, "For", (Expression<Func<string>>)(() => formitems.newPassword));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(65, "\n\n                ");

                        formBuilder.OpenElement(66, "div");
                        formBuilder.AddAttribute(67, "class", "flex flex-col");
                        formBuilder.OpenComponent<InputText>(68);
                        formBuilder.AddAttribute(69, "class", "text-lg py-1 px-5 rounded shadow-inner");
                        // The repeat only goes through the model's validation; this page itself
                        // never compares it with newPassword.
                        formBuilder.AddAttribute(70, "id", "newPasswordRepeat");
                        formBuilder.AddAttribute(71, "type", "password");
                        formBuilder.AddAttribute(72, "placeholder", "Herhaal nieuwe wachtwoord");
                        formBuilder.AddAttribute(73, "Value", formitems.newPasswordRepeat);
                        formBuilder.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => formitems.newPasswordRepeat = value));
                        formBuilder.AddAttribute(75, "ValueExpression", (Expression<Func<string>>)(() => formitems.newPasswordRepeat));
                        formBuilder.CloseComponent();
                        formBuilder.AddMarkupContent(76, "\n                    ");
                        formBuilder.OpenComponent<ValidationMessage<string>>(77);
                        formBuilder.AddAttribute(78, "class", "text-red-500");
                        formBuilder.AddAttribute(79, "For", (Expression<Func<string>>)(() => formitems.newPasswordRepeat));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(80, "\n\n                ");

                        // These rules are only shown as text here; enforcing them is left to the
                        // form model's validation attributes and to the server.
                        formBuilder.AddMarkupContent(81, "<p class=\"text-sm break-words\">\n                    - Wachtwoord mag niet identiek zijn aan het oude wachtwoord.<br>\n                    - Wachtwoord moet minimaal acht (8) karakters lang zijn.<br>\n                    - Wachtwoord moet minimaal één hoofdletter bevatten (A-Z).<br>\n                    - Wachtwoord moet minimaal één kleine letter bevatten (a-z).<br>\n                    - Wachtwoord moet minimaal één cijfer bevatten (0-9).\n                </p>\n\n                ");

                        formBuilder.OpenElement(82, "div");
                        formBuilder.AddAttribute(83, "class", "flex gap-5");
                        formBuilder.OpenComponent<Button>(84);
                        formBuilder.AddAttribute(85, "ButtonType", "highlight");
                        formBuilder.AddAttribute(86, "type", "submit");
                        formBuilder.AddAttribute(87, "ChildContent", (RenderFragment)(buttonBuilder => {
                            // The icon span holds a symbol name as text, which the symbol font
                            // draws as the icon.
                            buttonBuilder.AddMarkupContent(88, "<span class=\"material-symbols-rounded\">\n                            save\n                        </span>\n                        Veranderen\n                    ");
                        }));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(89, "\n\n                ");

                        // Without this validator the data-annotation attributes on the form model
                        // would not run and OnValidSubmit would fire for any input.
                        formBuilder.OpenComponent<DataAnnotationsValidator>(90);
                        formBuilder.CloseComponent();
                    }));
                    boxBuilder.CloseComponent();
                }));
                pageBuilder.CloseComponent();
                pageBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A query-string name wins over the signed-in user's login name because it is assigned
        /// second.
        /// </summary>
        protected override void OnInitialized() {
            // Both null checks guard the loginName read; if either fails the name keeps the
            // model's default until the query value or the user's typing replaces it.
            if(this.IdentityServer.UserData != null && this.IdentityServer.UserData.loginName != null) {

                formitems.name = this.IdentityServer.UserData.loginName;
            }

            if(!string.IsNullOrEmpty(Name)) {
                formitems.name = Name;
            }
        }

        /// <summary>
        /// Runs only after validation passes. Any exception is shown as its message in the form and
        /// navigation is skipped, so the user stays on the page to retry.
        /// </summary>
        private async Task HandleSubmit() {
            // The try covers both service calls and the navigation, so a failure in any of them
            // ends in the errors text.
            try {
                // A non-empty reset link id takes precedence, even when an old password was also
                // typed.
                if(!string.IsNullOrEmpty(ResetLinkId)) {
                    // Only name, new password and link id are sent; whatever oldPassword holds is
                    // ignored on this path.
                    await this.IdentityServer.changePasswordForUserWithResetLink(formitems.name, formitems.newPassword, ResetLinkId);
                } else {
                    // Reached when no reset link id is present, which is also the only case where
                    // the old-password field is rendered.
                    await this.IdentityServer.changePasswordForUserWithOldPassword(formitems.name, formitems.newPassword, formitems.oldPassword);
                }
                // Only same-site redirects are followed, so a crafted redirectTo pointing
                // elsewhere falls back to the confirmation page.
                if(!string.IsNullOrEmpty(Redirect) && IsWithinBaseUri(Redirect)) {

                    // NavigateTo(uri, false, false) changes page inside the running app instead of
                    // reloading it, and adds a history entry rather than replacing the current
                    // one.
                    NavManager.NavigateTo(Redirect, false, false);
                    return;
                }

                // Used when Redirect is empty or resolves outside the base address.
                NavManager.NavigateTo("/wachtwoord-gewijzigd", false, false);
            } catch(Exception ex) {
                // Only the message text reaches the user; the form keeps what was typed, so it can
                // be corrected and sent again.
                errors = ex.Message;
            }
        }

        private bool IsWithinBaseUri(string url) {
            Uri target;
            // A string that cannot be combined with the base into a URI is rejected.
            if(!Uri.TryCreate(new Uri(NavManager.BaseUri), url, out target)) {
                return false;
            }
            // The prefix test ignores letter case, so a target differing from the base only in
            // case still counts as inside it.
            return target.AbsoluteUri.StartsWith(NavManager.BaseUri, StringComparison.OrdinalIgnoreCase);
        }
    }
}
