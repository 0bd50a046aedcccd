/*
 * Builds the sidebar module list once, from three comma-separated option strings; GetModules
 * returns that same list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace BraneTec.Shared.Web.Common.Modules
{
    public class ModuleService : IModuleService
    {
        private readonly ModuleOptions _options;
        private List<Module> _modules;

        public ModuleService(ModuleOptions options)
        {
            _options = options;
            _modules = new List<Module>();

            List<string> urls = _options.ModuleUrls.Split(",").ToList();
            List<string> images = _options.ModuleImages.Split(",").ToList();
            List<string> names = _options.ModuleNames.Split(",").ToList();
            // Entries pair by position, and the names list sets the count. For example, A,B with
            // /a,/b and a.png,b.png gives two modules. Fewer urls or images than names throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < names.Count; i++)
            {
                _modules.Add(new Module() { Name = names[i], Url = urls[i], Image = images[i] });
            }
        }

        public List<Module> GetModules()
        {
            return _modules;
        }
    }
}
