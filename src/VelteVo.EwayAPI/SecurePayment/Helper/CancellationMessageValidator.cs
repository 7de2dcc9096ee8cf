/*
 * Checks a cancellation request before use, throwing ArgumentException with one of the two public
 * messages when the request is null or its transaction id is not positive.
 */
using System;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public sealed class CancellationMessageValidator
    {
        public const string CancellationRequestCannotBeNullMessage = "Cancellation Request cannot be null.";
        public const string CancellationRequestTransactionIdInvalidMessage = "Invalid Cancellation Transaction Id.";

        public static void ValidateMessage(CancellationRequest message)
        {
            if (message == null) throw new ArgumentException(CancellationRequestCannotBeNullMessage);
            // TransactionID 0 or -5 throws here; 1 passes.
            if (message.TransactionID <= 0) throw new ArgumentException(CancellationRequestTransactionIdInvalidMessage);
        }
    }
}
