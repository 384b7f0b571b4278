/*
 * Builds a PDF stock count history report for one document and streams it into the HTTP response.
 * Page_Load reads the stock type, language, document id, inventory id and inventory name from the
 * query string, opens the MySQL connection and loads the language's number, date and culture
 * formats into shared fields. getStockHistory then uses getHistory for the document header row and
 * one of three StockCountHistory detail queries for the material lines. The lines become rows of a
 * text-only DataTable, which feeds the report file chosen by language, with the header values
 * passed as report parameters. Page_Unload closes the report and the connection opened in
 * Page_Load.
 */
using System;
using System.Web;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using POSMySQL.POSControl;
using MySql.Data.MySqlClient;
using InventoryStockCount;
using System.Collections.Generic;
using System.Globalization;

public partial class Inventory_Report_CrStockCountHistory : System.Web.UI.Page
{
    /// <summary>
    /// Query-string stockType values; each one picks a detail query, a file name prefix and a
    /// report header.
    /// </summary>
    public const string DAILY_STOCK = "1";
    public const string WEEKLY_STOCK = "2";
    public const string MONTHLY_STOCK = "3";

    /// <summary>
    /// Report files resolved under this page's folder with Server.MapPath; langId "1" loads the -EN
    /// file, and any other value loads the other file.
    /// </summary>
    public const string CR_FILE_NAME_TH = "CrStockHistory.rpt";
    public const string CR_FILE_NAME_EN = "CrStockHistory-EN.rpt";

    /// <summary>
    /// Name of the DataTable handed to the report, and of its six columns, which getStockHistory
    /// fills once per material.
    /// </summary>
    public const string TABLE_NAME = "StockCountHistory";
    public const string COLUMN_CODE = "MaterialCode";
    public const string COLUMN_NAME = "MaterialName";
    public const string COLUMN_BALANCE = "Balance";
    public const string COLUMN_COUNT = "Count";
    public const string COLUMN_DIFF = "Diff";
    public const string COLUMN_UNIT = "Unit";

    /// <summary>
    /// Report parameter names set through SetParameterValue after the report file is loaded.
    /// </summary>
    public const string HEADER_PARAM = "header";
    public const string INVENTORY_PARAM = "inventory";
    public const string DOCUMENT_NO_PARAM = "document_no";
    public const string REMARK_PARAM = "remark";
    public const string COUNT_DATE_PARAM = "count_date";
    public const string APPROVE_DATE_PARAM = "approve_date";
    public const string COUNT_STAFF_PARAM = "count_staff";
    public const string UPDATE_STAFF_PARAM = "update_staff";
    public const string APPROVE_STAFF_PARAM = "approve_staff";
    public const string CANCEL_STAFF_PARAM = "cancel_staff";

    /// <summary>
    /// Page_Load replaces these defaults with query-string values, which are null when a key is
    /// absent.
    /// </summary>
    private string stockType = DAILY_STOCK;
    private string langId = "1";
    private string inventoryId = "1";
    private string inventoryName = "";
    /// <summary>
    /// Header text for each stock type; langId "2" chooses the _TH value, and any other language
    /// chooses the _EN value.
    /// </summary>
    private const string HEAD_DAILY_TH = "ประวัติการนับสต๊อกรายวัน";
    private const string HEAD_WEEKLY_TH = "ประวัติการนับสต๊อกรายสัปดาห์";
    private const string HEAD_MONTHLY_TH = "ประวัติการนับสต๊อกรายเดือน";
    private const string HEAD_DAILY_EN = "Daily Stock History";
    private const string HEAD_WEEKLY_EN = "Weekly Stock History";
    private const string HEAD_MONTHLY_EN = "Monthly Stock History";

    /// <summary>
    /// Connection opened once per request in Page_Load, shared by getHistory and the
    /// StockCountHistory calls, and closed in Page_Unload.
    /// </summary>
    private CDBUtil dbUtil;
    private MySqlConnection conn;
    /// <summary>
    /// Filled by FormatParam for the language; supplies the quantity format, the date format and
    /// the culture name used for every text value in the report.
    /// </summary>
    private FormatClass formatClass;
    private UtilityFunction posUtil;
    private CultureInfo culture;
    private StockCountHistory history;
    /// <summary>
    /// Stays null unless a report with lines is built; Page_Unload closes and disposes it only in
    /// that case.
    /// </summary>
    private ReportDocument doc;

