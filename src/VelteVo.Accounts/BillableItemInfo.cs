/*
 * Extends BillableItem with a RetailPrice that has no column mapping, and builds such an object by
 * copying every mapped column value through the normal setters.
 */
using System.Xml.Serialization;

namespace VelteVo.Accounts {
	public class BillableItemInfo : BillableItem {

		public decimal RetailPrice {
			get;
			set;
		}

		#region Extenders

		/// <summary>
		/// Associations are not copied. BillingFrequency is assigned after BillingFrequencyID, so a
		/// source with a null frequency ID yields -1 in the copy.
		/// </summary>
		public static BillableItemInfo FromItem(BillableItem item, decimal retailPrice) {
			return new BillableItemInfo() {
				BookingID = item.BookingID,
				BillingStartDate = item.BillingStartDate,
				BillingEndDate = item.BillingEndDate,
				BillingFrequencyID = item.BillingFrequencyID,
				CancelledDate = item.CancelledDate,
				CancelledReason = item.CancelledReason,
				ID = item.ID,
				IsCancelled = item.IsCancelled,
				Notes = item.Notes,
				Price = item.Price,
				RetailPrice = retailPrice,
				AttachmentFileName = item.AttachmentFileName,
				AttachmentType = item.AttachmentType,
				AttachmentValue = item.AttachmentValue,
				BilledToDate = item.BilledToDate,
				BillingFrequency = item.BillingFrequency,
				DateCreated = item.DateCreated,
				LogDataXml = item.LogDataXml,
				NormalPrice = item.NormalPrice,
				ProductCode = item.ProductCode,
				ProductDescription = item.ProductDescription
			};
		}

		#endregion

	}

}
