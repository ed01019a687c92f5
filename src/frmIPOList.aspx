<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmIPOList.aspx.cs" Inherits="Admin_IPO_frmIPOList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>IPO List</title>
</head>
<body>
    <form id="frmIPOList" runat="server">
        <h1>IPO List</h1>
        <table>
            <tr>
                <td>Offer Type</td>
                <td><asp:DropDownList ID="ddlOfferType" runat="server">
                    <asp:ListItem Text="IPO" Value="1" />
                    <asp:ListItem Text="FPO" Value="2" />
                </asp:DropDownList></td>
                <td>IPO Type</td>
                <td><asp:DropDownList ID="ddlIPOType" runat="server" /></td>
            </tr>
            <tr>
                <td>IPO Code</td>
                <td><input type="text" id="txtIPOCode" runat="server" /></td>
                <td>IPO Name</td>
                <td><input type="text" id="txtIPOName" runat="server" /></td>
            </tr>
            <tr>
                <td>From Date (dd/MM/yyyy)</td>
                <td><asp:TextBox ID="txtFromDate" runat="server" /></td>
                <td>To Date (dd/MM/yyyy)</td>
                <td><asp:TextBox ID="txtToDate" runat="server" />
                    <asp:CustomValidator ID="cvDateValidator" runat="server" Display="None" OnServerValidate="cvDateValidator_ServerValidate" /></td>
            </tr>
        </table>
        <p>
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:Button ID="btnCurrIPO" runat="server" Text="Current IPO" CausesValidation="false" OnClick="btnCurrIPO_Click" />
            <asp:Button ID="btnPastIPO" runat="server" Text="Past IPO" CausesValidation="false" OnClick="btnPastIPO_Click" />
            <asp:Button ID="btnForthComingIPO" runat="server" Text="Forthcoming IPO" CausesValidation="false" OnClick="btnForthComingIPO_Click" />
            <asp:Button ID="btnViewAll" runat="server" Text="View All" CausesValidation="false" OnClick="btnViewAll_Click" />
            <asp:Button ID="btnAdd" runat="server" Text="Add" CausesValidation="false" OnClick="btnAdd_Click" />
            <asp:ImageButton ID="imgExcel" runat="server" AlternateText="Export to Excel" CausesValidation="false" OnClick="imgExcel_Click" />
        </p>
        <asp:GridView ID="grdIPOList" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            DataKeyNames="sIPOCode,nOfferType" EmptyDataText="No IPO found."
            OnRowDataBound="grdIPOList_RowDataBound" OnRowCreated="grdIPOList_RowCreated" OnRowCommand="grdIPOList_RowCommand"
            OnRowEditing="grdIPOList_RowEditing" OnPageIndexChanging="grdIPOList_PageIndexChanging">
            <Columns>
                <asp:TemplateField HeaderText="Apply">
                    <ItemTemplate><asp:LinkButton ID="lnkApply" runat="server" CausesValidation="false" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Edit">
                    <ItemTemplate><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CausesValidation="false" /></ItemTemplate>
                </asp:TemplateField>
                <asp:HyperLinkField DataTextField="sIPOCode" HeaderText="IPOCode" ItemStyle-CssClass="text" />
                <asp:BoundField DataField="sIPOName" HeaderText="IPOName" />
                <asp:TemplateField HeaderText="IPOName">
                    <ItemTemplate><asp:LinkButton ID="lnkView" runat="server" CommandName="View" CausesValidation="false" /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="nOfferType" HeaderText="OfferType" />
                <asp:BoundField DataField="dtStart" HeaderText="StartDate" />
                <asp:BoundField DataField="dtEnd" HeaderText="EndDate" />
                <asp:BoundField DataField="nIssueMode" HeaderText="IssueMode" />
                <asp:BoundField DataField="nPriceLow" HeaderText="PriceLow" />
                <asp:BoundField DataField="nPriceHigh" HeaderText="PriceHigh" />
                <asp:BoundField DataField="nMinBidQty" HeaderText="MinBidQty" />
                <asp:BoundField DataField="nStatus" HeaderText="Status" />
                <asp:BoundField DataField="nIPOType" HeaderText="IPOType" />
                <asp:BoundField DataField="sWebAddress" HeaderText="WebAddress" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
