/*
 * Declares the hooks of the BillableItem entity: one for creation and a Changing/Changed pair for
 * each mapped column, from ID through Notes. Under C# rules, a partial void method with no
 * implementing declaration in another part of the class is removed together with every call to it,
 * argument evaluation included, so an unimplemented hook costs nothing at run time.
 */
#pragma warning disable 1591

namespace VelteVo.Accounts
{
	using System.Data.Linq;

	public partial class BillableItem
	{
    #region Extensibility Method Definitions
    /// <summary>
    /// OnCreated takes no value because it concerns the new instance as a whole, not a column.
    /// </summary>
    partial void OnCreated();
    /// <summary>
    /// Each Changing hook receives the proposed value, typed like its column, before it is stored.
    /// The matching Changed hook takes no arguments.
    /// </summary>
    partial void OnIDChanging(long value);
    partial void OnIDChanged();
    partial void OnBookingIDChanging(long value);
    partial void OnBookingIDChanged();
    partial void OnDateCreatedChanging(System.DateTime value);
    partial void OnDateCreatedChanged();
    partial void OnBillingStartDateChanging(System.DateTime value);
    partial void OnBillingStartDateChanged();
    partial void OnBillingEndDateChanging(System.Nullable<System.DateTime> value);
    partial void OnBillingEndDateChanged();
    partial void OnBilledToDateChanging(System.Nullable<System.DateTime> value);
    partial void OnBilledToDateChanged();
    partial void OnBillingFrequencyIDChanging(System.Nullable<int> value);
    partial void OnBillingFrequencyIDChanged();
    partial void OnProductCodeChanging(string value);
    partial void OnProductCodeChanged();
    partial void OnProductDescriptionChanging(string value);
    partial void OnProductDescriptionChanged();
    partial void OnNormalPriceChanging(System.Nullable<decimal> value);
    partial void OnNormalPriceChanged();
    partial void OnPriceChanging(decimal value);
    partial void OnPriceChanged();
    partial void OnIsCancelledChanging(bool value);
    partial void OnIsCancelledChanged();
    partial void OnCancelledDateChanging(System.Nullable<System.DateTime> value);
    partial void OnCancelledDateChanged();
    partial void OnCancelledReasonChanging(string value);
    partial void OnCancelledReasonChanged();
    partial void OnAttachmentTypeChanging(string value);
    partial void OnAttachmentTypeChanged();
    partial void OnAttachmentFileNameChanging(string value);
    partial void OnAttachmentFileNameChanged();
    partial void OnAttachmentValueChanging(string value);
    partial void OnAttachmentValueChanged();
    partial void OnLogDataXmlChanging(string value);
    partial void OnLogDataXmlChanged();
    partial void OnNotesChanging(string value);
    partial void OnNotesChanged();
    #endregion
	}
}
#pragma warning restore 1591
