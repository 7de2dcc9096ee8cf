using System;
using System.Linq;
using VelteVo.Accounts;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class AccountDataTests
    {
        public AccountDataTests()
        {
            StandIns.Eway.Approve = false;
        }

        [Fact]
        public void AccountIsSavedWithCustomerReferenceFoundAndItsStatusUpdated()
        {
            var account = TestData.NewAccount("Harbour Cafe");
            Assert.Equal(Mod10Helper.CalculateCustomerRef(TestData.Vendor.ID, 0, account.ID), account.CustomerRef);

            account.FirstName = "Joanne";
            account.Save();
            Assert.Equal("Joanne", AccountHelper.GetAccount(account.ID).FirstName);
            // The same account is found by its ID and by its MemberID.
            Assert.Equal(account.ID, AccountHelper.GetAccount(account.MemberID).ID);

            var found = AccountHelper.FindAccounts(0, 10, TestData.Vendor.ID, "Harbour");
            Assert.Contains(found.Items, a => a.ID == account.ID);

            // The update is expected to return 1 for the account's member ID and 0 for an ID that
            // matches no account.
            Assert.Equal(1, DataHelper.Accounts.UpdateAccountStatus(account.MemberID, AccountStatus.Suspended, "<LogData />"));
            Assert.Equal(AccountStatus.Suspended, AccountHelper.GetAccount(account.ID).AccountStatus);
            Assert.Equal(0, DataHelper.Accounts.UpdateAccountStatus("nobody", AccountStatus.Suspended, null));
        }

        [Fact]
        public void FindAccountsMatchesEveryKeywordFiltersBalanceAndPages()
        {
            var vendor = TestData.NewVendor();
            var owing = TestData.NewAccount("Alpha Plumbing", vendor: vendor);
            owing.TotalInvoiced = 100;
            owing.Save();
            var inCredit = TestData.NewAccount("Alpha Electrical", vendor: vendor);
            inCredit.TotalPaid = 50;
            inCredit.Save();
            TestData.NewAccount("Beta Plumbing", vendor: vendor);

            // Every keyword must match, so Alpha together with Plumbing leaves only Alpha
            // Plumbing.
            Assert.Equal(2, AccountHelper.FindAccounts(0, 10, vendor.ID, "Plumbing").TotalRecords);
            Assert.Equal(owing.ID, AccountHelper.FindAccounts(0, 10, vendor.ID, "Alpha", "Plumbing").Items.Single().ID);
            Assert.Equal(3, AccountHelper.FindAccounts(0, 10, vendor.ID, "0299990000").TotalRecords);
            // Alpha Plumbing has 100 invoiced and Alpha Electrical has 50 paid; Beta Plumbing has
            // neither and is expected in neither result.
            Assert.Equal(owing.ID, AccountHelper.FindAccounts(0, 10, vendor.ID, true).Items.Single().ID);
            Assert.Equal(inCredit.ID, AccountHelper.FindAccounts(0, 10, vendor.ID, false).Items.Single().ID);

            // With one record per page, page 1 (counting from zero) in name order is Alpha
            // Plumbing, which comes after Alpha Electrical; TotalRecords still counts all three.
            var page = AccountHelper.FindAccounts(1, 1, vendor.ID);
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal("Alpha Plumbing", page.Items.Single().CompanyName);
        }

        [Fact]
        public void VendorsAreSavedAndFound()
        {
            var vendor = TestData.NewVendor();
            vendor.BPayBillerCode = "1234";
            vendor.Save();
            Assert.Equal("1234", DataHelper.Vendors.SelectSingle(vendor.ID).BPayBillerCode);
            Assert.Equal(TestData.Vendor.ID, AccountHelper.GetVendor(TestData.Vendor.Name).ID);
            Assert.Equal(TestData.Vendor.Name, AccountHelper.GetVendor(TestData.Vendor.ID).Name);
            Assert.Contains(AccountHelper.AllVendors(), v => v.ID == TestData.Vendor.ID);
            Assert.Equal(TestData.Vendor.Name, DataHelper.GetVendor(TestData.Vendor.ID).Name);
            // The cast picks the overload that takes a nullable ID, since a bare null would also
            // fit the overload that takes a name.
            Assert.Null(AccountHelper.GetVendor((long?)null));
        }

        [Fact]
        public void CustomerReferenceCarriesAValidCheckDigit()
        {
            string reference = Mod10Helper.CalculateCustomerRef(3, 12, 4567);
            Assert.Equal("30-2100-765400-", reference.Substring(0, 15));
            Assert.True(Mod10Helper.ValidateCustomerRef(reference));
            char last = reference[reference.Length - 1];
            // Raising the check digit by one, with 9 wrapping to 0, must fail validation.
            Assert.False(Mod10Helper.ValidateCustomerRef(reference.Substring(0, reference.Length - 1) + (char)('0' + (last - '0' + 1) % 10)));
            // A non-digit in the number part must fail validation too.
            Assert.False(Mod10Helper.ValidateCustomerRef("30-2100-76540x-1"));
        }

        [Fact]
        public void LogItemsAreKeptOnTheEntity()
        {
            var account = TestData.NewAccount();
            account.AddLogItem("tester", "Checked", "First check");
            account.AddLogItem("tester", "Checked", "Second check");
            account.Save();

            var items = AccountHelper.GetAccount(account.ID).GetLogData().Items;
            // The items come back in the order they were added, each keeping the user name passed
            // first to AddLogItem.
            Assert.Equal(new[] { "First check", "Second check" }, items.Select(i => i.Description));
            Assert.Equal("tester", items[0].UserName);
        }
    }
}
