namespace VelteVo.Accounts
{
    using System;
    using NLog;
    using Componax.ExtensionMethods;

    /// <summary>
    /// Helper methods to format strings and other types
    /// </summary>
    public static class FormatHelper
    {
        /// <summary>
        /// A <see cref="NLog.Logger"/> reference for the current class
        /// </summary>
        private static Logger log = LogManager.GetCurrentClassLogger();

  		/// <summary>
        /// Returns the timespan between 2 <see cref="System.DateTime"/>
        /// </summary>
        /// <param name="date1">First Date</param>
        /// <param name="date2">Datetime to compare against</param>
        /// <returns>+ve or -ve timespan in description format</returns>
        public static string GetTimespanDescription(DateTime date1, DateTime date2)
        {
            // Together with the swap below, this makes the span non-negative, so the order of the
            // two dates does not matter.
            TimeSpan timespan = date1 - date2;

            if (date2 > date1)
                timespan = date2 - date1;

            // The first threshold met wins, and every count is truncated, not rounded. 90 seconds
            // gives "1 minute", 13.9 days "13 days", 20 days "2 weeks", 45 days "1 month", 400
            // days "13 months". A zero span gives "0 seconds".
            if (timespan.TotalSeconds < 60.0)
            {
                return string.Format("{0} {1}", (int)timespan.TotalSeconds, (int)timespan.TotalSeconds == 1 ? "second" : "seconds");
            }

            if (timespan.TotalMinutes < 60.0)
            {
                return string.Format("{0} {1}", (int)timespan.TotalMinutes, (int)timespan.TotalMinutes == 1 ? "minute" : "minutes");
            }

            if (timespan.TotalHours < 24.0)
            {
                return string.Format("{0} {1}", (int)timespan.TotalHours, (int)timespan.TotalHours == 1 ? "hour" : "hours");
            }

            if (timespan.TotalDays < 14.0)
            {
                return string.Format("{0} {1}", (int)timespan.TotalDays, (int)timespan.TotalDays == 1 ? "day" : "days");
            }

            // Weeks cover only 14 to under 30 days, so they read 2 to 4 weeks. From 30 days on the
            // unit is months, with no years.
            if (timespan.TotalDays < 30.0)
            {
                return string.Format("{0} {1}", (int)(timespan.TotalDays / 7.0), (int)(timespan.TotalDays / 7.0) == 1 ? "week" : "weeks");
            }

            return string.Format("{0} {1}", (int)(timespan.TotalDays / 30.0), (int)(timespan.TotalDays / 30.0) == 1 ? "month" : "months");
        }
        
        /// <summary>
        /// Formats a Credit Card number properly
        /// </summary>
        /// <param name="cc"><see cref="CreditCardInfo"/> info to format</param>
        /// <returns>Formatted Credit Card number</returns>
        public static string SafeCreditCardDescription(CreditCardInfo cc)
        {
            // Requiring at least 15 characters keeps Substring(Length - 4) in range. Only the last
            // four digits and the expiry reach the output and the log. Month and year are padded
            // to at least two digits, so 3 becomes "03".
            if (cc == null || string.IsNullOrEmpty(cc.CardNumber) || cc.CardNumber.Length < 15)
                return "Invalid Credit Card - Please update your account preferences";

            // In case of amex cards which has 15 digits
            string description = string.Format("{0} xxxx-xxxx-xxxx-{1} Expires {2}/{3}", cc.CardType, cc.CardNumber.Substring(cc.CardNumber.Length - 4), cc.ExpiryMonth.ToString("00"), cc.ExpiryYear.ToString("00"));

            log.Debug("Formatted CC: " + description);

            return description;
        }
    }
}
