/*
 * Drives the schedule page through a Browser client: it gets pages, posts controls with field
 * values, and reads alerts, fields and ticked boxes. It then checks the stored rows with
 * Browser.Db, whose @p0 takes the first argument. Each test starts from the seeded data: system
 * schedule 1, employees E001 to E012, and the managers E001 and E008. Each new schedule gets a
 * unique name so reruns don't collide. The reporting-to test adds staff rows and deletes them in a
 * finally block, so later tests still see the seeded lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EmailScheduleTests
{
    const string Page = "TA_UI_EmailSchedule.aspx";
    /// <summary>
    /// Posted as hdnFilters, standing in for what the filter page would leave behind, so saves pass
    /// the "Choose the filters" check.
    /// </summary>
    const string Filters = "@fromDat= Duration_From ,@ToDat= Duration_To ,@EmployeeId=,@shift=0,@Gender=Both,@ParentId=1";

    /// <summary>
    /// Appends 8 hex characters of a new Guid, for example "Weekly 3f2a9c1b", so a rerun never hits
    /// "Schedule name already exists."
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// Single() fails the test when the name matches no schedule or more than one.
    /// </summary>
    static string Id(string name) => Browser.Db("SELECT ScheduleId FROM EmailSchedule WHERE ScheduleName = @p0", name).Single();

    /// <summary>
    /// Ordering by Id gives insertion order, so addresses come back as the save wrote them, To
    /// before CC.
    /// </summary>
    static List<string> MailIds(string id) => Browser.Db("SELECT CONCAT(EmailType, ' ', Email_Id) FROM EmailScheduleMailIds WHERE ScheduleId = @p0 ORDER BY Id", id);

    // A schedule to typed addresses as a user fills it in after Choose Filters.
    static Dictionary<string, string> Others(string name) => new Dictionary<string, string>
    {
        ["txtScheduleName"] = name, ["ddlReportName"] = "40", ["hdnFilters"] = Filters, ["hdnReportType"] = "0", ["hdnCompanyId"] = "1",
        ["Frequency"] = "rbWeekly", ["ddlDayToSend"] = "2", ["ddlDayFrom"] = "1", ["ddlDayTo"] = "7", ["txtTimeToSend"] = "08:30",
        ["txtToemailID"] = "a@example.com;b@example.com", ["txtCCemailID"] = "c@example.com", ["txtSubject"] = "Weekly", ["editor"] = "Hello", ["SendType"] = "rbLink", ["Login"] = "rbYes",
    };

    static void AssertSaved(Browser b, string message)
    {
        // Exactly one alert must appear, and the page must redirect back to the list.
        Assert.Equal(new[] { message }, b.Alerts());
        Assert.Contains("location.replace('TA_UI_EmailScheduleList.aspx')", b.Html);
    }

    [Fact]
    public void NewSchedulePageShowsCaptionsTheGroupsReportsAndYesterday()
    {
        // INSERT IGNORE makes reruns no-ops once report 999 and its group row exist.
        Browser.Db("INSERT IGNORE INTO EmailReports VALUES (999, 'Report_Absent', 'stubs/ReportFilters.htm'); INSERT IGNORE INTO EmailReportUserGroups VALUES (999, 'Employee')");
        var b = new Browser();
        b.Get(Page);
        Assert.Equal("Schedule Name", b.Texts("lblScheduleName").Single());
        Assert.Equal("Choose Filters", b.Texts("btnChooseFilters").Single().Replace("&nbsp;", "").Trim());
        Assert.Contains(">Email Schedules</a>", b.Html);
        // Singleline lets .*? span the select's lines. Only options with numeric values are
        // captured, as value and text pairs.
        var options = Regex.Matches(Regex.Match(b.Html, "<select[^>]*ddlReportName.*?</select>", RegexOptions.Singleline).Value, "value=\"(\\d+)\">([^<]*)<");
        Assert.Equal("0 34 37 40 183 185", string.Join(" ", options.Select(o => o.Groups[1].Value)));
        Assert.Equal("--Select--|Absent Report|LateIN and EarlyOut Report|Attendance Report|Raw Data Report|Count factor Working days", string.Join("|", options.Select(o => o.Groups[2].Value)));
        // The daily sample shows yesterday's date in day/month/year form, taken from the clock
        // when the test runs.
        Assert.Equal(DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy"), b.Texts("lbldailysamplevalue").Single());
    }

    [Fact]
    public void SystemScheduleOpensFilledWithNameAndReportLocked()
    {
        var b = new Browser();
        b.Get(Page + "?ScheduleId=1");
        // The seeded system schedule opens with its name and report disabled, while the other
        // fields are filled from its rows.
        Assert.Contains("disabled=", b.Tag("txtScheduleName"));
        Assert.Contains("disabled=", b.Tag("ddlReportName"));
        Assert.Contains("value=\"System- Monthly Attendance Report\"", b.Tag("txtScheduleName"));
        Assert.Equal("rbMonthly", b.Field("Frequency"));
        Assert.Equal("31", b.Field("ddlDateTo"));
        Assert.Equal("rbAttachment", b.Field("SendType"));
        Assert.Equal("hr@example.com", b.Field("txtToemailID"));
        Assert.Equal("Monthly attendance", b.Field("txtSubject"));
    }

    [Fact]
    public void SaveToTypedAddressesThenReopenFromTheList()
    {
        var b = new Browser();
        string name = Unique("Weekly");
        b.Get(Page);
        b.Post("btnSave", Others(name));
        AssertSaved(b, "Email schedule saved successfully.");
        string id = Id(name);
        // The typed To string is split on ';' into one row per address, followed by the CC row.
        Assert.Equal(new[] { "To a@example.com", "To b@example.com", "CC c@example.com" }, MailIds(id));

        b.Get("TA_UI_EmailScheduleList.aspx");
        // Follows the list's link, so the list must render an anchor for this id with the name as
        // its text.
        b.Get(Regex.Match(b.Html, "href=\"(TA_UI_EmailSchedule.aspx\\?ScheduleId=" + id + ")\">" + name + "<").Groups[1].Value);
        var form = b.Fields();
        // Every posted field has to come back unchanged when the schedule is reopened.
        foreach (var field in Others(name)) Assert.Equal(field.Value, form[field.Key]);
    }

    [Fact]
    public void UpdateReplacesTheAddresses()
    {
        var b = new Browser();
        string name = Unique("Monthly");
        var fields = Others(name);
        fields["Frequency"] = "rbMonthly"; fields["ddlDateToSend"] = "2"; fields["ddlDateFrom"] = "1"; fields["ddlDateTo"] = "28";
        b.Get(Page);
        b.Post("btnSave", fields);
        string id = Id(name);

        b.Get(Page + "?ScheduleId=" + id);
        Assert.Equal(new[] { "rbMonthly", "2", "1", "28" }, new[] { b.Field("Frequency"), b.Field("ddlDateToSend"), b.Field("ddlDateFrom"), b.Field("ddlDateTo") });
        // Only the changed fields are given; the test relies on the other fields keeping the
        // values the reopened page rendered.
        b.Post("btnSave", new Dictionary<string, string> { ["txtToemailID"] = "z@example.com", ["txtCCemailID"] = "", ["txtSubject"] = "Changed" });
        AssertSaved(b, "Email schedule updated successfully.");
        // The old To and CC rows are gone, and an empty CC field stores no CC row.
        Assert.Equal(new[] { "To z@example.com" }, MailIds(id));
        Assert.Equal("Changed", Browser.Db("SELECT Subject FROM EmailTemplate WHERE ScheduleId = @p0", id).Single());
    }

    [Fact]
    public void SaveRefusesWithItsMessageAndStoresNothing()
    {
        // Each case breaks one field of an otherwise valid schedule and expects that field's
        // message.
        var cases = new (string message, string field, string value)[]
        {
            ("Enter the schedule name.", "txtScheduleName", " "),
            ("Choose the filters of the report.", "hdnFilters", ""),
            ("Enter the time to send.", "txtTimeToSend", ""),
            ("Enter valid email ids in To mail ids.", "txtToemailID", "a@example.com;not an address"),
            ("Enter valid email ids in CC mail ids.", "txtCCemailID", "c@example"),
            ("Schedule name already exists.", "txtScheduleName", "System- Monthly Attendance Report"),
        };
        foreach (var (message, field, value) in cases)
        {
            var b = new Browser();
            string name = Unique("Refused");
            var fields = Others(name);
            // The CC case also empties To, so the CC message has to appear even without To
            // addresses.
            if (field == "txtCCemailID") fields["txtToemailID"] = "";
            fields[field] = value;
            b.Get(Page);
            b.Post("btnSave", fields);
            Assert.Equal(new[] { message }, b.Alerts());
            // A refused save must write nothing under its unique name.
            Assert.Empty(Browser.Db("SELECT 1 FROM EmailSchedule WHERE ScheduleName = @p0", name));
        }
        // The duplicate-name case must not have added a second system schedule.
        Assert.Single(Browser.Db("SELECT 1 FROM EmailSchedule WHERE ScheduleName LIKE 'System- Monthly Attendance%'"));
    }

    [Fact]
    public void SendToChosenEmployees()
    {
        var b = new Browser();
        string name = Unique("Employees");
        b.Get(Page);
        b.Post("rbtnEmployee", new Dictionary<string, string> { ["ToWhom"] = "rbtnEmployee" });
        // With ten rows per page, the first page lists E001 to E010 and the second page holds E011
        // and E012.
        Assert.Equal("E001 E002 E003 E004 E005 E006 E007 E008 E009 E010", string.Join(" ", b.Texts("lbl_EmpId")));
        // The fifth row's box is disabled, so it cannot be ticked.
        Assert.Contains("disabled=", b.RowBoxes()[4]);
        var fields = Others(name);
        // Employee mode takes its time from txtTimeToSendEmp and ddlTimeOption, so the
        // typed-address fields are dropped.
        fields.Remove("txtToemailID"); fields.Remove("txtTimeToSend"); fields.Remove("Frequency");
        fields["ToWhom"] = "rbtnEmployee"; fields["txtTimeToSendEmp"] = "09:00"; fields["ddlTimeOption"] = "3";
        b.Post("btnSave", fields);
        // Saving with no employee ticked is refused.
        Assert.Equal(new[] { "Select any one employee in the listview" }, b.Alerts());

        var boxes = b.RowBoxes().Select(t => Regex.Match(t, "name=\"([^\"]*)\"").Groups[1].Value).ToList();
        b.Post(boxes[0], new Dictionary<string, string> { [boxes[0]] = "on" });
        b.Post(boxes[2], new Dictionary<string, string> { [boxes[2]] = "on" });
        b.Post("grv_EmpDetails", null, "Page$2");
        Assert.Equal("E011 E012", string.Join(" ", b.Texts("lbl_EmpId")));
        b.Post("grv_EmpDetails", null, "Page$1");
        // Ticks made on page one survive paging away and back.
        Assert.Equal(new[] { boxes[0], boxes[2] }, b.Ticked());
        b.Post("btnSave", fields);
        AssertSaved(b, "Email schedule saved successfully.");
        string id = Id(name);
        // The To rows are the ticked employees' addresses in row order, and the typed CC address
        // is kept.
        Assert.Equal(new[] { "To asha@example.com", "To chen@example.com", "CC c@example.com" }, MailIds(id));

        b.Get(Page + "?ScheduleId=" + id);
        // The schedule reopens with Daily frequency even though none was posted.
        Assert.Equal(new[] { "rbtnEmployee", "rbDaily", "3", "09:00" }, new[] { b.Field("ToWhom"), b.Field("Frequency"), b.Field("ddlTimeOption"), b.Field("txtTimeToSendEmp") });
        Assert.Equal(new[] { boxes[0], boxes[2] }, b.Ticked());

        b.Post("btnSave", new Dictionary<string, string> { ["ToWhom"] = "rbtnOthers", ["txtToemailID"] = "o@example.com", ["txtTimeToSend"] = "07:00" });
        AssertSaved(b, "Email schedule updated successfully.");
        // Switching back to typed addresses removes the stored employees and replaces the To rows,
        // while the CC loaded on the form stays.
        Assert.Empty(Browser.Db("SELECT 1 FROM EmailScheduleEmployees WHERE ScheduleId = @p0", id));
        Assert.Equal(new[] { "To o@example.com", "CC c@example.com" }, MailIds(id));
    }

    [Fact]
    public void CheckAllTicksEveryEmployeeWithAnAddress()
    {
        var b = new Browser();
        string name = Unique("All employees");
        b.Get(Page);
        b.Post("rbtnEmployee", new Dictionary<string, string> { ["ToWhom"] = "rbtnEmployee" });
        // Finds the header box, whose name ends in checkall.
        string checkAll = Regex.Match(b.Html, "name=\"([^\"]*checkall)\"").Groups[1].Value;
        b.Post(checkAll, new Dictionary<string, string> { [checkAll] = "on" });
        // Nine rows are ticked: ten rows on the page minus the disabled one.
        Assert.Equal(9, b.Ticked().Count);
        var fields = Others(name);
        fields["ToWhom"] = "rbtnEmployee"; fields["txtToemailID"] = ""; fields["txtCCemailID"] = ""; fields["txtTimeToSendEmp"] = "09:00";
        b.Post("btnSave", fields);
        AssertSaved(b, "Email schedule saved successfully.");
        // Check-all counts across pages: the twelve employees minus the one without an address
        // give eleven To rows, and no CC rows.
        Assert.Equal(11, MailIds(Id(name)).Count);
    }

    [Fact]
    public void SendToReportingToManagers()
    {
        var b = new Browser();
        string name = Unique("Managers");
        b.Get(Page);
        b.Post("rbtnReportingTo", new Dictionary<string, string> { ["ToWhom"] = "rbtnReportingTo" });
        // Only employees someone reports to are listed, and the default CC addresses are filled
        // in.
        Assert.Equal("E001 E008", string.Join(" ", b.Texts("lbl_EmpId")));
        Assert.Equal("hr@example.com;payroll@example.com", b.Field("txtCCemailID"));
        var ticked = b.Ticked();
        // Both managers start ticked.
        Assert.Equal(2, ticked.Count);
        b.Post("btnSave", new Dictionary<string, string> { ["txtScheduleName"] = name, ["ddlReportName"] = "37", ["txtTimeToSendEmp"] = "10:00", ["txtSubject"] = "Team" });
        AssertSaved(b, "Email schedule saved successfully.");
        string id = Id(name);
        // The expected "True|1|5" is ToWhom, IsReportingTo and TimeSendOption, in that order.
        Assert.Equal("True|1|5", Browser.Db("SELECT ToWhom, IsReportingTo, TimeSendOption FROM EmailSchedule WHERE ScheduleId = @p0", id).Single());
        // In this mode the stored filters begin with the page's own @ParentId entry rather than
        // the posted hdnFilters.
        Assert.StartsWith("@ParentId=1,@MINExceptionHOURS=,", Browser.Db("SELECT Filters FROM EmailScheduleFilters WHERE ScheduleId = @p0", id).Single());
        Assert.Equal(new[] { "To asha@example.com", "To hugo@example.com", "CC hr@example.com", "CC payroll@example.com" }, MailIds(id));

        b.Get(Page + "?ScheduleId=" + id);
        Assert.Equal("rbtnReportingTo", b.Field("ToWhom"));
        // The reopened schedule shows the same ticks as when it was saved.
        Assert.Equal(ticked, b.Ticked());
        Assert.Equal("hr@example.com;payroll@example.com", b.Field("txtCCemailID"));

        // A reporting-to schedule stored without its managers: a manager can still be ticked.
        string bare = Unique("No managers");
        // The schedule has no ReportingToEmailIds rows, yet ticking a manager still works.
        Browser.Db("INSERT INTO EmailSchedule (ScheduleName, ReportId, Frequency, TimeToSend, ToWhom, TimeSendOption, IsReportingTo) VALUES (@p0, 37, 'Daily', '10:00', 1, 5, 1)", bare);
        b.Get(Page + "?ScheduleId=" + Id(bare));
        string box = Regex.Match(b.RowBoxes()[0], "name=\"([^\"]*)\"").Groups[1].Value;
        b.Post(box, new Dictionary<string, string> { [box] = "on" });
        Assert.Contains(box, b.Ticked());

        // Managers over two pages: the second page shows the rest.
        Browser.Db("INSERT INTO Employees VALUES " + string.Join(",", new[] { 2, 3, 4, 5, 6, 7, 9, 10, 11 }.Select(m => $"({100 + m}, 'S{m}', 'Staff', '', 'Inactive', 'Male', {m})")));
        try
        {
            b.Get(Page);
            b.Post("rbtnReportingTo", new Dictionary<string, string> { ["ToWhom"] = "rbtnReportingTo" });
            b.Post("grv_EmpDetails", null, "Page$2");
            Assert.Equal("E011", string.Join(" ", b.Texts("lbl_EmpId")));
        }
        finally
        {
            // Removes the added staff so other tests see the seeded manager list again.
            Browser.Db("DELETE FROM Employees WHERE Employee_Id > 100");
        }
    }

    [Fact]
    public void ChooseFiltersOpensTheReportOrAsksForOne()
    {
        var b = new Browser();
        b.Get(Page);
        b.Post("btnChooseFilters");
        // Choosing filters before picking a report alerts instead of opening the filter page.
        Assert.Equal(new[] { "Select the report name first." }, b.Alerts());
        b.Post("btnChooseFilters", new Dictionary<string, string> { ["ddlReportName"] = "34" });
        Assert.Contains("openURL('stubs/ReportFilters.htm?Source=Email');", b.Html);
        b.Get(Page + "?ScheduleId=1");
        b.Post("btnChooseFilters");
        // For a stored schedule, its id is added to the report's filter URL.
        Assert.Contains("openURL('stubs/ReportFilters.htm?Source=Email&ScheduleId=1');", b.Html);
    }

    [Fact]
    public void BackGoesToTheListOfSchedules()
    {
        var b = new Browser();
        b.Get(Page);
        b.Post("btnBack");
        Assert.EndsWith("TA_UI_EmailScheduleList.aspx", b.Url);
        // The list links each schedule by id and also offers a plain link for a new schedule.
        Assert.Contains("href=\"TA_UI_EmailSchedule.aspx?ScheduleId=1\">System- Monthly Attendance Report<", b.Html);
        Assert.Contains("href=\"TA_UI_EmailSchedule.aspx\"", b.Html);
    }

    [Fact]
    public void EveryFunctionThePageScriptsCallIsDefined()
    {
        var b = new Browser();
        var called = new HashSet<string>();
        void Collect()
        {
            // Collects the names called at the start of inline scripts, in javascript: URLs and in
            // on-event attributes.
            foreach (Match call in Regex.Matches(b.Html, "(?:<script language='javascript'>|javascript:|on\\w+=\"(?:return )?)(\\w+)\\("))
                called.Add(call.Groups[1].Value);
            // Also collects the last call before each </script>.
            foreach (Match call in Regex.Matches(b.Html, ";(\\w+)\\([^;]*\\);</script>")) called.Add(call.Groups[1].Value);
        }
        b.Get(Page + "?ScheduleId=1"); Collect();
        b.Post("btnChooseFilters"); Collect();
        b.Post("rbtnEmployee", new Dictionary<string, string> { ["ToWhom"] = "rbtnEmployee" }); Collect();
        // Drops the ASP.NET postback helper and the browser's setTimeout, which the page does not
        // define itself.
        called.ExceptWith(new[] { "__doPostBack", "setTimeout" });
        Assert.Superset(new HashSet<string> { "SetAlertMessages", "MaxLengthh", "SetAuthentication", "SetFrequency", "EnableDisableToAndCC", "openURL", "ValidateSave" }, called);
        // Every collected name must be defined as a function in the rendered page.
        foreach (string function in called) Assert.Contains("function " + function + "(", b.Html);
    }
}
