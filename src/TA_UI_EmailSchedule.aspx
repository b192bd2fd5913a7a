<%@ Page Language="C#" AutoEventWireup="true" CodeFile="TA_UI_EmailSchedule.aspx.cs" Inherits="Master_TA_UI_EmailSchedule" %>
<!DOCTYPE html>
<script runat="server">
    // The lists of days (with the English names that SelectDropDownItem reads) and of dates.
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        for (int i = 1; i <= 31; i++)
        {
            foreach (DropDownList ddl in new DropDownList[] { ddlDateToSend, ddlDateFrom, ddlDateTo })
            {
                ddl.Items.Add(i.ToString());
            }
            foreach (DropDownList ddl in new DropDownList[] { ddlDayToSend, ddlDayFrom, ddlDayTo })
            {
                if (i <= 7) ddl.Items.Add(new ListItem(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.DayNames[i - 1], i.ToString()));
            }
        }
    }
</script>
<html>
<head runat="server">
    <title>Email Schedule</title>
    <script type="text/javascript">
        var alertMessages = [];
        function el(id) { return document.getElementById(id); }
        // The messages of the client check before Save: report, name, filters, time, To, subject, day to, and the confirm.
        function SetAlertMessages(reportName, scheduleName, filters, timeToSend, toMailIds, subject, dayTo, sureToSave) {
            alertMessages = [reportName, scheduleName, filters, timeToSend, toMailIds, subject, dayTo, sureToSave];
        }
        function ValidateSave() {
            var others = el('rbtnOthers').checked;
            var missing = [el('ddlReportName').value == '0', el('txtScheduleName').value.trim() == '',
                el('hdnFilters').value == '' && !el('rbtnReportingTo').checked,
                el(others ? 'txtTimeToSend' : 'txtTimeToSendEmp').value.trim() == '', others && el('txtToemailID').value.trim() == '',
                el('txtSubject').value.trim() == '', el('rbWeekly').checked && el('ddlDayTo').value == ''];
            for (var i = 0; i < missing.length; i++) {
                if (missing[i]) { alert(alertMessages[i]); return false; }
            }
            return confirm(alertMessages[7]);
        }
        // The template box is a textarea, which has no maxlength of its own here.
        function MaxLengthh(message) {
            var editor = el('editor'), max = 4000;
            editor.onkeypress = function () {
                if (editor.value.length >= max) { alert(message + max); return false; }
            };
        }
        // Login required applies to a mail that sends a link.
        function SetAuthentication() {
            el('trLogin').style.display = el('rbLink').checked ? '' : 'none';
        }
        function SetFrequency() {
            el('trDaily').style.display = el('rbDaily').checked ? '' : 'none';
            el('trWeekly').style.display = el('rbWeekly').checked ? '' : 'none';
            el('trMonthly').style.display = el('rbMonthly').checked ? '' : 'none';
        }
        // Typed To addresses and their time box are for Others; employees and managers come from the grid.
        function EnableDisableToAndCC() {
            var others = el('rbtnOthers').checked;
            el('txtToemailID').readOnly = !others;
            if (!others) el('txtToemailID').value = '';
            el('txtTimeToSend').style.display = others ? '' : 'none';
            el('txtTimeToSendEmp').style.display = others ? 'none' : '';
            el('divgrid').style.display = others ? 'none' : '';
        }
        function openURL(url) {
            window.open(url, 'ReportFilters', 'width=700,height=500,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="lbl_EmailSchedule" runat="server" /></h3>
    <asp:SiteMapPath ID="site" runat="server" />
    <table>
        <tr><td><asp:Label ID="lblScheduleName" runat="server" /> *</td><td><asp:TextBox ID="txtScheduleName" runat="server" MaxLength="100" /></td></tr>
        <tr><td><asp:Label ID="lblReportName" runat="server" /> *</td>
            <td><asp:DropDownList ID="ddlReportName" runat="server" />
                <asp:LinkButton ID="btnChooseFilters" runat="server" OnClick="btnChooseFilters_Click" />
                <asp:DropDownList ID="ddlFileType" runat="server"><asp:ListItem>PDF</asp:ListItem><asp:ListItem>Excel</asp:ListItem><asp:ListItem>Word</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td><asp:Label ID="lblFrequency" runat="server" /></td>
            <td><asp:RadioButton ID="rbDaily" runat="server" GroupName="Frequency" Checked="true" onclick="SetFrequency(1);" />
                <asp:RadioButton ID="rbWeekly" runat="server" GroupName="Frequency" onclick="SetFrequency(1);" />
                <asp:RadioButton ID="rbMonthly" runat="server" GroupName="Frequency" onclick="SetFrequency(1);" /></td></tr>
        <tr id="trDaily"><td><asp:Label ID="lblSample" runat="server" /></td><td><asp:Label ID="lbldailysamplevalue" runat="server" /></td></tr>
        <tr id="trWeekly" runat="server" style="display:none"><td><asp:Label ID="lblDayToSend" runat="server" /></td>
            <td><asp:DropDownList ID="ddlDayToSend" runat="server" />
                <asp:Label ID="lblDayFrom" runat="server" /> <asp:DropDownList ID="ddlDayFrom" runat="server" OnSelectedIndexChanged="ddlDayFrom_SelectedIndexChanged" />
                <asp:Label ID="lblDayTo" runat="server" /> <asp:DropDownList ID="ddlDayTo" runat="server" OnSelectedIndexChanged="ddlDayTo_SelectedIndexChanged" /></td></tr>
        <tr id="trMonthly" runat="server" style="display:none"><td><asp:Label ID="lblDateToSend" runat="server" /></td>
            <td><asp:DropDownList ID="ddlDateToSend" runat="server" />
                <asp:Label ID="lblDateFrom" runat="server" /> <asp:DropDownList ID="ddlDateFrom" runat="server" />
                <asp:Label ID="lblDateTo" runat="server" /> <asp:DropDownList ID="ddlDateTo" runat="server" /> <asp:Label ID="Label3" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblTimeToSend" runat="server" /> *</td>
            <td><asp:TextBox ID="txtTimeToSend" runat="server" MaxLength="5" /><asp:TextBox ID="txtTimeToSendEmp" runat="server" MaxLength="5" style="display:none" /> (hh:mm)</td></tr>
        <tr><td></td><td>
            <div id="divTowhom" runat="server">
                <asp:RadioButton ID="rbtnOthers" runat="server" GroupName="ToWhom" Text="Others" Checked="true" onclick="EnableDisableToAndCC();" />
                <asp:RadioButton ID="rbtnEmployee" runat="server" GroupName="ToWhom" Text="Employee" AutoPostBack="true" OnCheckedChanged="rbtnEmployee_CheckedChanged" />
                <asp:RadioButton ID="rbtnReportingTo" runat="server" GroupName="ToWhom" Text="Reporting To" AutoPostBack="true" OnCheckedChanged="rbtnReportingToEmployee_CheckedChanged" />
            </div>
            <div id="divTimeOption" runat="server" style="display:none">
                <asp:DropDownList ID="ddlTimeOption" runat="server">
                    <asp:ListItem Value="1">At the time to send</asp:ListItem><asp:ListItem Value="2">Before shift start</asp:ListItem>
                    <asp:ListItem Value="3">After shift start</asp:ListItem><asp:ListItem Value="4">Before shift end</asp:ListItem>
                    <asp:ListItem Value="5">After shift end</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="divgrid" runat="server" style="display:none">
                <asp:Label ID="lblSelectEmployee" runat="server" />
                <asp:GridView ID="grv_EmpDetails" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                    OnPageIndexChanging="grv_EmpDetails_PageIndexChanging" OnRowDataBound="grv_EmpDetails_RowDataBound">
                    <Columns>
                        <asp:TemplateField>
                            <HeaderTemplate><asp:CheckBox ID="checkall" runat="server" AutoPostBack="true" OnCheckedChanged="grv_CheckAll_CheckedChanged" /></HeaderTemplate>
                            <ItemTemplate><asp:CheckBox ID="deletethis" runat="server" AutoPostBack="true" OnCheckedChanged="grv_Check_CheckedChanged" /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lbl_EmpId" runat="server" Text='<%# Eval("Employee_Code_Id") %>' /></ItemTemplate></asp:TemplateField>
                        <asp:BoundField DataField="Employee_Name" HeaderText="Name" />
                        <asp:TemplateField HeaderText="Email"><ItemTemplate><asp:Label ID="lblEmailId" runat="server" Text='<%# Eval("EmailId") %>' /></ItemTemplate></asp:TemplateField>
                        <asp:TemplateField><ItemTemplate><asp:Label ID="lblflag" runat="server" Visible="false" Text='<%# Eval("emailScheduler_flag") %>' /></ItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </div></td></tr>
        <tr><td><asp:Label ID="lblApprovalTO" runat="server" /></td><td><asp:TextBox ID="txtToemailID" runat="server" Width="400" /> <asp:Button ID="btnApprovalTO" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblApprovalCC" runat="server" /></td><td><asp:TextBox ID="txtCCemailID" runat="server" Width="400" /> <asp:Button ID="btnApprovalCC" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblEmailSendType" runat="server" /></td>
            <td><asp:RadioButton ID="rbAttachment" runat="server" GroupName="SendType" onclick="SetAuthentication();" />
                <asp:RadioButton ID="rbLink" runat="server" GroupName="SendType" Checked="true" onclick="SetAuthentication();" /></td></tr>
        <tr id="trLogin"><td><asp:Label ID="lblLoginRequired" runat="server" /></td>
            <td><asp:RadioButton ID="rbYes" runat="server" GroupName="Login" /><asp:RadioButton ID="rbNo" runat="server" GroupName="Login" Checked="true" /></td></tr>
        <tr><td><asp:Label ID="lblSubject" runat="server" /> *</td><td><asp:TextBox ID="txtSubject" runat="server" MaxLength="200" Width="400" /></td></tr>
        <tr><td><asp:Label ID="lblEmailTemplate" runat="server" /></td><td><asp:TextBox ID="editor" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
    </table>
    <asp:HiddenField ID="hdnFilters" runat="server" /><asp:HiddenField ID="hdnReportType" runat="server" />
    <asp:HiddenField ID="hdnCompanyId" runat="server" /><asp:HiddenField ID="hiddenTime" runat="server" />
    <asp:LinkButton ID="btnSave" runat="server" OnClick="btnSave_Click" OnClientClick="return ValidateSave();" />
    <asp:LinkButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
    <asp:LinkButton ID="btn_Delete" runat="server" />
    <p>* <asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
    <script type="text/javascript">EnableDisableToAndCC(); SetFrequency();</script>
</form>
</body>
</html>
