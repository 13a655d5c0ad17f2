<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.NavBar" %>
<a id="lnkModuleUrl" runat="server"></a> &gt; <a id="lnkPageUrl" runat="server"></a>
<div id="dvButtonContainer" runat="server">
<button type="button" id="btnNavDisabled" runat="server" visible="false" disabled="disabled"></button>
<button type="button" id="btnNavAdd" runat="server" visible="false">Add</button>
<button type="button" id="btnNavEdit" runat="server" visible="false">Edit</button>
<button type="button" id="btnNavSave" runat="server" visible="false">Save</button>
<button type="button" id="btnNavApprove" runat="server" visible="false">Approve</button>
<button type="button" id="btnNavReject" runat="server" visible="false">Reject</button>
<button type="button" id="btnNavCancel" runat="server" visible="false">Cancel</button>
<button type="button" id="btnNavReset" runat="server" visible="false">Reset</button>
</div>
<asp:Button ID="btnNavBack" runat="server" Text="Back" Visible="false" OnClick="btnNavBack_Click" />
<input type="hidden" id="hidNavBackUrl" runat="server" />
<asp:Literal ID="litNavScript" runat="server" />
