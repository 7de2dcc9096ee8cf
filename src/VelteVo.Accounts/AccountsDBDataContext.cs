/*
 * Defines the LINQ to SQL context for the AccountsDB database, exposing one queryable table per
 * mapped entity class and wrapping the stored procedure dbo.SP_UpdateAccountStatus. Mapping comes
 * from the Table, Column and Association attributes on those classes, read through one shared
 * mapping source. The connection string comes either from application settings or from the caller.
 * Warning 1591, for public members without XML comments, is switched off for the file and restored
 * at its end.
 */
#pragma warning disable 1591

namespace VelteVo.Accounts
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Reflection;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="AccountsDB")]
	public partial class AccountsDBDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static, so every context instance reuses the same attribute-derived mapping instead of
		/// building its own.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new System.Data.Linq.Mapping.AttributeMappingSource();
		
		public AccountsDBDataContext() : 
				base(global::VelteVo.Accounts.Properties.Settings.Default.AccountsDBConnectionString, mappingSource)
		{
		}
		
		public AccountsDBDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<Account> Accounts
		{
			get { return this.GetTable<Account>(); }
		}
		
		public System.Data.Linq.Table<Booking> Bookings
		{
			get { return this.GetTable<Booking>(); }
		}
		
		public System.Data.Linq.Table<BillableItem> BillableItems
		{
			get { return this.GetTable<BillableItem>(); }
		}
		
		public System.Data.Linq.Table<BillableService> BillableServices
		{
			get { return this.GetTable<BillableService>(); }
		}
		
		public System.Data.Linq.Table<Commission> Commissions
		{
			get { return this.GetTable<Commission>(); }
		}
		
		public System.Data.Linq.Table<InvoiceBillableItem> InvoiceBillableItems
		{
			get { return this.GetTable<InvoiceBillableItem>(); }
		}
		
		public System.Data.Linq.Table<InvoicePayment> InvoicePayments
		{
			get { return this.GetTable<InvoicePayment>(); }
		}
		
		public System.Data.Linq.Table<Invoice> Invoices
		{
			get { return this.GetTable<Invoice>(); }
		}
		
		public System.Data.Linq.Table<Payment> Payments
		{
			get { return this.GetTable<Payment>(); }
		}
		
		public System.Data.Linq.Table<Vendor> Vendors
		{
			get { return this.GetTable<Vendor>(); }
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.SP_UpdateAccountStatus")]
		public int SP_UpdateAccountStatus([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(200)")] string memberId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string logData)
		{
			// GetCurrentMethod hands this method's FunctionAttribute and ParameterAttribute
			// metadata to LINQ to SQL, which passes the arguments in declared order. ReturnValue
			// is the procedure's return code.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), memberId, status, logData);
			return ((int)(result.ReturnValue));
		}
	}
}
#pragma warning restore 1591
