<%@ Page ClientIDMode="Static" Title="View Claim" Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Lorrerex.Solution.Claim.Web.m.ClaimView" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:HiddenField ID="hidRejectReason" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Search" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'search'}&quot;); return false;" />
<asp:LinkButton ID="btnApply" runat="server" Text="Apply" Visible="false" />
<asp:LinkButton ID="btnView" runat="server" Text="View" />
<div id="divEmployee" runat="server" visible="false"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /></div>
<asp:Label ID="lblClaimCode" runat="server" Text="Claim" /> <asp:DropDownList ID="ddlClaimCode" runat="server" />
<asp:Label ID="lblPeriodYear" runat="server" Text="Year" /> <asp:DropDownList ID="ddlPeriodYear" runat="server" />
<asp:Label ID="lbltSatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Label ID="lblPending" runat="server" />
<asp:ListView ID="lvClaim" runat="server" DataKeyNames="CLAIM_APPROVED,STATUS,EMPCODE,MEDICAL_CODE,EMP_NAME,CLAIM_TYPE" OnItemDataBound="lvClaim_ItemDataBound">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr>
<td><asp:CheckBox ID="chkRow" runat="server" /></td>
<td><asp:HyperLink ID="hplItem" runat="server"><asp:Label ID="lblTransNo" runat="server" Text='<%# Eval("TRANS_NO") %>' /></asp:HyperLink></td>
<td><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMPCODE") %>' /> <%# Eval("EMP_NAME") %></td>
<td><%# Eval("CLAIM_TYPE") %></td>
</tr></ItemTemplate>
</asp:ListView>
<asp:LinkButton ID="btnEdit" runat="server" Text="Edit" Visible="false" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'edit'}&quot;); return false;" />
<asp:LinkButton ID="btnSubmit" runat="server" Text="Submit" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'submit'}&quot;); return false;" />
<asp:LinkButton ID="btnReject" runat="server" Text="Reject" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;" />
<div id="divRejectReason" style="display:none"><asp:TextBox ID="txtRejectReason" runat="server" TextMode="MultiLine" />
<a href="#" onclick="document.getElementById('hidRejectReason').value = document.getElementById('txtRejectReason').value; __doPostBack('btnAction', &quot;{'Action':'confirm'}&quot;); return false;">Confirm</a></div>
<script>function PromptRejectReason() { document.getElementById('divRejectReason').style.display = ''; }</script>
<asp:LinkButton ID="btnDelete" runat="server" Text="Delete" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'delete'}&quot;); return false;" />
</asp:Content>
