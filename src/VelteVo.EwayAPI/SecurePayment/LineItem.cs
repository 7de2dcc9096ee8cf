/*
 * Describes one order line as a SKU, a description, a quantity and integer unit cost, tax and
 * total, each stored exactly as set.
 */
namespace VelteVo.EwayAPI.SecurePayment
{
    public class LineItem
    {
        private string _SKU;
        public string SKU
        {
            get { return _SKU; }
            set { _SKU = value; }
        }
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private int _Quantity;

        public int Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        private int _UnitCost;

        public int UnitCost
        {
            get { return _UnitCost; }
            set { _UnitCost = value; }
        }
        private int _Tax;


        public int Tax
        {
            get { return _Tax; }
            set { _Tax = value; }
        }

        /// <summary>
        /// Total is never derived here from Quantity, UnitCost or Tax, so the caller must set it.
        /// </summary>
        private int _Total;

        public int Total
        {
            get { return _Total; }
            set { _Total = value; }
        }
    }
}
