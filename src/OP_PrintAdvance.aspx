<%@ Page Language="C#" AutoEventWireup="true" Inherits="OP_PrintAdvance" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>OP Print</title>
    <script src="/javascript/jquery/jquery.min.js"></script>
    <style>@media print { #divTools { display: none; } }</style>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divTools" style="position: absolute; top: 10px; right: 10px;">
            <input type="submit" id="btPrint" runat="server" value="Print" onclick="window.print();" onserverclick="btPrint_ServerClick" />
        </div>
        <div id="PGBorder" style="margin-top: 40px;">
            <div id="title" runat="server"><span id="spTitle" runat="server"></span></div>
            <div id="PrintAreaDiv" runat="server"></div>
        </div>
        <input type="hidden" id="hfopcslno" runat="server" />
        <input type="hidden" id="hdnSession" runat="server" />
        <input type="hidden" id="hidNewChildptno" runat="server" />
        <input type="hidden" id="hidChildPatientAge" runat="server" />
    </form>
</body>
</html>
