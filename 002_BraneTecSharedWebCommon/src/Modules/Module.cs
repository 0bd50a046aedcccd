/*
 * One sidebar entry's display name, link target and image, built by ModuleService.
 */
namespace BraneTec.Shared.Web.Common.Modules
{
    public class Module
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Image { get; set; }
    }
}
