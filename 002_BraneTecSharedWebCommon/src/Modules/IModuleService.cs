/*
 * Contract with a single method that returns a list of Module objects.
 */
using System.Collections.Generic;

namespace BraneTec.Shared.Web.Common.Modules
{
    public interface IModuleService
    {
        // Methods
        List<Module> GetModules();
    }
}