    private string documentId;

    /// <summary>
    /// The order matters: the connection, formatClass and culture must all exist before
    /// getStockHistory runs, because getHistory formats dates with them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        dbUtil = new CDBUtil();
        conn = dbUtil.EstablishConnection();

        history = new StockCountHistory();

        stockType = Request.QueryString["stockType"];
        langId = Request.QueryString["langId"];
        documentId = Request.QueryString["docId"];
        inventoryId = Request.QueryString["invId"];
        inventoryName = Request.QueryString["invName"];

        formatClass = new FormatClass();
        posUtil = new UtilityFunction();
        // Convert.ToInt32 throws a FormatException when langId is not numeric, and the page stops
        // here.
        posUtil.FormatParam(ref formatClass, Convert.ToInt32(langId), conn);
        culture = new CultureInfo(formatClass.CultureString);

        createDataTable();
        getStockHistory();

    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        if (doc != null)
        {
            doc.Close();
            doc.Dispose();
        }
        conn.Close();
    }

    /// <summary>
    /// Nothing is written to the response when stockType is not 1, 2 or 3, or when the document has
    /// no material lines, because materialList then stays empty.
    /// </summary>
    private void getStockHistory()
    {
        List<Material> materialList = new List<Material>();
        HistoryData historyData = getHistory();

        // Prices are requested from the detail queries only for documents with status 2; a
        // document that getHistory did not find has status 0.
        Boolean showPrice = historyData.DocumentStatus == 2;

        String fileName = "";
        if( DAILY_STOCK.Equals( stockType ) )
        {
            // The download name is the prefix plus the already formatted approve date, or just the
            // prefix when there is no approve date.
            fileName = "daily_" + historyData.ApproveDate;
            materialList = history.stockCountDailyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId), Convert.ToInt32(documentId), showPrice); 
        }
        else if( WEEKLY_STOCK.Equals(stockType))
        {
            fileName = "weekly_" + historyData.ApproveDate;
            materialList = history.stockCountWeeklyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId), Convert.ToInt32(documentId), showPrice); 
        }
        else if(MONTHLY_STOCK.Equals(stockType))
        {
            fileName = "monthly_" + historyData.ApproveDate;
            materialList = history.stockCountMonthlyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId), Convert.ToInt32(documentId), showPrice); 
        }

        if (materialList.Count > 0)
        {
            DataTable dataTable = createDataTable();

            foreach (Material material in materialList)
            {
                DataRow row = dataTable.NewRow();
                row[COLUMN_CODE] = material.MaterialCode;
                row[COLUMN_NAME] = material.MaterialName;
                // The Balance column comes from ProductDiscountAmount and the Count column from
                // MaterialAmount, both turned into text with the language's quantity format.
                row[COLUMN_BALANCE] = material.ProductDiscountAmount.ToString(formatClass.MaterialQtyFormat, culture);
                row[COLUMN_COUNT] = material.MaterialAmount.ToString(formatClass.MaterialQtyFormat, culture);

                decimal diffAmount = material.DiffAmount;
                string diffShow = diffAmount.ToString(formatClass.MaterialQtyFormat, culture);

                // Only positive differences get an explicit plus sign. Negative values already
                // carry a minus from ToString, and zero stays unsigned. With a format of 0.00 and
                // a period separator, 2.5 shows as +2.50 and -1 shows as -1.00.
                if( diffAmount > 0 )
                {
                    diffShow = "+" + diffAmount.ToString(formatClass.MaterialQtyFormat, culture);
                }

                row[COLUMN_DIFF] = diffShow;
                row[COLUMN_UNIT] = material.MaterialUnitName;
                dataTable.Rows.Add(row);
            }

            // The table goes into a fresh DataSet, so SetDataSource receives it under TABLE_NAME.
            DataSet ds = createDataSet();
            ds.Tables.Add(dataTable);

            doc = new ReportDocument();

            // Here langId "1" means English, which matches the header choice below, where only "2"
            // selects the Thai text.
            if (langId.Equals("1")) //1 English
            {
                doc.Load(Server.MapPath(CR_FILE_NAME_EN));
            }
            else //2 Thai
            {
                doc.Load(Server.MapPath(CR_FILE_NAME_TH));
            }

            // The data source and all parameters are set before export. Header values that were
            // null in the database arrive as empty strings, and they arrive as null if getHistory
            // read no document row.
            doc.SetDataSource(ds);
            doc.SetParameterValue(INVENTORY_PARAM, inventoryName);
            doc.SetParameterValue(REMARK_PARAM, historyData.Remark);
            doc.SetParameterValue(DOCUMENT_NO_PARAM, historyData.DocumentNo);
            doc.SetParameterValue(COUNT_DATE_PARAM, historyData.CountDate);
            doc.SetParameterValue(APPROVE_DATE_PARAM, historyData.ApproveDate);
            doc.SetParameterValue(COUNT_STAFF_PARAM, historyData.CountStaff);
            doc.SetParameterValue(UPDATE_STAFF_PARAM, historyData.UpdateStaff);
            doc.SetParameterValue(APPROVE_STAFF_PARAM, historyData.ApproveStaff);
            doc.SetParameterValue(CANCEL_STAFF_PARAM, historyData.CancelStaff);

            // HEADER_PARAM is set only for the three known stock types; these are the only types
            // that can reach this point, because any other type leaves the list empty.
            if( stockType.Equals( DAILY_STOCK ) )
            {
                if( langId.Equals("2") )
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_DAILY_TH);
                }
                else
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_DAILY_EN);
                }
            }
            else if( stockType.Equals(WEEKLY_STOCK))
            {
                if( langId.Equals("2") )
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_WEEKLY_TH);
                }
                else
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_WEEKLY_EN);
                }
            }
            else if(stockType.Equals(MONTHLY_STOCK))
            {
                if( langId.Equals("2") )
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_MONTHLY_TH);
                }
                else
                {
                    doc.SetParameterValue(HEADER_PARAM, HEAD_MONTHLY_EN);
                }
            }

            // Streams the report as a PDF into the response; false asks for inline display instead
            // of an attachment, and fileName is the suggested name.
            doc.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat,
                Response, false, fileName);

        }
    }

    /// <summary>
    /// Returns an empty DataSet to hold the single report table.
    /// </summary>
    private DataSet createDataSet()
    {
        return new DataSet();
    }

    /// <summary>
    /// Reads the header row of the document whose DocumentID matches docId and whose ShopID matches
    /// the inventory id. Subqueries build staff names from first and last name for the input,
    /// update, approve and void staff ids, and fetch the document type header for the requested
    /// language. Each nullable column becomes an empty string. If no row matches, every string
    /// field stays null and the status stays 0.
    /// </summary>
    private HistoryData getHistory()
    {
        HistoryData historyData = new HistoryData();
        string sql = " SELECT DocumentStatus, DocumentTypeID, DocumentYear, DocumentMonth, DocumentNumber, " +
            " InsertDate, ApproveDate, Remark, " +
            " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName) " +
            " FROM Staffs WHERE a.InputBy=StaffID) AS InputStaff, " +
            " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName) " +
            " FROM Staffs WHERE a.UpdateBy=StaffID) AS UpdateStaff, " +
            " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName) " +
            " FROM Staffs WHERE a.ApproveBy=StaffID) AS ApproveStaff, " +
            " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName) " +
            " FROM Staffs WHERE a.VoidBy=StaffID) AS CancelStaff, " +
            " (SELECT DocumentTypeHeader " +
            " FROM DocumentType WHERE a.DocumentTypeID=DocumentTypeID " +
            " AND a.ShopID=ShopID AND LangID=@langId)" +
            " AS DocumentHeader " +
            " FROM Document a WHERE DocumentID=@documentId" +
            " AND ShopID=@inventoryId";
        MySqlCommand command = new MySqlCommand(sql, conn);
        command.Parameters.AddWithValue("@langId", langId);
        command.Parameters.AddWithValue("@documentId", documentId);
        command.Parameters.AddWithValue("@inventoryId", inventoryId);
        // Values are bound as command parameters. The reader must be closed before the same
        // connection serves the detail queries, because a MySQL connection allows only one open
        // reader at a time.
        MySqlDataReader reader = command.ExecuteReader();
        if (reader.Read())
        {
            historyData.DocumentStatus = reader.GetInt32("DocumentStatus");
            if (reader["DocumentHeader"] != DBNull.Value &&
                reader["DocumentYear"] != DBNull.Value &&
                reader["DocumentMonth"] != DBNull.Value &&
                reader["DocumentNumber"] != DBNull.Value)
            {
                // The document number joins the type header, a two-digit year, a two-digit month,
                // a slash and a six-digit sequence. For example, header X, year 7, month 3 and
                // number 42 give X0703/000042.
                historyData.DocumentNo = reader.GetString("DocumentHeader") +
                    string.Format("{0:00}", reader.GetInt32("DocumentYear")) +
                    string.Format("{0:00}", reader.GetInt32("DocumentMonth")) + "/" +
                    string.Format("{0:000000}", reader.GetInt32("DocumentNumber"));
            }
            else
            {
                historyData.DocumentNo = "";
            }
            if (reader["InsertDate"] != DBNull.Value)
            {
                // Dates become display text here, using the language's date format and culture, so
                // the report receives strings rather than dates.
                historyData.CountDate = reader.GetDateTime("InsertDate").ToString(formatClass.DateFormat, culture);
            }
            else
            {
                historyData.CountDate = "";
            }
            if (reader["ApproveDate"] != DBNull.Value)
            {
                historyData.ApproveDate = reader.GetDateTime("ApproveDate").ToString(formatClass.DateFormat, culture);
            }
            else
            {
                historyData.ApproveDate = "";
            }
            if (reader["Remark"] != DBNull.Value)
            {
                historyData.Remark = reader.GetString("Remark");
            }
            else
            {
                historyData.Remark = "";
            }
            if (reader["InputStaff"] != DBNull.Value)
            {
                historyData.CountStaff = reader.GetString("InputStaff");
            }
            else
            {
                historyData.CountStaff = "";
            }
            if (reader["UpdateStaff"] != DBNull.Value)
            {
                historyData.UpdateStaff = reader.GetString("UpdateStaff");
            }
            else
            {
                historyData.UpdateStaff = "";
            }
            if (reader["ApproveStaff"] != DBNull.Value)
            {
                historyData.ApproveStaff = reader.GetString("ApproveStaff");
            }
            else
            {
                historyData.ApproveStaff = "";
            }
            if (reader["CancelStaff"] != DBNull.Value)
            {
                historyData.CancelStaff = reader.GetString("CancelStaff");
            }
            else
            {
                historyData.CancelStaff = "";
            }
        }
        reader.Close();
        return historyData;
    }

    /// <summary>
    /// Builds an empty StockCountHistory table. The columns are given no type, so they hold strings
    /// by default, and each call returns a new table.
    /// </summary>
    private DataTable createDataTable()
    {
        DataTable stockTable = new DataTable(TABLE_NAME);
        DataColumn colCode = new DataColumn(COLUMN_CODE);
        stockTable.Columns.Add(colCode);

        DataColumn colName = new DataColumn(COLUMN_NAME);
        stockTable.Columns.Add(colName);

        DataColumn colBalance = new DataColumn(COLUMN_BALANCE);
        stockTable.Columns.Add(colBalance);

        DataColumn colCount = new DataColumn(COLUMN_COUNT);
        stockTable.Columns.Add(colCount);

        DataColumn colDiff = new DataColumn(COLUMN_DIFF);
        stockTable.Columns.Add(colDiff);

        DataColumn colUnit = new DataColumn(COLUMN_UNIT);
        stockTable.Columns.Add(colUnit);
        return stockTable;
    }

    /// <summary>
    /// Holds one document's header values for the report: the numeric status that controls whether
    /// prices are shown, plus already formatted strings for the document number, dates, remark and
    /// staff names.
    /// </summary>
    private class HistoryData
    {
        private int documentStatus;
        private string documentNo;
        private string countDate;
        private string approveDate;
        private string remark;
        private string countStaff;
        private string updateStaff;
        private string approveStaff;
        private string cancelStaff;

        public int DocumentStatus
        {
            get { return documentStatus; }
            set { documentStatus = value; }
        }

        public string DocumentNo
        {
            get { return documentNo; }
            set { documentNo = value; }
        }

        public string CountDate
        {
            get { return countDate; }
            set { countDate = value; }
        }

        public string ApproveDate
        {
            get { return approveDate; }
            set { approveDate = value; }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        public string CountStaff
        {
            get { return countStaff; }
            set { countStaff = value; }
        }

        public string UpdateStaff
        {
            get { return updateStaff; }
            set { updateStaff = value; }
        }

        public string ApproveStaff
        {
            get { return approveStaff; }
            set { approveStaff = value; }
        }

        public string CancelStaff
        {
            get { return cancelStaff; }
            set { cancelStaff = value; }
        }
    }
}
