<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Solution</title>
    <script type="text/javascript">
        // The top menu's behaviour (its scripts are not in the code): a module's anchor shows or hides its
        // panel, and a menu item opens its page (rel) in the Main frame.
        var jkmegamenu = { definemenu: function (anchorId, menuId) {
            var anchor = document.getElementById(anchorId), menu = document.getElementById(menuId);
            menu.style.display = 'none';
            anchor.onclick = function () { menu.style.display = menu.style.display == 'none' ? 'block' : 'none'; };
        } };
        function ProcessLinkGoTo(url, target) { document.getElementsByName(target)[0].src = url; }
        // ChangePeriod.aspx (in the Main frame) calls it after changing the session's period: the header's update panel
        // posts back, where BaseIndex shows the period (lblLoginPeriod).
        function ChangePeriod() { __doPostBack('UpdatePanel1', ''); }
        document.onclick = function (e) {
            var item = e.target;
            if (item.id && item.id.indexOf('nav-menu-item_') == 0) ProcessLinkGoTo(item.getAttribute('rel'), 'Main');
        };
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <table id="tblHeader" runat="server">
            <tr>
                <td><a id="idLogoLink" runat="server" href="#"><asp:Image ID="imgLogo" runat="server" AlternateText="Solution" ImageUrl="~/Images/logo.gif" /></a></td>
                <td>
                    <asp:ImageButton ID="ibtnSetting" runat="server" AlternateText="Setting" />
                    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                        <ContentTemplate>
                            <asp:Label ID="lblUser" runat="server" />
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
