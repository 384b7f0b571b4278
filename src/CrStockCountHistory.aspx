<%@ Page Language="C#" AutoEventWireup="true" CodeFile="CrStockCountHistory.aspx.cs" Inherits="Inventory_Report_CrStockCountHistory" %>
<%@ Register Assembly="CrystalDecisions.Web" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Stock Count History</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <CR:CrystalReportViewer ID="CrReport" runat="server" AutoDataBind="true" />
        </div>
    </form>
</body>
</html>
