/*
 * Holds the culture name, date format and material-quantity format of one language.
 * UtilityFunction.FormatParam fills it from the Language table so that dates and quantities can be
 * formatted in that language.
 */
namespace POSMySQL.POSControl
{
    public class FormatClass
    {
        private string cultureString;
        private string materialQtyFormat;
        private string dateFormat;

        public string CultureString
        {
            get { return cultureString; }
            set { cultureString = value; }
        }

        public string MaterialQtyFormat
        {
            get { return materialQtyFormat; }
            set { materialQtyFormat = value; }
        }

        public string DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; }
        }
    }
}
