/*
 * Price periods; the Weekly item price type switches messages to the per-week sale price.
 */
namespace VelteVo.Sales
{
    public enum PriceType
    {
        Yearly,
        Monthly,
        Weekly
    }
}
