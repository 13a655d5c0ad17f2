<%@ Page ClientIDMode="Static" Title="Claim Detail" Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Lorrerex.Solution.Claim.Web.m.ClaimDetail" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:HiddenField ID="hidRejectReason" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Refresh" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'refresh'}&quot;); return false;" />
<asp:LinkButton ID="btnApply" runat="server" Text="Apply" Visible="false" />
<asp:LinkButton ID="btnView" runat="server" Text="View" />
<div id="divEntitlementTitle" runat="server">Entitlement</div>
<div id="divEntitlement" runat="server">
<asp:ListView ID="lvEntitlement" runat="server">
<LayoutTemplate><table><tr><th>Claim</th><th>Entitlement</th><th>YTD Used</th><th>Pending</th><th>Balance</th></tr><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("[Claim Description]") %></td><td><%# Eval("[Entitlement]", "{0:#,##0.00}") %></td><td><%# Eval("[YTD Used]", "{0:#,##0.00}") %></td><td><%# Eval("[Pending]", "{0:#,##0.00}") %></td><td><%# Eval("[Balance]", "{0:#,##0.00}") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:ListView ID="lvSubEntitlement" runat="server">
<LayoutTemplate><table><tr><th>Sub Claim</th><th>Entitlement</th><th>Used</th><th>Balance</th></tr><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("[Sub Claim Description]") %></td><td><%# Eval("[Entitlement]", "{0:#,##0.00}") %></td><td><%# Eval("[Used]", "{0:#,##0.00}") %></td><td><%# Eval("[Balance]", "{0:#,##0.00}") %></td></tr></ItemTemplate>
</asp:ListView>
</div>
<asp:ListView ID="lvClaim" runat="server" OnItemDataBound="lvClaim_ItemDataBound">
<LayoutTemplate><div id="itemPlaceholder" runat="server"></div></LayoutTemplate>
<ItemTemplate><div>
<asp:ListView ID="lvDetail" runat="server" OnItemDataBound="lvDetail_OnItemDataBound">
<LayoutTemplate><dl><dt id="itemPlaceholder" runat="server"></dt></dl></LayoutTemplate>
<ItemTemplate><dt><%# Eval("ColumnName") %></dt><dd><asp:Literal ID="litValue" runat="server" /></dd></ItemTemplate>
</asp:ListView>
<asp:ListView ID="lvStatus" runat="server" OnItemDataBound="lvStatus_OnItemDataBound">
<LayoutTemplate><ul><li id="itemPlaceholder" runat="server"></li></ul></LayoutTemplate>
<ItemTemplate><li><asp:Label ID="lblLevel" runat="server" /> <asp:Label ID="lblSupervisor" runat="server" /> <asp:Label ID="lblDate" runat="server" /> <asp:Label ID="lblStatus" runat="server" /></li></ItemTemplate>
</asp:ListView>
</div></ItemTemplate>
</asp:ListView>
<div id="divMailTitle" runat="server">Mail</div>
<div id="divMail" runat="server">
<asp:ListView ID="lvMail" runat="server">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("Date", "{0:dd/MM/yyyy}") %></td><td><%# Eval("To") %></td><td><%# Eval("Subject") %></td><td><%# Eval("Status") %></td></tr></ItemTemplate>
</asp:ListView>
</div>
<asp:LinkButton ID="btnEdit" runat="server" Text="Edit" Visible="false" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'edit'}&quot;); return false;" />
<button id="btnConfirmDelete" runat="server" type="button" onclick="if (confirm('Are you sure you want to delete?')) document.getElementById('btnDelete').click();">Delete</button>
<asp:LinkButton ID="btnSubmit" runat="server" Text="Submit" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'submit'}&quot;); return false;" />
<asp:LinkButton ID="btnApprove" runat="server" Text="Approve" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'approve'}&quot;); return false;" />
<asp:LinkButton ID="btnReject" runat="server" Text="Reject" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;" />
<asp:LinkButton ID="btnRejectApproved" runat="server" Text="Reject Approved" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;" />
<div id="divRejectReason" style="display:none"><asp:TextBox ID="txtRejectReason" runat="server" TextMode="MultiLine" />
<a href="#" onclick="document.getElementById('hidRejectReason').value = document.getElementById('txtRejectReason').value; __doPostBack('btnAction', &quot;{'Action':'confirm'}&quot;); return false;">Confirm</a></div>
<script>function PromptRejectReason() { document.getElementById('divRejectReason').style.display = ''; }</script>
<asp:LinkButton ID="btnDelete" runat="server" Text="" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'delete'}&quot;); return false;" />
</asp:Content>
