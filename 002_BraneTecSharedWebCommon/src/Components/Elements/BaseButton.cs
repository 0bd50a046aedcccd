/*
 * Turns the ButtonType parameter into a utility-class string that Button and Anchor render, and
 * collects unmatched attributes for them to forward. Classes is rebuilt each time ButtonType is
 * assigned and again when the framework initializes the component.
 */
using Microsoft.AspNetCore.Components;

namespace BraneTec.Shared.Web.Common.Components.Elements;

/// <summary>
/// Base button
/// </summary>
public class BaseButton : ComponentBase
{
    /// <summary>
    /// Captures any attribute the caller sets that isn't a declared parameter, such as event
    /// handlers; subclasses splat it onto the element they render.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> AdditionalAttributes { get; set; } = new();

    /// <summary>
    /// Content of button
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    /// <summary>
    /// Type of button
    /// </summary>
    [Parameter]
    public string ButtonType
    {
        get
        {
            return buttontype;
        }
        set
        {
            buttontype = value;
            // Recomputing here keeps Classes in step when a parent passes a new ButtonType after
            // the first render, since the framework runs OnInitialized only once.
            OnInitialized();
        }
    }

    private string buttontype = "normal";

    /// <summary>
    /// Tailwindcss classes
    /// </summary>
    protected string Classes = string.Empty;

    protected override void OnInitialized()
    {
        // Classes is assigned here rather than appended to, so repeated calls don't pile up
        // classes; for example "delete" yields this base plus the red background set.
        Classes = "ac-text-left ac-duration-100 ac-flex ac-items-center ac-gap-2";
        
        switch(ButtonType)
        {
            case "highlight":
                Classes += " ac-bg-branetec-highlight ac-text-inverted hover:ac-bg-branetec ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner";
            break;
            case "normal":
                Classes += " ac-bg-white hover:ac-bg-branetec-accent ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner";
            break;
            case "submit":
                Classes += " ac-bg-branetec-highlight ac-text-inverted hover:ac-bg-branetec ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner";
            break;
            case "delete":
                Classes += " ac-bg-red-800 ac-text-inverted hover:ac-bg-opacity-80 ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner";
            break;
            case "link":
                Classes += " ac-bg-transparent ac-text-branetec-highlight ac-rounded-lg hover:ac-bg-white hover:ac-bg-opacity-40 ac-hover:shadow-inner ac-py-1 ac-px-3";
            break;
            // DISABLED 
            case "disabled":
                Classes += " ac-text-left ac-duration-100 ac-py-2 ac-px-5 ac-rounded-lg ac-shadow ac-flex ac-items-center ac-gap-1 ac-relative ac-bg-white ac-opacity-50";
            break;
            case "disabled_link":
                Classes += " ac-bg-transparent ac-text-branetec-highlight ac-rounded-lg ac-py-1 ac-px-3 ac-opacity-50";
            break;
            // Any unrecognised type, including an empty string, gets the same classes as "normal".
            default:
                Classes += " ac-bg-white hover:ac-bg-branetec-accent ac-py-2 ac-px-5 ac-rounded-lg ac-shadow hover:ac-shadow-inner";
            break;
        }
    }
}
