/*
 * Maps each row of dbo.AccountNotes to a note entity with a database-generated ID and a required
 * link to an Account. The AccountID column and the Account reference are kept in step: setting the
 * reference copies the account's ID and moves the note between accounts' AccountNotes collections,
 * while setting AccountID directly is refused once a reference is loaded or assigned.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace VelteVo.Accounts
{
    [Table(Name = "dbo.AccountNotes")]
    public class AccountNote
    {
        private long _AccountID;
        private EntityRef<Account> _Account;

        [Column(AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID { get; set; }

        [Column(Storage = "_AccountID", DbType = "BigInt NOT NULL")]
        public long AccountID
        {
            get { return this._AccountID; }
            set
            {
                // Once the reference is loaded or assigned, a different raw key would disagree
                // with it, so only the same value passes: with Account ID 7 attached, setting 7
                // succeeds and setting 8 throws.
                if (this._Account.HasLoadedOrAssignedValue && this._AccountID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._AccountID = value;
            }
        }

        [Association(Name = "Account_AccountNote", Storage = "_Account", ThisKey = "AccountID", OtherKey = "ID", IsForeignKey = true)]
        public Account Account
        {
            get { return this._Account.Entity; }
            set
            {
                Account previousValue = this._Account.Entity;
                if (previousValue != value || this._Account.HasLoadedOrAssignedValue == false)
                {
                    if (previousValue != null)
                    {
                        this._Account.Entity = null;
                        previousValue.AccountNotes.Remove(this);
                    }
                    this._Account.Entity = value;
                    if (value != null)
                    {
                        value.AccountNotes.Add(this);
                        this._AccountID = value.ID;
                    }
                    else
                    {
                        this._AccountID = default(long);
                    }
                }
            }
        }
    }
}
