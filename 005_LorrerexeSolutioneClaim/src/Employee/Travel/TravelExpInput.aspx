<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelExpInput" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<script type="text/javascript" src="../../../js/jquery.blockUI.js"></script>
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Travel Expenses" />
<input type="hidden" id="hidValue" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<div id="accordion" runat="server"></div>
Travel Request <asp:DropDownList ID="ddlTravelReq" runat="server" OnSelectedIndexChanged="ddlTravelReq_SelectedIndexChanged" AutoPostBack="true" />
or Trans No <asp:TextBox ID="txtSearchTrvReq" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<table id="tblTravelRequestDetail" runat="server"><tr><td>
<asp:GridView ID="gvTravel" runat="server" OnRowDataBound="gvTravel_RowDataBound" AutoGenerateColumns="false"><Columns>
<asp:BoundField DataField="TRANS_NO" HeaderText="Travel Request" />
<asp:BoundField DataField="DEPARTURE_FROM" HeaderText="From" />
<asp:BoundField DataField="DESTINATION" HeaderText="Destination" />
<asp:BoundField DataField="START_DATE" HeaderText="Start Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="END_DATE" HeaderText="End Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="REMARK" HeaderText="Purpose" />
</Columns></asp:GridView>
<lx:TSButton ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<asp:PlaceHolder ID="phTravelRequestDetail" runat="server" /></td></tr></table>
<div id="divInput" runat="server" visible="false">
<div id="spMultiple1" runat="server" visible="false">Other expense claims of this travel request:</div>
<div id="spMultiple2" runat="server" visible="false"></div>
<div id="lblMultipleTrvExpNo" runat="server"></div>
Trans No <asp:Label ID="lblTransNo" runat="server" />
<ec:VStyleHolder ID="vExpenses" runat="server" />
Total <asp:Label ID="lblTotal" runat="server" /></div>
<div id="divButton" runat="server" visible="false">
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
<lx:TSButton ID="btnSaveExpenses" runat="server" Text="Save Expenses" OnClick="btnSaveExpenses_Click" />
<lx:TSButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" /></div>
<asp:Button ID="btnAddRowData" runat="server" Text="Add" OnClick="btnAddRowData_Click" style="display:none" />
<div id="divReason" style="display:none"><table><tr id="Tr1" runat="server"><td>Reason for amendment</td></tr></table>
<asp:TextBox ID="txtReason" runat="server" />
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClientClick="document.getElementById('btnSaveExpenses').click(); return false;" />
<lx:TSButton ID="btnClose" runat="server" Text="Close" OnClientClick="document.getElementById('divReason').style.display = 'none'; return false;" /></div>
</form>
</body>
</html>
