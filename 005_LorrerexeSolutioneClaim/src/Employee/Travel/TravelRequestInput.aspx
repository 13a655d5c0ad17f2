<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelRequestInput" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<script type="text/javascript" src="../../../js/jquery.blockUI.js"></script>
<uc:ucPageNavigation ID="ucPageNavigation2" runat="server" />
<input type="hidden" id="hdnSubCode" runat="server" />
<input type="hidden" id="hidValue" runat="server" />
<div id="accordionHeader" runat="server"></div>
<ec:ClmHtmlTableControls ID="vHtmlControls" runat="server" />
<ec:VStyleHolder ID="vExpenses" runat="server" />
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
<asp:Button ID="btnAddRowData" runat="server" Text="Add" OnClick="btnAddRowData_Click" style="display:none" />
<lx:TSButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
<div id="divReason" style="display:none"><table><tr id="Tr1" runat="server"><td>Reason for amendment</td></tr></table>
<asp:TextBox ID="txtReason" runat="server" />
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="document.getElementById('btnSubmit').click(); return false;" />
<lx:TSButton ID="btnClose" runat="server" Text="Close" OnClientClick="document.getElementById('divReason').style.display = 'none'; return false;" /></div>
</form>
</body>
</html>
