// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
namespace Resto.Front.Api.Licensing
{
    public sealed class LicenseCheckResult
    {
        internal LicenseCheckResult(int moduleId, string message)
        {
            ModuleId = moduleId;
            Message = message;
        }

        public int ModuleId { get; }

        /// <summary>Always false: this stand-in has no licence server and grants nothing.</summary>
        public bool IsGranted => false;

        public string Message { get; }
    }

    public static class LicenseCheck
    {
        /// <summary>Always refuses; nothing can make it pass.</summary>
        public static LicenseCheckResult Check(int moduleId)
        {
            return new LicenseCheckResult(moduleId, "The licence for module " + moduleId + " is not granted.");
        }
    }
}
