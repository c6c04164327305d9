// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;

namespace Get.Component.ExternalOperations.Exeptions
{
    /// <summary>
    /// A failure of an external operation, reported to the caller with a numeric code.
    /// </summary>
    public class ExternalOperationException : Exception
    {
        public enum WellKnownErrors : short
        {
            GeneralError = 1,
            InvalidCard = 2,
            ApplyDiscountError = 3,
            OrderNotFound = 4,
            OperationNotSupported = 5
        }

        public ExternalOperationException(short code, string message)
            : base(message)
        {
            Code = code;
        }

        public ExternalOperationException(short code, Exception inner)
            : base(inner?.Message, inner)
        {
            Code = code;
        }

        public short Code { get; }
    }
}
