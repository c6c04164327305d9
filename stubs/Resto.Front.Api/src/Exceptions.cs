// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using System;

namespace Resto.Front.Api.Exceptions
{
    /// <summary>Thrown by a payment system to refuse a payment operation; the host shows the message.</summary>
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string message, bool canRetry)
            : base(message)
        {
            CanRetry = canRetry;
        }

        public bool CanRetry { get; }
    }

    /// <summary>Thrown when no user can be signed in.</summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>Thrown when an entity asked for by id does not exist.</summary>
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message)
            : base(message)
        {
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>The licence module a plug-in needs.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
