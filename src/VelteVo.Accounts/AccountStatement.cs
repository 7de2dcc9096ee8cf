namespace VelteVo.Accounts
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    /// <summary>
    /// Account statement object, combines logins, debits, credits and payment information
    /// </summary>
    [Serializable]
    public class AccountStatement : List<StatementItem>
    {
		/// <summary>
		/// Gets or sets the EasyList account reference number
		/// </summary>
        public long AccountID { get; set; }

        /// <summary>
        /// Gets or sets the Date the statement starts from
        /// </summary>
        public DateTime FromDate { get; set; }

		/// <summary>
		/// Gets or sets the  Date the statement goes to
		/// </summary>
        public DateTime ToDate { get; set; }

		/// <summary>
		/// Gets or sets the date the statement was generated
		/// </summary>
        public DateTime DateGenerated { get; set; }

		/// <summary>
		/// Gets or sets the balance for the specified period
		/// </summary>
        public decimal Balance { get; set; }

		/// <summary>
		/// Gets or sets the total credit transactions for the period
		/// </summary>
        public decimal TotalCredits { get; set; }

		/// <summary>
		/// Gets or sets the total debit transactions for the period
		/// </summary>
        public decimal TotalDebits { get; set; }
    }
}
