<%@ Page Language="C#" AutoEventWireup="true" CodeFile="TA_UI_EmailScheduleList.aspx.cs" Inherits="Master_TA_UI_EmailScheduleList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Email Schedules</title></head>
<body>
<form id="form1" runat="server">
    <h3>Email Schedules</h3>
    <asp:GridView ID="grvSchedules" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:HyperLinkField HeaderText="Schedule Name" DataTextField="ScheduleName" DataNavigateUrlFields="ScheduleId" DataNavigateUrlFormatString="TA_UI_EmailSchedule.aspx?ScheduleId={0}" />
            <asp:BoundField HeaderText="Report" DataField="ReportName" />
            <asp:BoundField HeaderText="Frequency" DataField="Frequency" />
            <asp:BoundField HeaderText="Time to send" DataField="TimeToSend" />
        </Columns>
    </asp:GridView>
    <p><a href="TA_UI_EmailSchedule.aspx">New schedule</a></p>
</form>
</body>
</html>
