<%@ Page Language="C#" MasterPageFile="~/Masterpage.master" Inherits="ErrorDashBoard" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Functional errors</h3>
    <asp:GridView ID="DgFunctional" runat="server" AutoGenerateColumns="false" AllowSorting="true"
        OnRowDataBound="DgFunctional_RowDataBound" OnRowCommand="DgFunctional_RowCommand" OnSorting="DgFunctional_OnSorting">
        <Columns>
            <asp:BoundField DataField="TimeStamp" HeaderText="Time" SortExpression="TimeStamp" />
            <asp:BoundField DataField="BusinessArea" HeaderText="Business area" />
            <asp:BoundField DataField="Method" HeaderText="Method" />
            <asp:BoundField DataField="Error" HeaderText="Error" />
            <asp:TemplateField HeaderText="Request">
                <ItemTemplate>
                    <asp:HyperLink ID="HlRequest" runat="server" Text="Request" />
                    <asp:HyperLink ID="HlRequestIntern" runat="server" Text="Request (test)" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:ButtonField CommandName="Select" Text="Resubmit" />
        </Columns>
    </asp:GridView>
    <h3>Communication errors</h3>
    <asp:GridView ID="DgCommunication" runat="server" AutoGenerateColumns="false" AllowSorting="true"
        OnRowDataBound="DgCommunication_RowDataBound" OnRowCommand="DgCommunication_RowCommand" OnSorting="DgCommunication_OnSorting">
        <Columns>
            <asp:BoundField DataField="TimeStamp" HeaderText="Time" SortExpression="TimeStamp" />
            <asp:BoundField DataField="BusinessArea" HeaderText="Business area" />
            <asp:BoundField DataField="Method" HeaderText="Method" />
            <asp:BoundField DataField="Error" HeaderText="Error" />
            <asp:TemplateField HeaderText="Request">
                <ItemTemplate>
                    <asp:HyperLink ID="HlRequest" runat="server" Text="Request" />
                    <asp:HyperLink ID="HlRequestIntern" runat="server" Text="Request (test)" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:ButtonField CommandName="Select" Text="Resubmit" />
        </Columns>
    </asp:GridView>
</asp:Content>
