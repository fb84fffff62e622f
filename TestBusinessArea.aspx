<%@ Page Language="C#" Inherits="TestBusinessArea" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><title>dortezo - test</title></head>
<body>
<form runat="server">
    <h3><asp:Label ID="LblTitle" runat="server" /></h3>
    <p>
        <asp:Button ID="BtnCreateTestFile" runat="server" Text="Create test files" OnClick="BtnCreateTestFileOnClick" />
        <asp:DropDownList ID="DlRequests" runat="server" />
        <asp:Button ID="BtnSelectTestFile" runat="server" Text="Load" OnClick="BtnSelectTestFileOnClick" />
        <asp:Button ID="BtnSaveCurrentTestFile" runat="server" Text="Save as new test file" OnClick="BtnSaveCurrentTestFileOnClick" />
        <asp:Button ID="BtnExecute" runat="server" Text="Execute" OnClick="BtnExecuteOnClick" />
    </p>
    <h4>Request</h4>
<asp:TextBox ID="TbSoapRequest" runat="server" TextMode="MultiLine" Rows="20" Columns="120" />
    <h4>Response</h4>
<asp:TextBox ID="TbSoapResponse" runat="server" TextMode="MultiLine" Rows="20" Columns="120" />
</form>
</body>
</html>
