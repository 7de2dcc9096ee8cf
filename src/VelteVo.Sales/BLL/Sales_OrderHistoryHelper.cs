/*
 * Reads and appends order history rows, opening a new AccountsDBDataContext for each call so no
 * context outlives its method. Search builds a query from optional filters, and AddNew stamps one
 * entry and saves it immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VelteVo.Sales.DAL;
using NLog;

namespace VelteVo.Sales.BLL
{
    public class Sales_OrderHistorySearchParameters : SearchParameters
    {
        public Guid? OrderId { get; set; }
    }

    public class BaseHelper
    {
        public static AccountsDBDataContext GetContext()
        {
            return new AccountsDBDataContext();
        }
    }
   
    public class Sales_OrderHistoryHelper : BaseHelper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public static List<Sales_OrderHistory> Search(Sales_OrderHistorySearchParameters searchParameters)
        {
            List<Sales_OrderHistory> results = null;

            using (var context = new AccountsDBDataContext())
            {
                IQueryable<Sales_OrderHistory> query = context.Sales_OrderHistories

                    .Select(o => o);

                // When Id is set, it is the only filter: OrderId, Skip and Take are not applied.
                if (searchParameters.Id.HasValue)
                {
                    query = query
                        .Where(o => o.Id == searchParameters.Id);
                }
                else
                {

                    if (searchParameters.OrderId.HasValue)
                    {
                        query = query
                            .Where(o => o.OrderId == searchParameters.OrderId);
                    }

                    // Paging applies only when Take is positive, so Take 0 returns every match and
                    // Skip is ignored. For example, Skip 20 with Take 10 returns the 21st to 30th
                    // rows.
                    if (searchParameters.Take > 0)
                    {
                        query = query
                            .Skip(searchParameters.Skip)
                            .Take(searchParameters.Take);
                    }
                }

                // ToList runs the query inside the using block, before the context is disposed.
                results = query.ToList();
            }

            return results;
        }

        public static void AddNew(Guid orderId, string orderStatus, string action, string userName)
        {
            using (var context = new AccountsDBDataContext())
            {
                var history = new Sales_OrderHistory();


                history.OrderId = orderId;
                history.OrderStatus = orderStatus;
                // DateTime.Now records the server's local time, not UTC.
                history.Timestamp = DateTime.Now;
                history.UserName = userName;
                history.Action = action;

                context.Sales_OrderHistories.InsertOnSubmit(history);
                context.SubmitChanges();
            }
        }
    }
}
