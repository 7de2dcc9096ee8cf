/*
 * Finds, validates and stores sales product records through a LINQ to SQL data context, and builds
 * a readable path from a product's chain of linked products. Search adds filters to a deferred
 * query that runs only at ToList. Save checks the parent chain for cycles, then field lengths and
 * price pairs, before stamping audit fields and submitting. Each method works on the caller's
 * context, so that context's lifetime and change tracking belong to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using VelteVo.Sales.DAL;
using NLog;

namespace VelteVo.Sales.BLL
{
    /// <summary>
    /// Adds a product code filter to the shared Id, Skip and Take search members.
    /// </summary>
    public class Sales_ProductSearchParameters : SearchParameters
    {
        private string code;
        public string Code
        {
            get { return this.code; } 
            set { this.code = value; }
        }
    }

    public class Sales_ProductHelper : BaseHelper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public static List<Sales_Product> Search(AccountsDBDataContext context, Sales_ProductSearchParameters searchParameters)
        {
            List<Sales_Product> productList = null;
            var query = from o in context.Sales_Products select o;

            // An Id lookup wins outright: whenever Id is set, the code filter and paging are
            // ignored.
            if (searchParameters.Id != null)
            {
                query = query.Where(o => o.Id == searchParameters.Id);
            }
            else
            {
                if (!string.IsNullOrEmpty(searchParameters.Code))
                {
                    query = query.Where(o => o.Code == searchParameters.Code);
                }

                // Paging applies only when Take is positive; with Take at 0, Skip is ignored too
                // and every matching row returns.
                if (searchParameters.Take > 0)
                {
                    query = query.Skip(searchParameters.Skip).Take(searchParameters.Take);
                }
            }

            productList = query.ToList();

            return productList;
        }

        public static Sales_Product Save(AccountsDBDataContext context, Sales_Product product, string userName)
        {
            bool isNew = false;

            try
            {
                if (product == null)
                {
                    throw new ApplicationException("Product is empty.");
                }

                // An empty Guid marks a product not yet stored; any other Id is treated as an
                // existing row.
                if (product.Id == Guid.Empty)
                {
                    isNew = true;
                }

                if (!isNew)
                {
                    Guid productId = product.Id;
                    Guid? parentId = product.ParentId;
                    // Climbs from the in-memory ParentId through stored parents until the chain
                    // ends at null or comes back to this product; e.g. A with parent B, whose
                    // stored parent is A, stops at A and is rejected.
                    while (parentId != null && parentId != productId)
                    {
                        parentId = context.Sales_Products.Where(p => p.Id == parentId).Select(p => p.ParentId).FirstOrDefault();
                    }
                    if (productId == parentId)
                    {
                        throw new ApplicationException("Not allowed to select own self as parent.");
                    }
                }

                // A null Code or Description throws NullReferenceException here, which the general
                // handler below logs and rethrows.
                if (product.Code.Length < 3)
                {
                    throw new ApplicationException("Product Code minimum length is 3.");
                }

                if (product.Description.Length < 3)
                {
                    throw new ApplicationException("Product Description minimum length is 3.");
                }

                // Each price pair is compared only when both values are set; e.g. retail 90
                // against floor 100 is rejected, while a null retail passes.
                if (product.RetailPrice != null && product.FloorPrice != null && product.RetailPrice < product.FloorPrice)
                {
                    throw new ApplicationException("Retail Price must be greater or equal to floor price.");
                }

                if (product.RetailPriceMonthly != null && product.FloorPriceMonthly != null && product.RetailPriceMonthly < product.FloorPriceMonthly)
                {
                    throw new ApplicationException("Retail Price must be greater or equal to floor price.");
                }

                if (product.RetailPriceWeekly != null && product.FloorPriceWeekly != null && product.RetailPriceWeekly < product.FloorPriceWeekly)
                {
                    throw new ApplicationException("Retail Price must be greater or equal to floor price.");
                }

                if (isNew)
                {
                    product.Creator = userName;
                    product.Created = DateTime.Now;
                }
                else
                {
                    product.Modifier = userName;
                    product.Modified = DateTime.Now;
                }

                // Only new products are inserted; SubmitChanges saves an existing product only if
                // this context already tracks it.
                if (isNew)
                {
                    context.Sales_Products.InsertOnSubmit(product);
                }
                
                context.SubmitChanges();
            }
            catch (ApplicationException ex)
            {
                // Validation failures go back to the caller without being logged.
                throw ex;
            }
            catch (Exception ex)
            {
                // Logs with the Id when one is known, then rethrows so the caller still sees the
                // failure.
                if (product != null && product.Id != Guid.Empty)
                {
                    log.Error(string.Format("VelteVo.Sales.BLL.Sales_ProductHelper: Error saving product with Id {0}: ", product.Id.ToString()) + ex);
                }
                else
                {
                    log.Error(string.Format("VelteVo.Sales.BLL.Sales_ProductHelper: Error saving product: ") + ex);
                }
                
                throw;
            }

            return product;
        }

        public static string GetProductParentPath(AccountsDBDataContext context, Guid productId, bool includeCurrentProduct = false)
        {
            string resultPath = "";

            try
            {
                // If no product has this Id, First throws and the empty catch makes the method
                // return an empty string.
                Sales_Product product = context.Sales_Products.Where(p => p.Id == productId).First();

                if (includeCurrentProduct)
                {
                    resultPath = product.Description;
                }

                Sales_Product parent = product.Sales_Product1;

                // Prepends each ancestor's Description through the Sales_Product1 links; e.g.
                // Cable under Network under Hardware gives "Hardware: Network", or "Hardware:
                // Network: Cable" with includeCurrentProduct.
                while (parent != null)
                {
                    if (!string.IsNullOrEmpty(resultPath))
                    {
                        resultPath = string.Format("{0}: {1}", parent.Description, resultPath);
                    }
                    else
                    {
                        resultPath = parent.Description;
                    }

                    parent = parent.Sales_Product1;
                }
            }
            catch
            {
            }

            return resultPath;
        }
    }
}
