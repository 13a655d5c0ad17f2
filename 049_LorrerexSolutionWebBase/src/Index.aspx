<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Solution</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <table id="tblHeader" runat="server">
            <tr>
                <td><a id="idLogoLink" runat="server" href="#"><asp:Image ID="imgLogo" runat="server" AlternateText="Solution" /></a></td>
                <td>
                    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                        <ContentTemplate>
                            <asp:Label ID="lblUser" runat="server" />
                            <asp:ImageButton ID="ibtnSetting" runat="server" AlternateText="Setting" />
                            <asp:Label ID="lblDateTime" runat="server" />
                            <asp:Label ID="lblCompany" runat="server" />
                            <asp:Label ID="lblLoginPeriod" runat="server" />
                            <asp:Label ID="lblLoginCycle" runat="server" />
                            <asp:Label ID="lblLock" runat="server" />
                            <asp:LinkButton ID="btnLogout" runat="server" Text="Logout" OnClick="btnLogout_Click" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </td>
                <td>
                    <ul>
                        <li id="liSwitchCompany" runat="server" visible="false">
                            <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
                        </li>
                    </ul>
                    <div id="dvTemperature" runat="server"></div>
                    <div id="dvImag" runat="server"></div>
                </td>
            </tr>
        </table>
        <div id="divMobileTopHeader" runat="server" visible="false"><asp:Literal ID="litMobileMenu" runat="server" /></div>
        <asp:Literal ID="litMenu" runat="server" />
        <ul id="ulTabWindowNav" runat="server" visible="false"></ul>
        <iframe id="mainframe" name="Main" runat="server" style="border:0;width:100%;height:80vh"></iframe>
        <asp:Literal ID="ltMenuScript" runat="server" />
        <div id="dvWeatherRawData" runat="server" style="display:none"></div>
    </form>
</body>
</html>
