#pragma warning disable 1591

namespace VelteVo.Sales.DAL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="AccountsDB")]
	public partial class AccountsDBDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new System.Data.Linq.Mapping.AttributeMappingSource();
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    #endregion
		
		public AccountsDBDataContext() : 
				base(global::VelteVo.Sales.Properties.Settings.Default.AccountsDBConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public AccountsDBDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public AccountsDBDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public AccountsDBDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public AccountsDBDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public System.Data.Linq.Table<Account> Accounts
		{
			get
			{
				return this.GetTable<Account>();
			}
		}
		
		public System.Data.Linq.Table<Payment> Payments
		{
			get
			{
				return this.GetTable<Payment>();
			}
		}
		
		public System.Data.Linq.Table<Sales_OrderHistory> Sales_OrderHistories
		{
			get
			{
				return this.GetTable<Sales_OrderHistory>();
			}
		}
		
		public System.Data.Linq.Table<Vendor> Vendors
		{
			get
			{
				return this.GetTable<Vendor>();
			}
		}
		
		public System.Data.Linq.Table<Sales_Order> Sales_Orders
		{
			get
			{
				return this.GetTable<Sales_Order>();
			}
		}
		
		public System.Data.Linq.Table<Sales_Product> Sales_Products
		{
			get
			{
				return this.GetTable<Sales_Product>();
			}
		}
		
		public System.Data.Linq.Table<Sales_OrderItem> Sales_OrderItems
		{
			get
			{
				return this.GetTable<Sales_OrderItem>();
			}
		}
	}
}
#pragma warning restore 1591
