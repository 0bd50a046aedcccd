/*
 * Sends a reset-link request for one login name and reports the outcome in place, without
 * navigating anywhere. OnInitialized copies a signed-in user's login name into the form model.
 * BuildRenderTree shows the email field only while the identity service holds no Token, together
 * with the error and success paragraphs driven by errors and success. HandleSubmit runs after
 * validation, calls forgotPasswordForUser and updates those two fields, and the component
 * re-renders afterwards to show them.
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
    /// Page that asks the service to email a password-reset link for a given login name.
    /// </summary>
    [Route("/wachtwoord-vergeten")]
    [Layout(typeof(UnauthorisedLayout))]
    public class ForgotPassword : ComponentBase {
        /// <summary>
        /// Provides the Name setting shown after the fixed text in the page title.
        /// </summary>
        [Inject]
        private IConfiguration Configuration {
            get;
            set;
        }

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
        /// Token decides whether the email field is offered, UserData supplies the prefilled name,
        /// and forgotPasswordForUser sends the request.
        /// </summary>
        [Inject]
        private IIdentityServer IdentityServer {
            get;
            set;
        }

        /// <summary>
        /// Bound to the email input and checked by the EditForm; only its name is ever sent.
        /// </summary>
        private ForgotPasswordFormModel formitems = new ForgotPasswordFormModel();

        /// <summary>
        /// Empty hides the red paragraph; a failure sets it to the exception message and a success
        /// resets it to empty.
        /// </summary>
        private string errors = string.Empty;

        /// <summary>
        /// Set once a request succeeds and never cleared, so the success text stays visible after
        /// later failed attempts alongside any error.
        /// </summary>
        private bool success = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => {
                // The tab title joins this fixed text and the configured Name.
                titleBuilder.AddContent(2, "Wachtwoord vergeten - ");
                titleBuilder.AddContent(3, Configuration.GetValue<string>("Name"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n\n");
            builder.OpenComponent<Page>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(pageBuilder => {
                pageBuilder.OpenElement(7, "div");
                pageBuilder.AddAttribute(8, "class", "max-w-[600px] mx-auto flex flex-col gap-6");
                pageBuilder.OpenComponent<Heading>(9);
                pageBuilder.AddAttribute(10, "Name", "Wachtwoord vergeten");
                pageBuilder.AddAttribute(11, "Icon", "lock_reset");
                pageBuilder.CloseComponent();
                pageBuilder.AddMarkupContent(12, "\n\n        ");
                pageBuilder.OpenComponent<InnerBox>(13);
                pageBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(boxBuilder => {
                    boxBuilder.OpenComponent<EditForm>(15);
                    boxBuilder.AddAttribute(16, "class", "flex flex-col gap-5");
                    boxBuilder.AddAttribute(17, "Model", formitems);
                    // OnValidSubmit runs only when validation passes; with this component as
                    // receiver it re-renders after HandleSubmit, showing the updated errors and
                    // success.
                    boxBuilder.AddAttribute(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                    boxBuilder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => {
                        // A successful submit clears an earlier error message.
                        if(errors.Length > 0) {
                            formBuilder.OpenElement(20, "p");
                            formBuilder.AddAttribute(21, "class", "text-red-500");
                            formBuilder.AddContent(22, errors);
                            formBuilder.CloseElement();
                        }

                        // Drawn after the error paragraph, so when a later attempt fails both
                        // messages show, the error first.
                        if(success) {
                            formBuilder.AddMarkupContent(23, "<p class=\"text-green-500\">Email met een reset link is verstuurd. Bekijk ook de spam folder.</p>");
                        }

                        // For a signed-in user the email field is hidden and the name comes from
                        // OnInitialized, so the request goes out for the signed-in account.
                        if(this.IdentityServer.Token == null) {
                            formBuilder.OpenElement(24, "div");
                            formBuilder.AddAttribute(25, "class", "flex flex-col");
                            formBuilder.OpenComponent<InputText>(26);
                            formBuilder.AddAttribute(27, "class", "text-lg py-1 px-5 rounded shadow-inner");
                            formBuilder.AddAttribute(28, "type", "text");
                            formBuilder.AddAttribute(29, "id", "name");
                            formBuilder.AddAttribute(30, "placeholder", "Email");
                            // Value, ValueChanged and ValueExpression bind the field by hand; the
                            // expression tells the input and its ValidationMessage which model
                            // field they share.
                            formBuilder.AddAttribute(31, "Value", formitems.name);
                            formBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => formitems.name = value));
                            formBuilder.AddAttribute(33, "ValueExpression", (Expression<Func<string>>)(() => formitems.name));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(34, "\n                        ");
                            formBuilder.OpenComponent<ValidationMessage<string>>(35);
                            formBuilder.AddAttribute(36, "class", "text-red-500");
                            formBuilder.AddAttribute(37, "For", (Expression<Func<string>>)(() => formitems.name));
                            formBuilder.CloseComponent();
                            formBuilder.CloseElement();
                        }

                        formBuilder.OpenElement(38, "div");
                        // The submit button and the explanation of what the email does share one
                        // flex container, stacked in a column and centred.
                        formBuilder.AddAttribute(39, "class", "flex flex-col lg:flex-wrap gap-5 justify-between items-center");
                        formBuilder.OpenElement(40, "span");
                        formBuilder.AddAttribute(41, "class", "flex-none");
                        formBuilder.OpenComponent<Button>(42);
                        formBuilder.AddAttribute(43, "ButtonType", "highlight");
                        formBuilder.AddAttribute(44, "type", "submit");
                        formBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(buttonBuilder => {
                            // The symbol font turns the span's text into the send icon beside the
                            // label.
                            buttonBuilder.AddMarkupContent(46, "<span class=\"material-symbols-rounded\">\n                                send\n                            </span>\n                            Email versturen\n                        ");
                        }));
                        formBuilder.CloseComponent();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(47, "\n\n                    ");
                        // Static note; it does not change with success or failure.
                        formBuilder.AddMarkupContent(48, "<p class=\"text-sm\">Een email word gestuurd met een link waarmee het wachtwoord gewijzigd kan worden.</p>");
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(49, "\n\n                ");

                        // Required for the model's data-annotation rules to block OnValidSubmit.
                        formBuilder.OpenComponent<DataAnnotationsValidator>(50);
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
        /// Prefills the login name of a signed-in user; for anonymous users the name starts at the
        /// model's default.
        /// </summary>
        protected override void OnInitialized() {
            // Runs once, before the first render, so a later change of the signed-in user does not
            // refill the field.
            if(this.IdentityServer.UserData != null && this.IdentityServer.UserData.loginName != null) {

                formitems.name = this.IdentityServer.UserData.loginName;
            }
        }

        /// <summary>
        /// Only reached after validation; a failure leaves success unchanged and shows the
        /// exception message.
        /// </summary>
        private async Task HandleSubmit() {
            try {
                // Sends whichever name the model holds, typed by the user or prefilled for a
                // signed-in user whose field is hidden.
                await this.IdentityServer.forgotPasswordForUser(formitems.name);
                // Set only after the await returns, so an attempt that throws never shows the
                // green text for itself.
                success = true;
                errors = string.Empty;
            } catch(Exception ex) {
                // A later failure overwrites the text, so only the newest message is shown.
                errors = ex.Message;
            }
        }
    }
}
