<%@ Page ClientIDMode="Static" Title="Approve Claim" Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Lorrerex.Solution.Claim.Web.m.ClaimApprove" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:HiddenField ID="hidRejectReason" runat="server" />
<asp:HiddenField ID="hidEmpNos" runat="server" />
<asp:HiddenField ID="hidTransNos" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Search" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'search'}&quot;); return false;" />
<asp:LinkButton ID="btnApply" runat="server" Text="Apply" Visible="false" />
<asp:LinkButton ID="btnView" runat="server" Text="View" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:DropDownList ID="ddlClaimCode" runat="server" />
<asp:Label ID="lblPending" runat="server" />
<asp:ListView ID="lvClaim" runat="server" DataKeyNames="CLAIM_APPROVED,STATUS,EMP_NO,CLAIM_CODE,EMP_NAME,CLAIM_TYPE" OnItemDataBound="lvClaim_ItemDataBound">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr>
<td><asp:CheckBox ID="chkRow" runat="server" /></td>
<td><asp:HyperLink ID="hplItem" runat="server"><asp:Label ID="lblTransNo" runat="server" Text='<%# Eval("TRANS_NO") %>' /></asp:HyperLink></td>
<td><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /> <%# Eval("EMP_NAME") %></td>
<td><%# Eval("CLAIM_TYPE") %></td>
</tr></ItemTemplate>
</asp:ListView>
<asp:LinkButton ID="btnEdit" runat="server" Text="Edit" Visible="false" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'edit'}&quot;); return false;" />
<a href="#" onclick="__doPostBack('btnAction', &quot;{'Action':'approve'}&quot;); return false;">Approve</a>
<a href="#" onclick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;">Reject</a>
<div id="divRejectReason" style="display:none"><asp:TextBox ID="txtRejectReason" runat="server" TextMode="MultiLine" />
<a href="#" onclick="document.getElementById('hidRejectReason').value = document.getElementById('txtRejectReason').value; __doPostBack('btnAction', &quot;{'Action':'confirm'}&quot;); return false;">Confirm</a></div>
<script>function PromptRejectReason() { document.getElementById('divRejectReason').style.display = ''; }</script>
</asp:Content>
