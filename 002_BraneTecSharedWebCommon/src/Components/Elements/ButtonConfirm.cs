/*
 * Renders a button that asks for confirmation before running an action. Clicking it opens a Modal
 * through a JS call keyed by a GUID created per instance, and the modal shows the Confirm text
 * with a yes and a no button. The yes button awaits ClickAction and then closes the modal, while
 * the no button only closes it. With ButtonType "disabled", only a disabled Button is rendered,
 * with no click handler and no modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;
using BraneTec.Shared.Web.Common.Components.Sections;

namespace BraneTec.Shared.Web.Common.Components.Elements
{
    public class ButtonConfirm : ComponentBase
    {
        /// <summary>
        /// Sequence numbers stay fixed per source position so Blazor's diff can match nodes between
        /// renders; the disabled branch and the normal branch use separate ranges.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (ButtonType == "disabled")
            {
                __builder.OpenComponent<Button>(0);
                __builder.AddAttribute(1, "ButtonType", "disabled");
                __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.AddContent(3, ChildContent);
                }));
                __builder.CloseComponent();
                return;
            }

            __builder.OpenComponent<Button>(4);
            __builder.AddAttribute(5, "ButtonType", ButtonType);
            __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(8, ChildContent);
            }));
            __builder.CloseComponent();
            __builder.OpenComponent<Modal>(9);
            __builder.AddAttribute(10, "Title", "Weet je het zeker?");
            __builder.AddAttribute(11, "Icon", "info");
            // The same ButtonId that HandleClick and Close pass to the JS open and close calls,
            // which ties this modal to this button instance.
            __builder.AddAttribute(12, "ID", ButtonId);
            __builder.AddAttribute(13, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(14, "p");
                __builder2.AddAttribute(15, "class", "ac-max-w-[600px] ac-flex ac-justify-center ac-mx-auto ac-text-center");
                __builder2.AddContent(16, Confirm);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(17, "\n        ");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "ac-flex ac-justify-center ac-gap-2 ac-mt-5");
                // Prevent-default and stop-propagation on the container and on both buttons keep
                // clicks inside the modal from reaching outer elements or triggering browser
                // default actions.
                __builder2.AddEventPreventDefaultAttribute(20, "onclick", true);
                __builder2.AddEventStopPropagationAttribute(21, "onclick", true);
                __builder2.OpenElement(22, "button");
                __builder2.AddAttribute(23, "type", "button");
                // Unmatched attributes given to ButtonConfirm land on the yes button, not on the
                // outer Button; because the class is added after them, it replaces any class that
                // is passed in.
                __builder2.AddMultipleAttributes(24, AdditionalAttributes);
                __builder2.AddEventPreventDefaultAttribute(25, "onclick", true);
                __builder2.AddEventStopPropagationAttribute(26, "onclick", true);
                __builder2.AddAttribute<MouseEventArgs>(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
                __builder2.AddAttribute(28, "class", "hover:ac-bg-opacity-80 ac-duration-100 ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner ac-flex ac-items-center ac-gap-1 ac-bg-branetec-highlight ac-text-inverted ac-w-full");
                __builder2.AddMarkupContent(29, "<span class=\"material-symbols-rounded\">check_circle</span>");
                // An empty Action gives plain "Ja" and "Nee"; otherwise, e.g. Action "verwijderen"
                // gives "Ja, verwijderen" and "Nee, niet verwijderen".
                if (Action.Length > 0)
                {
                    __builder2.OpenElement(30, "span");
                    __builder2.AddContent(31, "Ja, ");
                    __builder2.AddContent(32, Action);
                    __builder2.CloseElement();
                }
                else
                {
                    __builder2.AddMarkupContent(33, "<span>Ja</span>");
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(34, "\n            ");
                __builder2.OpenElement(35, "button");
                __builder2.AddAttribute(36, "type", "button");
                // Focus starts on the cancel button rather than on the button that runs the
                // action.
                __builder2.AddAttribute(37, "autofocus");
                __builder2.AddEventPreventDefaultAttribute(38, "onclick", true);
                __builder2.AddEventStopPropagationAttribute(39, "onclick", true);
                __builder2.AddAttribute<MouseEventArgs>(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                __builder2.AddAttribute(41, "class", "hover:ac-bg-opacity-80 ac-duration-100 ac-py-2 ac-px-5 ac-rounded-lg ac-shadow ac-w-full hover:ac-shadow-inner ac-flex ac-items-center ac-gap-1 ac-bg-white");
                __builder2.AddMarkupContent(42, "<span class=\"material-symbols-rounded\">cancel</span>");
                if (Action.Length > 0)
                {
                    __builder2.OpenElement(43, "span");
                    __builder2.AddContent(44, "Nee, niet ");
                    __builder2.AddContent(45, Action);
                    __builder2.CloseElement();
                }
                else
                {
                    __builder2.AddMarkupContent(46, "<span>Nee</span>");
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string ButtonType { get; set; } = "normal";

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; } = new Dictionary<string, object>();

        [Parameter] public EventCallback ClickAction { get; set; }

        [Parameter] public string Action { get; set; } = String.Empty;
        [Parameter] public string? Confirm { get; set; }
        /// <summary>
        /// A new GUID for each component instance, so several ButtonConfirm components on one page
        /// each open their own modal.
        /// </summary>
        protected string ButtonId = Guid.NewGuid().ToString();

        /// <summary>
        /// A synchronous JS call, which needs the injected runtime to implement
        /// IJSInProcessRuntime.
        /// </summary>
        public void HandleClick()
        {
            ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.OpenModal", ButtonId);
        }

        public void Close()
        {
            ((IJSInProcessRuntime)JS).Invoke<string>("blazorExtensions.CloseModal", ButtonId);
        }

        /// <summary>
        /// ClickAction is awaited first, so the modal stays open while it runs; if it throws, Close
        /// is not reached and the modal remains open.
        /// </summary>
        public async Task Click()
        {
            await ClickAction.InvokeAsync();
            Close();
        }

        [Inject]
        private IJSRuntime JS { get; set; } = default!;
    }
}
