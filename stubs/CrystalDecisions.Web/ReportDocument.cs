// Stand-in for the Crystal Reports runtime (SAP's, Windows-only, not served here):
// it ignores the layout and writes the parameters, then the rows of the data source,
// into a plain PDF in Helvetica. Characters that font lacks may not show.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private const int LINES_PER_PAGE = 50;
        private const int COLUMN_WIDTH = 85;

        private DataSet dataSource;
        private List<string> parameters = new List<string>();

        /// <summary>
        /// Only checks that the file exists and reads nothing from it, whereas Crystal Reports
        /// loads the report definition from the file.
        /// </summary>
        public void Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Report file not found: " + path, path);
            }
        }

        public void SetDataSource(DataSet dataSet)
        {
            dataSource = dataSet;
        }

        /// <summary>
        /// Each call appends one "name: value" line, so setting the same name twice prints both
        /// lines. Crystal Reports instead holds one value per named parameter.
        /// </summary>
        public void SetParameterValue(string name, object value)
        {
            parameters.Add(name + ": " + value);
        }

        /// <summary>
        /// formatType is ignored and the output is always PDF, whereas Crystal Reports exports in
        /// whatever format is asked for.
        /// </summary>
        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response,
            bool asAttachment, string attachmentName)
        {
            List<string[]> lines = new List<string[]>();
            foreach (string parameter in parameters)
            {
                lines.Add(new string[] { parameter });
            }
            // Only the first table of the data set is printed, whereas Crystal Reports binds the
            // tables its report layout names.
            foreach (DataRow row in dataSource.Tables[0].Rows)
            {
                lines.Add(Array.ConvertAll(row.ItemArray, Convert.ToString));
            }

            response.Clear();
            response.ContentType = "application/pdf";
            response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") +
                "; filename=\"" + attachmentName + ".pdf\"");
            response.BinaryWrite(toPdf(lines));
            response.End();
        }

        // releases the data source and parameters
        public void Close()
        {
            dataSource = null;
            parameters.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private static byte[] toPdf(List<string[]> lines)
        {
            int pageCount = Math.Max(1, (lines.Count + LINES_PER_PAGE - 1) / LINES_PER_PAGE);
            StringBuilder kids = new StringBuilder();
            for (int page = 0; page < pageCount; page++)
            {
                kids.Append(4 + 2 * page).Append(" 0 R ");
            }
            // 1 catalog, 2 page tree, 3 font, then each page and its content
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pageCount + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int page = 0; page < pageCount; page++)
            {
                StringBuilder text = new StringBuilder("BT /F1 9 Tf\n");
                int end = Math.Min(lines.Count, (page + 1) * LINES_PER_PAGE);
                for (int i = page * LINES_PER_PAGE; i < end; i++)
                {
                    for (int column = 0; column < lines[i].Length; column++)
                    {
                        string value = lines[i][column].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                        text.Append("1 0 0 1 " + (40 + column * COLUMN_WIDTH) + " " +
                            (800 - (i % LINES_PER_PAGE) * 15) + " Tm (" + value + ") Tj\n");
                    }
                }
                text.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] " +
                    "/Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * page) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.UTF8.GetByteCount(text.ToString()) + " >>\nstream\n" +
                    text + "\nendstream");
            }

            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            write(pdf, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                write(pdf, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Length;
            StringBuilder trailer = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                trailer.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            }
            trailer.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            write(pdf, trailer.ToString());
            return pdf.ToArray();
        }

        private static void write(MemoryStream pdf, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            pdf.Write(bytes, 0, bytes.Length);
        }
    }
}
