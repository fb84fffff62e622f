<%@ Page Language="C#" MasterPageFile="~/Masterpage.master" Inherits="SolutionDocumentation" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Business areas</h3>
    <asp:Literal ID="LtBusinessAreas" runat="server" />
    <h3>Processes</h3>
    <asp:Literal ID="LtProcesses" runat="server" />
    <h3>Authorizations</h3>
    <asp:Literal ID="LtAuthorizations" runat="server" />
    <h3>Tasks</h3>
    <asp:Literal ID="LtTasks" runat="server" />
    <h3>Roles</h3>
    <asp:Literal ID="LtRoles" runat="server" />
</asp:Content>
