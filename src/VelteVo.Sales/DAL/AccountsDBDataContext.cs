namespace VelteVo.Sales.DAL
{
	using System;
	using System.Linq;

	/// <summary>
	/// The Sales tables' Guid keys are made here when a row is inserted, rather than read back from the database's NEWID():
	/// LINQ to SQL can only read a server-made key back where the provider supports OUTPUT, which SQL Server Compact does not.
	/// </summary>
	public partial class AccountsDBDataContext
	{
		private void InsertSales_Order(Sales_Order instance) { InsertWithNewId(instance); }
		private void InsertSales_OrderItem(Sales_OrderItem instance) { InsertWithNewId(instance); }
		private void InsertSales_OrderHistory(Sales_OrderHistory instance) { InsertWithNewId(instance); }
		private void InsertSales_Product(Sales_Product instance) { InsertWithNewId(instance); }

		/// <summary>
		/// Writes its own INSERT with a fresh Guid key. The type needs exactly one primary-key
		/// column, or Single throws.
		/// </summary>
		private void InsertWithNewId(object instance)
		{
			var metaType = this.Mapping.GetMetaType(instance.GetType());
			var columns = metaType.PersistentDataMembers.Where(m => !m.IsAssociation).ToList();
			columns.Single(m => m.IsPrimaryKey).MemberAccessor.SetBoxedValue(ref instance, Guid.NewGuid());
			var values = columns.Select(m => m.MemberAccessor.GetBoxedValue(instance)).ToList();
			// Nulls become the NULL literal and the other values become numbered parameters. For
			// example, values (key, null, "AB") give VALUES ({0}, NULL, {1}). Equal values share
			// one index.
			var arguments = values.Where(v => v != null).ToArray();
			this.ExecuteCommand(string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})",
					metaType.Table.TableName.Replace(".", "].["),
					string.Join(", ", columns.Select(m => "[" + m.MappedName + "]")),
					string.Join(", ", values.Select(v => v == null ? "NULL" : "{" + Array.IndexOf(arguments, v) + "}"))),
				arguments);
		}
	}
}
