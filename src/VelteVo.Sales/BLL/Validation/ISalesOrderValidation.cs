/*
 * Contract for a check that passes or fails one sales order.
 */
using VelteVo.Sales.DAL;

namespace VelteVo.Sales.BLL
{
    interface ISalesOrderValidation
    {
        bool Validate(AccountsDBDataContext context, Sales_Order order);
    }
}
