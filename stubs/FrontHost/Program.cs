// Stand-in for the POS front host's start: a console program doing the host's part. It loads the
// plug-in's assembly, finds its IFrontPlugin and asks the licence check for the plug-in's module id;
// the stand-in licence check always refuses, so the plug-in is not constructed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.InMemory;
using Resto.Front.Api.Licensing;

namespace FrontHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var path = args.Length > 0
                ? args[0]
                : Path.Combine(AppContext.BaseDirectory, "Get.Plugin.Loyalty.Briraria.MELSAVEL.dll");

            var assembly = Assembly.LoadFrom(path);
            var pluginType = assembly.GetTypes()
                .FirstOrDefault(t => typeof(IFrontPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            if (pluginType == null)
            {
                Console.WriteLine($"No IFrontPlugin in {path}.");
                return 1;
            }

            var moduleId = pluginType.GetCustomAttribute<PluginLicenseModuleIdAttribute>()?.ModuleId;
            Console.WriteLine($"Plug-in {pluginType.FullName}, licence module id {moduleId?.ToString() ?? "none"}.");
            if (moduleId == null)
            {
                Console.WriteLine("The plug-in names no licence module: not loaded.");
                return 1;
            }

            var licence = LicenseCheck.Check(moduleId.Value);
            if (!licence.IsGranted)
            {
                Console.WriteLine($"Licence refused: {licence.Message} The plug-in is not loaded.");
                return 1;
            }

            using (var host = new InMemoryHost())
            {
                host.LoadPlugin((IFrontPlugin)Activator.CreateInstance(pluginType, true));
                Console.WriteLine("Plug-in loaded.");
            }

            return 0;
        }
    }
}
