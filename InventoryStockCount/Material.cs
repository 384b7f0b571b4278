/*
 * Holds one material line of a stock count (code, name, unit, the amount counted and the balance
 * on hand) and derives the difference between the two amounts.
 */
namespace InventoryStockCount
{
    public class Material
    {
        private string materialCode;
        private string materialName;
        private decimal productDiscountAmount;
        private decimal materialAmount;
        private string materialUnitName;

        public string MaterialCode
        {
            get { return materialCode; }
            set { materialCode = value; }
        }

        public string MaterialName
        {
            get { return materialName; }
            set { materialName = value; }
        }

        // balance on hand at the count
        public decimal ProductDiscountAmount
        {
            get { return productDiscountAmount; }
            set { productDiscountAmount = value; }
        }

        // amount counted
        public decimal MaterialAmount
        {
            get { return materialAmount; }
            set { materialAmount = value; }
        }

        /// <summary>
        /// Recomputed on every read as counted minus on hand, so a shortfall is negative: 48.00
        /// counted against 50.00 on hand gives -2.00, and 1,240.50 against 1,234.50 gives 6.00.
        /// </summary>
        public decimal DiffAmount
        {
            get { return materialAmount - productDiscountAmount; }
        }

        public string MaterialUnitName
        {
            get { return materialUnitName; }
            set { materialUnitName = value; }
        }
    }
}
