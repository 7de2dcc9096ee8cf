using System;
using System.Linq;
using VelteVo.Accounts;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class ScratchTests
    {
        [Fact]
        public void Scratch()
        {
            StandIns.Eway.Approve = false;
            var vendor = new Vendor { Name = "V1", AgencyID = 0, EwayAccountID = "91234567", SSOWebsiteName = "site" }.Save();
            Assert.True(vendor.ID > 0);
            var acc = new Account { VendorID = vendor.ID, MemberID = "m1", FirstName = "Jo", LastName = "Smith", PrimaryEmail = "jo@x.com", BillingCurrencyCode = "AUD" }.Save();
            Assert.True(acc.ID > 0);
            var found = AccountHelper.FindAccounts(0, 10, vendor.ID, "Smith");
            Assert.Equal(1, found.TotalRecords);
            Assert.Equal(acc.CustomerRef, AccountHelper.GetAccount("m1").CustomerRef);
            Assert.Equal(1, DataHelper.Accounts.UpdateAccountStatus("m1", AccountStatus.Suspended, "<log/>"));
        }
    }
}
