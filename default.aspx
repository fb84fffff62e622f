<%@ Page Language="C#" MasterPageFile="~/Masterpage.master" Inherits="Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <%= CreatePage() %>
</asp:Content>
