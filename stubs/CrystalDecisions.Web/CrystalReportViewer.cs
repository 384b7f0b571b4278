// Stand-in for the Crystal Reports runtime: the viewer renders nothing of its own.
using System.Web.UI.WebControls;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        private bool autoDataBind;

        public bool AutoDataBind
        {
            get { return autoDataBind; }
            set { autoDataBind = value; }
        }
    }
}
