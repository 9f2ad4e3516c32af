<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="NHibernateSample.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>NHibernateSample</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_click" />
        <asp:GridView ID="GridView1" runat="server" />
    </form>
</body>
</html>
