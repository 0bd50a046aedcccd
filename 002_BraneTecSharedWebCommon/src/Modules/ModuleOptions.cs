/*
 * Comma-separated lists that ModuleService splits and pairs by position into Module entries.
 */
namespace BraneTec.Shared.Web.Common.Modules
{
    public class ModuleOptions
    {
        public string ModuleNames { get; set; }
        public string ModuleUrls { get; set; }
        public string ModuleImages { get; set; }
    }
}
