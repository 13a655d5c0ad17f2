<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" Inherits="Lorrerex.Solution.Web.m.Calendar" Title="Calendar" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
    <div id="trField1" runat="server"><asp:Label ID="lblField1" runat="server" /> <asp:DropDownList ID="ddlField1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlField1_SelectedIndexChanged" /></div>
    <div id="trField2" runat="server"><asp:Label ID="lblField2" runat="server" /> <asp:DropDownList ID="ddlField2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlField2_SelectedIndexChanged" /></div>
    <div id="trPeriod" runat="server">
        <asp:Button ID="btnPrevMonth" runat="server" Text="&lt;" OnClick="btnPrevMonth_Click" />
        <asp:DropDownList ID="ddlMonth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged">
            <asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem>
            <asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem>
        </asp:DropDownList>
        <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
        <asp:Button ID="btnNextMonth" runat="server" Text="&gt;" OnClick="btnNextMonth_Click" />
    </div>
    <div id="dataHeader" runat="server"></div>
    <div id="dataContainer" runat="server">
        <lw:CustomCalendar ID="dcCalendar" runat="server" />
    </div>
    <asp:GridView ID="GridView2" runat="server" Visible="false" OnRowDataBound="GridView2_RowDataBound" />
    <asp:HiddenField ID="hidDate" runat="server" /><asp:HiddenField ID="hidSelectedEmpNo" runat="server" />
</asp:Content>
