<%@ Page Language="C#" MasterPageFile="~/Masterpage.master" Inherits="BusinessAreaDocumentation" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="LblBusinessArea" runat="server" /></h2>
    <p><asp:Label ID="LblBusinessAreaComments" runat="server" /></p>

    <h3>Methods</h3>
    <asp:GridView ID="DgMethods" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgMethods_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Method" />
            <asp:BoundField DataField="Comment" HeaderText="Comment" />
            <asp:TemplateField HeaderText="Arguments">
                <ItemTemplate>
                    <asp:GridView ID="GvArguments" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgArguments_RowDataBound">
                        <Columns>
                            <asp:BoundField DataField="Name" HeaderText="Argument" />
                            <asp:TemplateField HeaderText="Type">
                                <ItemTemplate><asp:Label ID="LblType" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Example request">
                <ItemTemplate><asp:Panel ID="LtrExample" runat="server" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <h3>Business objects</h3>
    <asp:GridView ID="DgBusinessObjects" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgBusinessObjects_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Business object" />
            <asp:TemplateField HeaderText="Fields">
                <ItemTemplate>
                    <asp:GridView ID="GvFields" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgFields_RowDataBound">
                        <Columns>
                            <asp:BoundField DataField="Name" HeaderText="Field" />
                            <asp:TemplateField HeaderText="Type">
                                <ItemTemplate><asp:Label ID="LblType" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Base domain">
                                <ItemTemplate><asp:Label ID="LblBaseDomain" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Domain">
                                <ItemTemplate><asp:Label ID="LblDomain" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Tag">
                                <ItemTemplate><asp:Label ID="LblTagName" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <h3>Business object sets</h3>
    <asp:GridView ID="DgBusinessObjectSets" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgBusinessObjectSet_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Set" />
            <asp:TemplateField HeaderText="Business object">
                <ItemTemplate><asp:Label ID="LblBusinessObject" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Main table">
                <ItemTemplate><asp:Label ID="LblTable" runat="server" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <h3>Compositions</h3>
    <asp:GridView ID="DgComposititions" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgComposititions_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Composition" />
            <asp:TemplateField HeaderText="Elements">
                <ItemTemplate>
                    <asp:GridView ID="GvElements" runat="server" AutoGenerateColumns="false" OnRowDataBound="DgElements_RowDataBound">
                        <Columns>
                            <asp:BoundField DataField="Name" HeaderText="Element" />
                            <asp:TemplateField HeaderText="Type">
                                <ItemTemplate><asp:Label ID="LblType" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
