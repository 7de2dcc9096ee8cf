/*
 * Totals the prices of a list of billable items by billing frequency, yearly, monthly and weekly,
 * and converts the three totals into yearly, monthly and weekly figures. Each subtotal is computed
 * on first read and kept in a private field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelteVo.Accounts
{
    [Serializable]
    public class RecurringsReport
    {
        /// <summary>
        /// A cached subtotal of 0 means "not yet computed". A subtotal that sums to 0 or less is
        /// therefore recomputed on every read, while a positive one stays fixed even if Items
        /// changes later.
        /// </summary>
        private decimal yearlies = 0;
        private decimal monthlies = 0;
        private decimal weeklies = 0;

        public List<BillableItem> Items { get; set; }

        public decimal Yearlies
        {
            get
            {
                if (yearlies > 0)
                    return yearlies;

                yearlies = (from i in Items
                            where i.BillingFrequency == BillingFrequency.Yearly
                            select i.Price).Sum();

                return yearlies;
            }
        }

        public decimal Monthlies
        {
            get
            {
                if (monthlies > 0)
                    return monthlies;
                
                monthlies = (from i in Items
                             where i.BillingFrequency == BillingFrequency.Monthly
                             select i.Price).Sum();

                return monthlies;
            }
        }

        public decimal Weeklies
        {
            get
            {
                if (weeklies > 0)
                    return weeklies;                

                weeklies = (from i in Items
                            where i.BillingFrequency == BillingFrequency.Weekly
                            select i.Price).Sum();
                return weeklies;
            }
        }

        public decimal TotalYearly
        {
            get
            {
                // Example: Yearlies 1200, Monthlies 100 and Weeklies 10 give 1200 + 1200 + 521.4 =
                // 2921.4.
                return Yearlies + (Monthlies * 12) + (Weeklies * 52.14M);
            }
        }

        public decimal TotalMonthly
        {
            get
            {
                // With the same figures: 100 + 100 + 43.5 = 243.5.
                return (Yearlies / 12) + Monthlies + (Weeklies * 4.35M);
            }
        }

        public decimal TotalWeekly
        {
            get
            {
                // With the same figures: about 23.02 + 22.99 + 10 = 56.01. This is not exactly
                // TotalYearly / 52.14, because the monthly conversion uses 4.35 rather than 52.14
                // / 12.
                return (Yearlies / 52.14M) + (Monthlies / 4.35M) + Weeklies;
            }
        }
    }
}
