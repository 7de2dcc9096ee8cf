namespace VelteVo.Accounts
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Statement item 
    /// </summary>
    public class StatementItem
    {
		/// <summary>
		/// Gets or sets the Statement Item date
		/// </summary>
        public DateTime Date { get; set; }

		/// <summary>
		/// Gets or sets the Statement Item description
		/// </summary>
        public string Description { get; set; }

		/// <summary>
		/// Gets or sets the Statement Item Status
		/// </summary>
        public string Status { get; set; }

		/// <summary>
		/// Gets or sets the Statement Item Type
		/// </summary>
        public string Type { get; set; }

		/// <summary>
		/// Gets or sets the Debit amount for the statement item
		/// </summary>
        public decimal Debit { get; set; }

		/// <summary>
		/// Gets or sets the Credit amount for the statement item
		/// </summary>
        public decimal Credit { get; set; }

		/// <summary>
		/// Gets or sets the reference used to identify the statement item
		/// </summary>
        public string Reference { get; set; }

		/// <summary>
		/// Gets or sets the reference to the item that the statement item refers to
		/// </summary>
        public string ItemID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to highlight the statement item
		/// </summary>
        public bool Highlight { get; set; }

		/// <summary>
		/// Gets or sets the summary of the statement item
		/// </summary>
        public string Summary { get; set; }

		/// <summary>
		/// Gets the friendly version of the <see cref="Debit"/>
		/// </summary>
        public string DebitFormatted 
        { 
            get 
            {
                // A zero debit gives an empty string, so the column shows blank rather than a zero
                // amount. Decimal comparison ignores scale, so 0.00M also counts as zero. The "C"
                // format follows the current culture, for example 12.5 becomes "$12.50" under
                // en-US.
                return this.Debit == 0.0M ? string.Empty : this.Debit.ToString("C"); 
            }
        }

		/// <summary>
		/// Gets the friendly version of the <see cref="Credit"/>
		/// </summary>
        public string CreditFormatted 
        { 
            get 
            {
                // This follows the same rule as DebitFormatted. Zero gives an empty string, and
                // any non-zero value, negative ones included, is shown in the current culture's
                // currency format.
                return this.Credit == 0.0M ? string.Empty : this.Credit.ToString("C"); 
            }
        }
    }
}
