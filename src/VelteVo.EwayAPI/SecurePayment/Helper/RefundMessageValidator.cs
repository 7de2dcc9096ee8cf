/*
 * Checks a refund request before use, throwing ArgumentException when the request or its Refund
 * part is null, or when the refund total is negative.
 */
using System;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public sealed class RefundMessageValidator
    {
        public const string RefundRequestCannotBeNullMessage = "Refund request cannot be null.";
        public const string RefundRequestTransactionIdInvalidMessage = "Invalid refund amount specified.";

        public static void ValidateMessage(RefundRequest message)
        {
            if (message == null) throw new ArgumentException(RefundRequestCannotBeNullMessage);
            // A missing Refund part reports the same message as a missing request.
            if (message.Refund == null) throw new ArgumentException(RefundRequestCannotBeNullMessage);
            // Only negative totals are rejected: -1 throws, while 0 passes.
            if (message.Refund.TotalAmount < 0) throw new ArgumentException(RefundRequestTransactionIdInvalidMessage);
        }
    }
}
