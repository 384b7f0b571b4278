/*
 * Runs end-to-end HTTP tests against the running site. SiteFixture starts the site once per test
 * class and waits until its ports accept connections. StockCountHistoryTests then requests
 * CrStockCountHistory.aspx with a stock type, language and document ID. Each test expects either a
 * PDF whose text holds the expected fields and rows, or the HTML page when the document has no
 * lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Starts the site with ./start.sh on db/sample.sql and stops its whole process tree afterwards.
public class SiteFixture : IDisposable
{
    public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://localhost:8080/") };
    private readonly Process site;

    public SiteFixture()
    {
        // Goes four folders up from the test binaries to the folder holding start.sh, which also
        // becomes the script's working directory.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        site = Process.Start(new ProcessStartInfo(Path.Combine(root, "start.sh")) { WorkingDirectory = root });
        // Polls port 9000, then port 8080, up to 150 times each with 200 ms sleeps, about 30
        // seconds per port. After that the loop gives up without raising an error.
        foreach (int port in new[] { 9000, 8080 })
        {
            for (int i = 0; i < 150; i++)
            {
                try { new TcpClient("127.0.0.1", port).Dispose(); break; }
                catch (SocketException) { Thread.Sleep(200); }
            }
        }
    }

    public void Dispose()
    {
        site.Kill(true);
        site.WaitForExit();
    }
}

public class StockCountHistoryTests : IClassFixture<SiteFixture>
{
    private readonly HttpClient client;

    public StockCountHistoryTests(SiteFixture site)
    {
        client = site.Client;
    }

    /// <summary>
    /// The inventory is fixed at ID 1 named Main. The other arguments are pasted into the query
    /// string without URL encoding.
    /// </summary>
    private Task<HttpResponseMessage> Open(string stockType, string langId, string docId)
    {
        return client.GetAsync("CrStockCountHistory.aspx?stockType=" + stockType + "&langId=" + langId +
            "&docId=" + docId + "&invId=1&invName=Main");
    }

    [Theory]
    [InlineData("1", "1", "1", "header: Daily Stock History", "inventory: Main", "document_no: DC202612/000001",
        "count_date: 01/12/2026|approve_date: 01/12/2026|count_staff: Somchai Jaidee|update_staff: Somchai Jaidee|approve_staff: Anna Smith",
        "|M001|Rice|1,234.50|1,240.50|+6.00|kg|M002|Sugar|50.00|48.00|-2.00|kg|M003|Fish Sauce|12.00|12.00|0.00|bottle")]
    [InlineData("2", "1", "2", "header: Weekly Stock History", "document_no: WC202612/000001", "update_staff: Anna Smith",
        "|M001|Rice|1,100.00|1,100.00|0.00|kg|M002|Sugar|42.00|40.25|-1.75|kg|M004|Egg|354.00|360.00|+6.00|piece")]
    [InlineData("3", "1", "3", "header: Monthly Stock History", "document_no: MC202611/000001", "remark: |",
        "count_staff: Anna Smith", "approve_staff: Somchai Jaidee",
        "|M003|Fish Sauce|28.00|30.00|+2.00|bottle|M004|Egg|302.00|300.00|-2.00|piece")]
    [InlineData("1", "2", "1", "header: ประวัติการนับสต๊อกรายวัน", "document_no: นับวัน202612/000001",
        "count_date: 01/12/2569|approve_date: 01/12/2569")]
    [InlineData("1", "1", "4", "document_no: DC202612/000002", "approve_date: |", "approve_staff: |",
        "|M001|Rice|1,200.00|1,200.00|0.00|kg")]
    public async Task ReportIsAPdfOfTheDocument(string stockType, string langId, string docId, params string[] expected)
    {
        HttpResponseMessage response = await Open(stockType, langId, docId);
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
        string pdf = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
        Assert.StartsWith("%PDF-", pdf);
        // Each drawn string sits on its own line as "(text) Tj", so the match collects one cell or
        // parameter per line and joins them with "|". A table row such as M001, Rice, kg therefore
        // reads as "|M001|Rice|...|kg", and a parameter with an empty value leaves "approve_date:
        // " followed directly by "|".
        string text = string.Join("|", Regex.Matches(pdf, @"\((.*)\) Tj").Select(match => match.Groups[1].Value));
        foreach (string part in expected)
        {
            Assert.Contains(part, text);
        }
    }

    /// <summary>
    /// Expects the HTML page containing the CrReport element, not a PDF, when the query finds no
    /// lines: document 1 is a daily count, so asking for it as weekly matches no rows, and document
    /// 99 does not exist.
    /// </summary>
    [Theory]
    [InlineData("2", "1")] // a daily count asked as weekly
    [InlineData("1", "99")] // no such document
    public async Task NoLinesGiveThePage(string stockType, string docId)
    {
        HttpResponseMessage response = await Open(stockType, "1", docId);
        Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
        Assert.Contains("id=\"CrReport\"", await response.Content.ReadAsStringAsync());
    }
}
