/*
 * Holds the figures for one commission report as a plain serializable record: a start and end
 * date, decimal amounts for setup, mock-up, completion, monthly and yearly commissions, and three
 * totals. Every property reads and writes its private field directly with no checks, so the dates
 * may be in either order and any amount may be negative.
 */
using System;

namespace VelteVo.Accounts
{
    [Serializable()]
    public class AgencyCommissionsReport
    {
        /// <summary>
        /// Because the class is marked Serializable, binary serialization copies these private
        /// fields, so renaming one changes the serialized shape.
        /// </summary>
        private DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        private decimal _setupCommissions;
        public decimal SetupCommissions
        {
            get { return _setupCommissions; }
            set { _setupCommissions = value; }
        }

        private decimal _mockUpCommissions;
        public decimal MockUpCommissions
        {
            get { return _mockUpCommissions; }
            set { _mockUpCommissions = value; }
        }

        private decimal _completionCommissions;
        public decimal CompletionCommissions
        {
            get { return _completionCommissions; }
            set { _completionCommissions = value; }
        }

        private decimal _monthlyCommissions;
        public decimal MonthlyCommissions
        {
            get { return _monthlyCommissions; }
            set { _monthlyCommissions = value; }
        }

        private decimal _yearlyCommissions;
        public decimal YearlyCommissions
        {
            get { return _yearlyCommissions; }
            set { _yearlyCommissions = value; }
        }


        /// <summary>
        /// The totals are stored separately. Nothing in this class sums the per-stage amounts into
        /// them, so whoever fills the report decides how they relate.
        /// </summary>
        private decimal _totalsetupcommissions;
        public decimal TotalSetupCommissions
        {
            get { return _totalsetupcommissions; }
            set { _totalsetupcommissions = value; }
        }

        private decimal _totalmonthlycommissions;
        public decimal TotalMonthlyCommissions
        {
            get { return _totalmonthlycommissions; }
            set { _totalmonthlycommissions = value; }
        }

        private decimal _totalyearlycommissions;
        public decimal TotalYearlyCommissions
        {
            get { return _totalyearlycommissions; }
            set { _totalyearlycommissions = value; }
        }
    }
}
