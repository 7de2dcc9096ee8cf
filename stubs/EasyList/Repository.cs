// Stand-in for the outside EasyList data library: its repository (kept in memory) and the entities VelteVo reads and writes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace EasyList.Data.DAL.Repository
{
    public interface IRepository
    {
        T Single<T>(Expression<Func<T, bool>> predicate) where T : class;
        void Save<T>(T entity) where T : class;
    }

    public static class RepositorySetup
    {
        private static readonly IRepository repository = new InMemoryRepository();

        public static IRepository Setup()
        {
            return repository;
        }
    }

    /// <summary>Entities kept by type; saving a new one gives it an _id where it has one.</summary>
    public class InMemoryRepository : IRepository
    {
        private readonly Dictionary<Type, List<object>> store = new Dictionary<Type, List<object>>();

        public T Single<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            lock (store)
                return Items<T>().Cast<T>().FirstOrDefault(predicate.Compile());
        }

        public void Save<T>(T entity) where T : class
        {
            lock (store)
            {
                var id = typeof(T).GetProperty("_id");
                if (id != null && string.IsNullOrEmpty((string)id.GetValue(entity, null)))
                    id.SetValue(entity, Guid.NewGuid().ToString("N"), null);
                var items = Items<T>();
                if (!items.Contains(entity))
                    items.Add(entity);
            }
        }

        private List<object> Items<T>()
        {
            List<object> items;
            if (!store.TryGetValue(typeof(T), out items))
                store[typeof(T)] = items = new List<object>();
            return items;
        }
    }
}

namespace EasyList.Data.DAL.Repository.Entity
{
    public class Users
    {
        public string _id { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string Email { get; set; }
        public bool IsDisabled { get; set; }
        public string DealerName { get; set; }
        public string DealerPhone { get; set; }
        public string DealerLocCountryCode { get; set; }
        public string DealerLocRegion { get; set; }
        public string DealerLocStateProvince { get; set; }
        public string DealerPostCode { get; set; }
        public string DealerLicense { get; set; }
        public string DealerAddress { get; set; }
        public double DealerLatitude { get; set; }
        public double DealerLongitude { get; set; }
        public string YardLocation { get; set; }
        public string EnquiryToEmail { get; set; }
        public string EnquiryBCCEmail { get; set; }
        public string EnquiryCCEmail { get; set; }
        public string EnquiryFromEmailAddress { get; set; }
        public string PasswordMD5 { get; set; }
        public string TemplateSettingXML { get; set; }
        public bool LeadsEmailNotificationAsImage { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? DateCancelled { get; set; }
    }

    public class UserLookups
    {
        public int ID { get; set; }
        public string LookupName { get; set; }
        public string LookupValue { get; set; }
        public string _UserID { get; set; }
    }

    public class ListingCatalog
    {
        public string UserCode { get; set; }
        public string DisplayName { get; set; }
        public bool OnlineFlag { get; set; }
        public int CapLimit { get; set; }
        public string HotlistID { get; set; }
        public string HotlistUUID { get; set; }
        public string PriorityListing { get; set; }
        public string SellerUUID { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Postalcode { get; set; }
        public bool DeliveryStateACT { get; set; }
        public bool DeliveryStateNSW { get; set; }
        public bool DeliveryStateNT { get; set; }
        public bool DeliveryStateQLD { get; set; }
        public bool DeliveryStateSA { get; set; }
        public bool DeliveryStateTAS { get; set; }
        public bool DeliveryStateVIC { get; set; }
        public bool DeliveryStateWA { get; set; }
    }

    public class FeedOutDistSettings
    {
        public string UserCode { get; set; }
        public string CatalogHotlistID { get; set; }
        public string DeliveryDesc { get; set; }
        public string DeliveryMethod { get; set; }
        public string FeedOutDistDefaultSetting { get; set; }
        public string FeedOutTemplate { get; set; }
        public string FTPURL { get; set; }
        public string FTPUsername { get; set; }
        public string FTPPassword { get; set; }
        public bool InternalUse { get; set; }
        public string LastEditBy { get; set; }
        public DateTime LastEditDT { get; set; }
    }

    public class AttributeInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public enum DataFeedOutDestination
    {
        File_on_SFTP
    }

    public enum DataFeedOutListingDefault
    {
        MAIN
    }

    public class Listings
    {
        public string Code { get; set; }
        public int? CatID { get; set; }
        public string LocStateProvince { get; set; }
    }

    public class Categories
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
