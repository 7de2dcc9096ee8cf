// Stand-in for the Uniquemail single sign-on service (also named Zalnorex.SingleSignOn), a sign-in service:
// its client's users kept in memory, with the members VelteVo calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Uniquemail.SingleSignOn
{
    public class User
    {
        public int ID { get; set; }
        public Guid UserID { get; set; }
        public int RegistrationSiteID { get; set; }
        public string LoginName { get; set; }
        public string LoginPassword { get; set; }
        public int PasswordHashType { get; set; }
        public bool UserCanChangePassword { get; set; }
        public string UserActivationState { get; set; }
        public string UserCode { get; set; }
        public string UserType { get; set; }
        public int UserImageLimit { get; set; }
        public int UserVideoLimit { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string EmailAddress { get; set; }
        public string ContactPhone { get; set; }
        public string ContactMobile { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string CityTown { get; set; }
        public string State { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public DateTime DateCreated { get; set; }
        public string LastEditedBy { get; set; }
        public DateTime LastEditedTime { get; set; }
        public List<string> Groups { get; set; }

        public string FullName
        {
            get { return (FirstName + " " + LastName).Trim(); }
        }

        /// <summary>A setting of the user, kept by the service.</summary>
        public string GetUserSetting(string name)
        {
            string value;
            return SSOHelper.Settings.TryGetValue(ID + "/" + name, out value) ? value : null;
        }

        public void SetUserSetting(string name, string value)
        {
            SSOHelper.Settings[ID + "/" + name] = value;
        }

        internal User Copy()
        {
            var copy = (User)MemberwiseClone();
            copy.Groups = Groups == null ? null : new List<string>(Groups);
            return copy;
        }
    }

    public static class SSOHelper
    {
        private static readonly List<User> users = new List<User>();
        internal static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

        public static User GetUser(string loginName)
        {
            lock (users)
                return Copy(users.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase)));
        }

        public static bool IsUserNameAvailable(string domain, string userName)
        {
            return GetUser(userName) == null;
        }

        public static User InsertUser(User user)
        {
            lock (users)
            {
                if (string.IsNullOrEmpty(user.LoginName) || users.Any(u => string.Equals(u.LoginName, user.LoginName, StringComparison.OrdinalIgnoreCase)))
                    return null;
                user.ID = users.Count + 1;
                users.Add(Copy(user));
                return user;
            }
        }

        public static User UpdateUser(User user)
        {
            lock (users)
            {
                int index = users.FindIndex(u => u.ID == user.ID);
                if (index < 0)
                    return null;
                users[index] = Copy(user);
                return user;
            }
        }

        public static User UpdateUserAndGroups(User user, List<string> groups, bool sendNotification, bool replaceGroups)
        {
            user.Groups = new List<string>(groups);
            return UpdateUser(user);
        }

        private static User Copy(User user)
        {
            return user == null ? null : user.Copy();
        }
    }
}
