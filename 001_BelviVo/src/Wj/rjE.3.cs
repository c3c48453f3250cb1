/*
 * Requests the modules for a client, then requests the licenses for all of those module ids in one
 * call, and gives each module the licenses whose ModuleId matches its Id plus a status text. Both
 * UW overloads serialise an object to JSON and post it with RyH. The license overload stores the
 * returned number as the license Id.
 */
namespace Wj
{
    using System;
	using System.Runtime.CompilerServices;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using LanraVia;
    
    partial class rjE
    {
        const string BaseUrl = _TSl.nFs;
        const string url_modules = BaseUrl+_TSl.RFs;
        const string url_licenses = BaseUrl+_TSl.QFs; 
        
        /// <summary>
        /// Holds one module so that ModuleFilter can serve as a Where predicate for that module
        /// alone.
        /// </summary>
        class WParser
        {
            public H1 module;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool ModuleFilter(E7H a)
            { 
                return a.ModuleId == module.Id;
            }
        }

        public static async Task<List<H1>> QWP(int clientid)
        {
            // modules
            var modules = await syq<H1[]>(url_modules, clientid.ToString());
            // A null module array gives an empty list, and the license request is then skipped.
            if (modules == null) return new List<H1>();
            // licenses
            var licenses = await syq<E7H[]>(url_licenses, string.Join(N67.HFW(-1783, 34597), from m in modules select m.Id));
            // assign
            for (int i = 0; i < modules.Length; i++)
            {
                // A new parser is made on each pass so the filter is bound to the current module.
                var parser = new WParser()
                {
                    module = modules[i]
                };
                // licenses per module
                modules[i].LU(licenses == null ? new List<E7H>() : licenses.Where(parser.ModuleFilter).ToList());
                // status text
                modules[i].OrderStatus = modules[i].Locked == 0 ? (l4.g7(modules[i].Serial) ? _TSl.BJWk : _TSl.KWWl) : _TSl.JWWl;              
            }

            return modules.ToList();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> UW(H1 module)
        {
            // A zero MaxUsage is raised to 1 before sending.
            if (module.MaxUsage == 0) module.MaxUsage = 1;
            if (module.Created.Year < 2000)
                module.Created = DateTime.UtcNow; // we seem to have a malfunction here (1970-01-01)
                                                  // send to server
            var s = LanraVia.HelperX.SerialiseJsonString(module);
            var x = await RyH(_TSl.AGb, s);
            return x;
        }
        /// <summary>
        /// Create new license
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> UW(E7H activation)
        {
            // send to server
            string s = LanraVia.HelperX.SerialiseJsonString(activation);
            var r = await RyH(_TSl.NGb, s);
            // The number returned by RyH becomes the license Id.
            activation.Id = r;
            return activation.Id;
        }
    }
}
