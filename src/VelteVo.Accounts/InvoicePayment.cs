/*
 * Maps each row of dbo.InvoicePayments to a link between one Invoice and one Payment, so an
 * invoice can have several payment links and a payment several invoice links. Each side has a raw
 * key column and a reference. Setting a reference copies the parent's ID into the key and moves
 * this link between the parents' InvoicePayments collections. Save inserts or updates through
 * DataHelper, depending on whether the identity has been assigned.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace VelteVo.Accounts
{
    [Table(Name = "dbo.InvoicePayments")]
    public class InvoicePayment
    {
        private long _InvoiceID;
        private long _PaymentID;
        private EntityRef<Invoice> _Invoice;
        private EntityRef<Payment> _Payment;

        [Column(AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID { get; set; }

        [Column(Storage = "_InvoiceID", DbType = "BigInt NOT NULL")]
        public long InvoiceID
        {
            get { return this._InvoiceID; }
            set
            {
                // Changing the raw key is refused once the Invoice reference is loaded or assigned
                // and the key differs. PaymentID below follows the same rule.
                if (this._Invoice.HasLoadedOrAssignedValue && this._InvoiceID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._InvoiceID = value;
            }
        }

        [Column(Storage = "_PaymentID", DbType = "BigInt NOT NULL")]
        public long PaymentID
        {
            get { return this._PaymentID; }
            set
            {
                if (this._Payment.HasLoadedOrAssignedValue && this._PaymentID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._PaymentID = value;
            }
        }

        [Association(Name = "Invoice_InvoicePayment", Storage = "_Invoice", ThisKey = "InvoiceID", OtherKey = "ID", IsForeignKey = true)]
        public Invoice Invoice
        {
            get { return this._Invoice.Entity; }
            set
            {
                Invoice previousValue = this._Invoice.Entity;
                // Reassigning the current Invoice does nothing. The first assignment runs even for
                // null, so the reference then counts as assigned, and assigning null sets
                // InvoiceID to 0.
                if (previousValue != value || this._Invoice.HasLoadedOrAssignedValue == false)
                {
                    if (previousValue != null)
                    {
                        this._Invoice.Entity = null;
                        previousValue.InvoicePayments.Remove(this);
                    }
                    this._Invoice.Entity = value;
                    if (value != null)
                    {
                        value.InvoicePayments.Add(this);
                        // The ID is copied at the moment of assignment, so an Invoice that has not
                        // been inserted yet, still with ID 0, leaves InvoiceID at 0.
                        this._InvoiceID = value.ID;
                    }
                    else
                    {
                        this._InvoiceID = default(long);
                    }
                }
            }
        }

        [Association(Name = "Payment_InvoicePayment", Storage = "_Payment", ThisKey = "PaymentID", OtherKey = "ID", IsForeignKey = true)]
        public Payment Payment
        {
            get { return this._Payment.Entity; }
            set
            {
                Payment previousValue = this._Payment.Entity;
                if (previousValue != value || this._Payment.HasLoadedOrAssignedValue == false)
                {
                    if (previousValue != null)
                    {
                        this._Payment.Entity = null;
                        previousValue.InvoicePayments.Remove(this);
                    }
                    this._Payment.Entity = value;
                    if (value != null)
                    {
                        value.InvoicePayments.Add(this);
                        this._PaymentID = value.ID;
                    }
                    else
                    {
                        this._PaymentID = default(long);
                    }
                }
            }
        }

        public InvoicePayment Save()
        {
            return (ID == 0)
                ? DataHelper.InvoicePayments.Insert(this)
                : DataHelper.InvoicePayments.Update(this);
        }
    }
}
