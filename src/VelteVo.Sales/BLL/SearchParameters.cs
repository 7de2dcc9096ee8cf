/*
 * Holds an optional Id filter plus Skip and Take paging counts.
 */
using System;
using VelteVo.Sales.DAL;
using NLog;

namespace VelteVo.Sales.BLL
{
  public class SearchParameters
  {
    public Guid? Id { get; set; }

    public int Skip { get; set; }

    public int Take { get; set; }
  }
}
