/*
 * Drives a form that creates or edits a scheduled report e-mail, storing schedule details, the
 * message template, report filters and recipient lists through EmailConfiguration and
 * EmployeeEventData. Page_Load localizes captions from a resource set picked by the session
 * language and fills the report list. When a ScheduleId is in the query string, it copies that
 * schedule's row into the controls and rebinds the employee grid by calling the radio-button
 * handlers directly. The grid's rows and their check-box choices live in a DataSet kept in
 * ViewState["Employees"]. The grid, paging and check handlers update it through the shared ds
 * field, and btnSave_Click reads it. btnSave_Click validates input, inserts ("I") or updates ("U")
 * the schedule depending on whether ScheduleId is present, writes template, filters, employees and
 * To/CC addresses, then sends the browser back to the list page.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Resources;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using BusinessAccessLayer;
using System.Globalization;

public partial class Master_TA_UI_EmailSchedule : Base.BasePage
{
    /// <summary>
    /// Data-access helpers are created once per page instance, so each request gets fresh objects.
    /// Nothing is kept between postbacks except what is stored in ViewState or Session.
    /// </summary>
    EmailConfiguration objEmailConfiguration = new EmailConfiguration();
    cls_Common objcommon = new cls_Common();
    ShiftAllocationEvendata obj = new ShiftAllocationEvendata();
    /// <summary>
    /// Scratch DataSet shared by btnSave_Click and the grid methods. It usually holds the employee
    /// list taken from ViewState["Employees"]. On a request where nothing has loaded it yet, it is
    /// an empty DataSet with no tables, which is why CheckEmployeeId_CheckBox checks Tables.Count
    /// first.
    /// </summary>
    DataSet ds = new DataSet();
    EmployeeEventData objEmployee = new EmployeeEventData();

    //Set Resource Reader
    ResourceManager rm;
    /// <summary>
    /// Culture passed to most resource lookups. It comes from the current thread in Page_Load, so
    /// the resource set (chosen by the session language) and the culture are picked independently.
    /// </summary>
    CultureInfo ci;
    //Set Source Language
    string source_Language;

    #region Variable Declaration
    int totRecords;
    bool checkRecordExists;

    bool checkLevel;
    string strFromdate;
    string gstrDateFormat;

    /// <summary>
    /// Numeric codes stored in the EmailSendType column. Page_Load turns the stored int back into
    /// the rbAttachment/rbLink choice, and btnSave_Click saves LINK unless rbAttachment is checked.
    /// </summary>
    private enum EmailSendtype
    {
        LINK = 0,
        ATTACHMENT = 1
    }
    /// <summary>
    /// Numeric codes stored in the Authentication column. A stored 1 checks rbYes; anything else,
    /// including an empty column read as 0, checks rbNo.
    /// </summary>
    private enum LoginRequired
    {
        NO = 0,
        YES = 1
    }
    #endregion

    #region Page_Load

    protected override void Page_Load(object sender, EventArgs e)
    {
        // The base page's load logic runs first, before any session or resource work here.
        base.Page_Load(sender, e);
        // The English resource set is only a fallback for building rm. The null check below still
        // treats a missing session language as an expired session, so the fallback is used just to
        // localize that alert.
        source_Language = Convert.ToString(Session["Session_ActiveLanguage"] ?? "Resources.English");
        // Captions and alerts are read from the App_GlobalResources assembly under the base name
        // held in the session, for example "Resources.English".
        rm = new ResourceManager(source_Language, System.Reflection.Assembly.Load("App_GlobalResources"));
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        // With no active language, the page shows the session-expired alert and closes its window.
        // It returns before any control is bound, so nothing below runs for that request.
        if (Session["Session_ActiveLanguage"] == null)
        {
            String scriptre;
            scriptre = "<script language='javascript' type='text/javascript'>";
            scriptre += "alert('" + rm.GetString("Alert_SessionExpired", ci) + "');self.close();";
            scriptre += " </script>";
            RegisterStartupScript("closeScript1", scriptre);
            return;
        }
        String sScript;
        sScript = "";
        sScript += "<script language='javascript'>";
        // Passes eight localized validation messages to the client function SetAlertMessages.
        // Their order must match that function's parameters, because the client reads them by
        // position.
        sScript += "SetAlertMessages('" + rm.GetString("Alert_Selectreportname", ci) + "','" + rm.GetString("Alert_EnterScheduleName", ci) + "','" + rm.GetString("Alert_SelectChooseFilters", ci) + "','" + rm.GetString("Alert_EnterTimeToSend", ci) + "','" + rm.GetString("Alert_EnterToMailIds", ci) + "','" + rm.GetString("Alert_EnterSubject", ci) + "','" + rm.GetString("Alert_SelectDayTo", ci) + "','" + rm.GetString("Alert_Are_you_sure_to_Save", ci) + "');";


        sScript += "</script>";
        Page.RegisterStartupScript("SetAlertMessages", sScript);

        // The site-map provider for the navigation control is chosen per user from the session on
        // every request.
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);
        LoadStrings(ci);
        // The session time format is refreshed into a hidden field on every request so client-side
        // time checks can read it.
        hiddenTime.Value = Convert.ToString(Session["ITimeFormat"]);
        // The report list is loaded only on the first request and then kept by the control's view
        // state. ViewState["Report"] starts empty, so the first Choose Filters click clears any
        // stale session filter values.
        if (!Page.IsPostBack)
        {
            LoadReportName();
            ViewState["Report"] = string.Empty;
            objcommon.menu("Masters_EmailConfiguration", "177");
        }



        // MaxLengthh and SetAuthentication are registered on every request, postbacks included, so
        // the client state is reapplied after each round trip.
        sScript = string.Empty;
        sScript += "<script language='javascript'>";
        sScript += "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');SetAuthentication();";
        sScript += "</script>";
        Page.RegisterStartupScript("MaxLengthh", sScript);

        if (!Page.IsPostBack)
        {

            // Edit mode: a ScheduleId in the query string means an existing schedule is shown
            // instead of a blank form.
            if (Request.QueryString["ScheduleId"] != null)
            {
                btnChooseFilters.Enabled = true;


                //-----------------Will Display the Selected Schedule Name's Details----------//

                DataSet Ds = objEmailConfiguration.SelectEmailScheduleBasedOnId(Convert.ToInt32(Request.QueryString["ScheduleId"]));
                // If no row is found for the id, the form stays blank and falls through to the
                // sample-date refresh at the end of Page_Load.
                if (Ds.Tables[0].Rows.Count > 0)
                {
                    // Session["ScheduleId"] keeps the query-string id; the new-schedule branch
                    // below stores 0 instead.
                    Session["ScheduleId"] = Request.QueryString["ScheduleId"];

                    // Each column is copied only when its string form is non-empty. A DBNull or
                    // empty value therefore leaves the control at its markup default.
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["ScheduleName"]) != "")
                    {
                        txtScheduleName.Text = Convert.ToString(Ds.Tables[0].Rows[0]["ScheduleName"]);         
                       
                        // For these six fixed schedule names, the report and the name are locked
                        // so they cannot be changed. Other fields stay editable.
                        if(txtScheduleName.Text=="System- Monthly Attendance Report" || txtScheduleName.Text=="System- Weekly Attendance Report" || txtScheduleName.Text=="System- Monthly Absent Report" || txtScheduleName.Text=="System- Weekly Absent Report" || txtScheduleName.Text=="System- Monthly LateIN and EarlyOut Report" || txtScheduleName.Text=="System- Weekly LateIN and EarlyOut Report")
                        {
                            ddlReportName.Enabled=false;
                            txtScheduleName.Enabled=false;
                        }
                    }                    

                    // Starts as 0 (LoginRequired.NO), so an empty Authentication column selects
                    // rbNo further down.
                    int loginRequired = 0;
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["Authentication"]) != "")
                    {
                        loginRequired = Convert.ToInt32(Ds.Tables[0].Rows[0]["Authentication"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["ReportId"]) != "")
                    {
                        ddlReportName.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["ReportId"]);
                    }

                    if (Convert.ToString(Ds.Tables[0].Rows[0]["FileType"]) != "")
                    {
                        ddlFileType.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["FileType"]);
                    }

                    string frequency = "";
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["Frequency"]) != "")
                    {
                        frequency = Convert.ToString(Ds.Tables[0].Rows[0]["Frequency"]);
                    }


                    // DateTo is applied here for every frequency and applied again inside the
                    // Monthly branch below.
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["DateTo"]) != "")
                    {
                        ddlDateTo.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["DateTo"]);
                    }
                    int emailSend = 0;
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["EmailSendType"]) != "")
                    {
                        emailSend = Convert.ToInt32(Ds.Tables[0].Rows[0]["EmailSendType"]);
                    }

                    if (Convert.ToString(Ds.Tables[0].Rows[0]["Subject"]) != "")
                    {
                        txtSubject.Text = Convert.ToString(Ds.Tables[0].Rows[0]["Subject"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["EmailContent"]) != "")
                    {
                        editor.Text = Convert.ToString(Ds.Tables[0].Rows[0]["EmailContent"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["ToEmailList"]) != "")
                    {
                        txtToemailID.Text = Convert.ToString(Ds.Tables[0].Rows[0]["ToEmailList"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["CCEmailList"]) != "")
                    {
                        // This runs before the ToWhom block below sets the radio buttons, so it
                        // sees their initial state. When reporting-to is chosen later,
                        // ReportingToDataBind overwrites txtCCemailID with the stored CC list.
                        if (!rbtnReportingTo.Checked)
                        {
                            txtCCemailID.Text = Convert.ToString(Ds.Tables[0].Rows[0]["CCEmailList"]);
                        }
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["Filters"]) != "")
                    {
                        hdnFilters.Value = Convert.ToString(Ds.Tables[0].Rows[0]["Filters"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["ReportType"]) != "")
                    {
                        hdnReportType.Value = Convert.ToString(Ds.Tables[0].Rows[0]["ReportType"]);
                    }
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["CompanyId"]) != "")
                    {
                        hdnCompanyId.Value = Convert.ToString(Ds.Tables[0].Rows[0]["CompanyId"]);
                    }
                    // Exposes the schedule's company id to other pages through the session.
                    Session["parentLevelId_modify"] = hdnCompanyId.Value;
                    divTowhom.Style.Add("display", "");
                    divTimeOption.Style.Add("display", "none");
                    // A ToWhom of "True" means employees are recipients. IsReportingTo then picks
                    // between the employee grid (0) and the reporting-to grid (1). If TimeToSend
                    // is empty, neither radio button is set here.
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["ToWhom"]) == "True")
                    {
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]) != "" && Convert.ToInt32(Ds.Tables[0].Rows[0]["IsReportingTo"]) == 0)
                        {
                            txtTimeToSendEmp.Text = Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]);
                            rbtnEmployee.Checked = true;
                            // Calls the event handler directly because no postback event fires on
                            // first load. It clears ViewState["Employees"] and loads the employee
                            // list fresh through shiftDataBind.
                            this.rbtnEmployee_CheckedChanged(sender, e);

                        }
                        else if (Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]) != "" && Convert.ToInt32(Ds.Tables[0].Rows[0]["IsReportingTo"]) == 1)
                        {
                            txtTimeToSendEmp.Text = Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]);
                            rbtnReportingTo.Checked = true;
                            // Because a ScheduleID is in the query string, this handler keeps
                            // ViewState and makes ReportingToDataBind load the stored selection
                            // (tag "S"). Request.QueryString lookups ignore case, so "ScheduleID"
                            // and "ScheduleId" read the same key.
                            this.rbtnReportingToEmployee_CheckedChanged(sender, e);
                        }

                    }
                    else
                    {
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]) != "")
                        {
                            txtTimeToSend.Text = Convert.ToString(Ds.Tables[0].Rows[0]["TimeToSend"]);
                        }

                        rbtnOthers.Checked = true;
                    }
                    // An empty TimeSendOption column falls back to the dropdown value "1".
                    if (Convert.ToString(Ds.Tables[0].Rows[0]["TimeSendOption"]) != "")
                    {
                        ddlTimeOption.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["TimeSendOption"]);
                    }
                    else
                    {
                        ddlTimeOption.SelectedValue = "1";
                    }
                    // Frequency picks Daily or Monthly by exact text; any other value, including
                    // empty, is shown as Weekly. In each branch the other two radio buttons are
                    // disabled, so an edited schedule keeps its frequency.
                    if (frequency == "Daily")
                    {
                        rbDaily.Checked = true;
                        rbWeekly.Checked = false;
                        rbMonthly.Checked = false;
                        rbMonthly.Enabled = false;
                        rbWeekly.Enabled = false;
                        ClientScript.RegisterStartupScript(this.GetType(), "Javascript", "javascript:SetFrequency(); ", true);
                    }
                    else if (frequency == "Monthly")
                    {
                        rbMonthly.Checked = true;
                        rbWeekly.Checked = false;
                        rbDaily.Checked = false;
                        rbWeekly.Enabled = false;
                        rbDaily.Enabled = false;
                        trMonthly.Style.Add("display", "block");

                        ClientScript.RegisterStartupScript(this.GetType(), "Javascript", "javascript:SetFrequency(); ", true);

                        // The monthly day-of-month settings are restored only in this branch.
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DateToSend"]) != "")
                        {
                            ddlDateToSend.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["DateToSend"]);
                        }
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DateFrom"]) != "")
                        {
                            ddlDateFrom.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["DateFrom"]);
                        }
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DateTo"]) != "")
                        {
                            ddlDateTo.SelectedValue = Convert.ToString(Ds.Tables[0].Rows[0]["DateTo"]);
                        }
                    }
                    else
                    {
                        rbWeekly.Checked = true;
                        rbDaily.Checked = false;
                        rbMonthly.Checked = false;
                        rbMonthly.Enabled = false;
                        rbDaily.Enabled = false;
                        trWeekly.Visible = true;
                        ClientScript.RegisterStartupScript(this.GetType(), "Javascript", "javascript:SetFrequency(); ", true);

                        // Stored day names are turned into dropdown values 1–7 through
                        // SelectDropDownItem. For example, "Wednesday" selects "4", and an unknown
                        // name selects "1".
                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DayToSend"]) != "")
                        {
                            ddlDayToSend.SelectedValue = SelectDropDownItem(Convert.ToString(Ds.Tables[0].Rows[0]["DayToSend"]));
                        }

                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DayFrom"]) != "")
                        {
                            ddlDayFrom.SelectedValue = SelectDropDownItem(Convert.ToString(Ds.Tables[0].Rows[0]["DayFrom"]));
                        }

                        if (Convert.ToString(Ds.Tables[0].Rows[0]["DayTo"]) != "")
                        {
                            ddlDayTo.SelectedValue = SelectDropDownItem(Convert.ToString(Ds.Tables[0].Rows[0]["DayTo"]));
                        }
                    }
                    // A stored 1 (ATTACHMENT) checks rbAttachment; any other value, including an
                    // empty column read as 0, checks rbLink.
                    if (Convert.ToInt32(EmailSendtype.ATTACHMENT) == emailSend)
                    {
                        rbAttachment.Checked = true;
                        rbLink.Checked = false;
                    }
                    else
                    {
                        rbLink.Checked = true;
                        rbAttachment.Checked = false;
                    }
                    if (Convert.ToInt32(LoginRequired.YES) == loginRequired)
                    {
                        rbYes.Checked = true;
                        rbNo.Checked = false;
                    }
                    else
                    {
                        rbNo.Checked = true;
                        rbYes.Checked = false;
                    }
                    string script1;

                    script1 = "<script language='javascript'>";
                    // Sets the client-side frequency and authentication display for the edited
                    // schedule after the controls are filled.
                    script1 += "SetFrequency(2);SetAuthentication();";
                    script1 += "</script>";
                    Page.RegisterStartupScript("Script", script1);
                    GetSampleDataForDaily();
                    // Returns early because the sample label was just refreshed, so the trailing
                    // call at the end of Page_Load is skipped.
                    return;
                }
            }
            else
            {
                // Marks a new schedule by storing 0 in the session slot that edit mode fills with
                // the id.
                Session["ScheduleId"] = 0;

                // When the monthly option is checked on first load, the other frequencies are
                // disabled and the monthly row is shown.
                if (rbMonthly.Checked)
                {
                    rbDaily.Enabled = false;
                    rbWeekly.Enabled = false;
                    trMonthly.Visible = true;
                }
            }
        }
        // Reached on every request except a successful edit-mode first load, which returned above
        // after calling the same method.
        GetSampleDataForDaily();
    }

    #endregion

    #region Search label and button text Based on Language wise

    private void GetSampleDataForDaily()
    {
        try
        {
            // Takes yesterday's date, converts it to its short-date text and parses it back in the
            // current culture, then formats it as day/month/year. If that parse fails, the catch
            // shows yesterday with DateTime's default culture formatting instead.
            lbldailysamplevalue.Text = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToShortDateString()).ToString("dd/MM/yyyy");
        }
        catch
        {
            lbldailysamplevalue.Text = DateTime.Now.AddDays(-1).ToString();
        }
    }
    private void LoadStrings(CultureInfo ci)
    {
        // Control captions are re-read from resources on every request, so a language change in
        // the session takes effect on the next postback. The button texts are prefixed with two
        // non-breaking spaces.
        lblApprovalTO.Text = rm.GetString("Caption_ToMailIds", ci);
        lblApprovalCC.Text = rm.GetString("Caption_CcMailIds", ci);
        btnSave.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        btnBack.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);
        btn_Delete.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Delete", ci);
        btnApprovalTO.Text = rm.GetString("Caption_To", ci);
        btnApprovalCC.Text = rm.GetString("Caption_CC", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);
        lblSelectEmployee.Text = rm.GetString("lblSelectEmployee", ci);
        lbl_EmailSchedule.Text = rm.GetString("Masters_EmailConfiguration", ci);

        //------------------------Label names---------------------//
        lblScheduleName.Text = rm.GetString("lblEmailScheduleName", ci); //"Schedule Name";
        lblReportName.Text = rm.GetString("lblEmailReportName", ci); //"Report Name";
        lblFrequency.Text = rm.GetString("lblEmailFrequency", ci); //"Frequency";		
        btnChooseFilters.Text = "&nbsp;&nbsp;" + rm.GetString("lnkbtnChooseFilter", ci); //"Choose Filters";
        rbDaily.Text = rm.GetString("lblEmailDaily", ci); //"Daily";
        rbWeekly.Text = rm.GetString("lblEmailWeekly", ci); //"Weekly";
        rbMonthly.Text = rm.GetString("lblEmailMonthly", ci); //Monthly";
        lblTimeToSend.Text = rm.GetString("lblEmailTimeToSend", ci); //"Time to send";
        lblDayToSend.Text = rm.GetString("lblEmailDayToSend", ci); //"Day to Send";
        lblDayFrom.Text = rm.GetString("lblEmailPreviousWeek", ci); //"From";
        // The weekly and monthly "To" captions share the resource key email_ToDate.
        lblDayTo.Text = rm.GetString("email_ToDate", ci);// "To";
        lblSample.Text = rm.GetString("lblEmailSample", ci); //"Sample";
        lblDateToSend.Text = rm.GetString("lblEmailDateToSend", ci); //"To Date to Send";
        lblDateFrom.Text = rm.GetString("lblEmailPreviousMonth", ci); //"From";
        lblDateTo.Text = rm.GetString("email_ToDate", ci); //"To";
        Label3.Text = rm.GetString("lblEmailSample", ci); //"Sample";
        lblEmailSendType.Text = rm.GetString("lblEmailEmailSendtype", ci); //"Email Send";
        rbAttachment.Text = rm.GetString("lblEmailAttachment", ci); //"Attachment";
        rbLink.Text = rm.GetString("lblEmailLink", ci); //"Link";
        lblLoginRequired.Text = rm.GetString("lblEmailLoginRequired", ci); //"Login Required";
        rbYes.Text = rm.GetString("ShiftSetting_Yes", ci); //"Yes";
        rbNo.Text = rm.GetString("ShiftSetting_No", ci); //"No";
        lblEmailTemplate.Text = rm.GetString("lblEmailEmailTemplate", ci); //"Email Template";
        lblSubject.Text = rm.GetString("lblEmailSubject", ci); //"Subject";

    }
    #endregion

    #region Report Name

    /// <summary>
    /// To fills the ReportName in dropdown
    /// </summary>
    public void LoadReportName()
    {
        // Pass the user group which called for certain reports.
        DataSet ds = objEmailConfiguration.SelectReportsForEmailSchedule(Convert.ToString(Session["UserGroupName"]));

        // The dropdown and ViewState["ReportNames"] are filled only when rows come back.
        // btnChooseFilters_Click later looks up each report's page path in that ViewState table.
        if (ds.Tables[0].Rows.Count > 0)
        {
            ViewState["ReportNames"] = ds.Tables[0];
            // Binding to a DataSet uses its first table; pageId becomes the item value and
            // displayName the text.
            ddlReportName.DataSource = ds;
            ddlReportName.DataValueField = "pageId";
            ddlReportName.DataTextField = "displayName";
            ddlReportName.DataBind();
        }

        // Each displayName is a resource key translated here without an explicit culture. The one
        // key without a resource entry is replaced by fixed English text.
        foreach (ListItem list in ddlReportName.Items)

        {
            if (list.Text == "Report_CountFactor_WorkingDays")
            {
                list.Text = "Count factor Working days";
            }
            else
            {
                list.Text = rm.GetString(list.Text);
            }
        }
    }
    #endregion

    #region Btnsave

    /// <summary>
    /// To save the ReportSchedule in database
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Daily is the default; only a checked monthly or weekly radio button changes it below.
        string Frequency = "Daily";
        // Recipient lists in the To and CC boxes are separated by ';' only.
        char[] splitter = { ';' };
        string value = string.Empty;
        string[] tos;
        string val;
        string[] ccs;
        int toWhom, timeSendOption;
        #region Time to send option

        // The checks run in this order, and each one shows its message and stops the save at the
        // first failure.
        if (txtScheduleName.Text.Trim() == "")
        {
            Message(rm.GetString("Alert_EnterScheduleName", ci));
            return;
        }
        if (ddlReportName.SelectedIndex == -1)
        {
            Message(rm.GetString("Alert_Selectreportname", ci));
            return;
        }
        // Filters may be skipped only for reporting-to schedules, which get fixed filter strings
        // further down.
        if (hdnFilters.Value == "" && rbtnReportingTo.Checked != true)
        {
            Message(rm.GetString("Alert_SelectChooseFilters", ci));
            return;
        }
        // Passes when either time box has text; the one that is saved is chosen by rbtnOthers when
        // the details are written.
        if (txtTimeToSend.Text.Trim() == "" && txtTimeToSendEmp.Text.Trim() == "")
        {
            Message(rm.GetString("Alert_EnterTimeToSend", ci));
            return;
        }

        if (txtToemailID.Text != string.Empty)
        {
            value = txtToemailID.Text;
            tos = value.Split(splitter);
            foreach (string rcp in tos)
            {
                if (!ValidateEmailID(rcp))
                {
                    Message(rm.GetString("Alert_EnterValidEmailIdinToMailIds", ci));
                    return;
                }
            }
        }
        if (txtCCemailID.Text != string.Empty)
        {
            val = txtCCemailID.Text;
            ccs = val.Split(splitter);
            foreach (string rcp in ccs)
            {
                if (!ValidateEmailID(rcp))
                {
                    Message(rm.GetString("Alert_EnterValidEmailIdinCcMailIds", ci));
                    return;
                }
            }
        }
        toWhom = 0;
        timeSendOption = 0;
        // For employee recipients, at least one row must be flagged in the stored employee list.
        // Every flagged row must also have an EmailId; the first one without it is named by its
        // employee code.
        if (rbtnEmployee.Checked == true || rbtnReportingTo.Checked == true)
        {
            toWhom = 1;
            if (ViewState["Employees"] != null)
            {
               
                ds = (DataSet)ViewState["Employees"];
                DataRow[] dr;
                dr = ds.Tables[0].Select("emailScheduler_flag=1");
                if (dr.Length == 0)
                {
                    divTowhom.Style.Add("display", "");
                    divTimeOption.Style.Add("display", "");
                    divgrid.Style.Add("display", "");
                    Message("Select any one employee in the listview");
                    return;
                }
                else
                {
                    for (int p = 0; p < dr.Length; p++)
                    {
                        if (Convert.ToString(dr[p]["EmailId"]) == "")
                        {
                            divTowhom.Style.Add("display", "");
                            divTimeOption.Style.Add("display", "");
                            divgrid.Style.Add("display", "");

                            Message("Email id is not availabe for this employee id : " + Convert.ToString(dr[p]["Employee_Code_Id"]));
                            return;
                        }
                    }
                }
            }
        }
        // Read from the dropdown for every save; reporting-to saves override it with 5 below.
        timeSendOption = Convert.ToInt16(ddlTimeOption.SelectedItem.Value);
        #endregion

        if (rbMonthly.Checked == true)
        {
            Frequency = "Monthly";
        }
        else if (rbWeekly.Checked == true)
        {
            Frequency = "Weekly";
        }



        int EmailAttachmentValue;

        // Starts as LINK (0) and becomes ATTACHMENT (1) only when rbAttachment is checked.
        EmailAttachmentValue = Convert.ToInt32(EmailSendtype.LINK);
        if (rbAttachment.Checked)
        {
            EmailAttachmentValue = Convert.ToInt32(EmailSendtype.ATTACHMENT);
        }

        int loginRequired;
        loginRequired = rbYes.Checked ? Convert.ToInt32(LoginRequired.YES) : Convert.ToInt32(LoginRequired.NO);

        int scheduleid;
        scheduleid = 0;



        string reportName;
        reportName = "";
        // No ScheduleId means a new schedule: details are inserted with tag "I" and id 0, and the
        // new id comes back as the return value.
        if (Request.QueryString["ScheduleId"] == null)
        {
            // Report 183 with report type "0" is saved under the name "RawDataDetailed"; every
            // other report is saved under its displayed dropdown text.
            if ((hdnReportType.Value == "0") && (Convert.ToInt32(ddlReportName.SelectedValue) == 183))
            {
                reportName = "RawDataDetailed";
            }
            else
            {
                reportName = ddlReportName.SelectedItem.Text;
            }
            if (rbtnReportingTo.Checked)
            {
                timeSendOption = 5;
                // Both the weekly day texts and the monthly date values are passed whatever the
                // frequency. The last argument is 1 for reporting-to and 0 otherwise. The time
                // comes from txtTimeToSend only when rbtnOthers is checked, otherwise from
                // txtTimeToSendEmp.
                scheduleid = objEmailConfiguration.InsertUpdateEmailScheduleDetails(txtScheduleName.Text, Convert.ToInt32(ddlReportName.SelectedValue), Frequency, ddlDayToSend.SelectedItem.Text, ddlDayFrom.SelectedItem.Text, ddlDayTo.SelectedItem.Text, Convert.ToInt32(ddlDateToSend.SelectedValue), Convert.ToInt32(ddlDateFrom.SelectedValue), Convert.ToInt32(ddlDateTo.SelectedValue), rbtnOthers.Checked == true ? txtTimeToSend.Text : txtTimeToSendEmp.Text, Convert.ToInt32(Session["EmpAutoId"]), EmailAttachmentValue, loginRequired, ddlFileType.SelectedValue, 1, 0, "I", reportName, toWhom, timeSendOption, 1);
            }
            else
            {
                scheduleid = objEmailConfiguration.InsertUpdateEmailScheduleDetails(txtScheduleName.Text, Convert.ToInt32(ddlReportName.SelectedValue), Frequency, ddlDayToSend.SelectedItem.Text, ddlDayFrom.SelectedItem.Text, ddlDayTo.SelectedItem.Text, Convert.ToInt32(ddlDateToSend.SelectedValue), Convert.ToInt32(ddlDateFrom.SelectedValue), Convert.ToInt32(ddlDateTo.SelectedValue), rbtnOthers.Checked == true ? txtTimeToSend.Text : txtTimeToSendEmp.Text, Convert.ToInt32(Session["EmpAutoId"]), EmailAttachmentValue, loginRequired, ddlFileType.SelectedValue, 1, 0, "I", reportName, toWhom, timeSendOption, 0);
            }
            // A returned id of 0 is treated as a duplicate schedule name, and nothing else is
            // written.
            if (scheduleid == 0)
            {
                Message(rm.GetString("Alert_ScheduleNamealreadyexists", ci));
                return;
            }
            // The template is written only after the schedule row exists, because it needs the
            // returned id.
            objEmailConfiguration.InsertUpdateEmailTemplate(scheduleid, txtSubject.Text, editor.Text, "I");

            // Non-reporting-to schedules save the filters chosen in the report page. Reporting-to
            // schedules get a fixed filter string with report type and company 0 for reports 40,
            // 34 and 37 only. For any other report no filter row is written. The Duration_From and
            // Duration_To tokens are stored as written.
            if (rbtnReportingTo.Checked != true)
            {
                objEmailConfiguration.InsertUpdateEmailScheduleFilters(scheduleid, hdnFilters.Value, hdnReportType.Value, "I", Convert.ToInt32(hdnCompanyId.Value));
            }
            else
            {
                if (Convert.ToInt32(ddlReportName.SelectedValue) == 40)
                {
                    hdnFilters.Value = "@MinWorkHours=,@fromDat= Duration_From ,@ToDat= Duration_To ,@EmployeeId=,@shift=0,@EmployeeName=,@LevelID=1,@employeeCategory=0,@employeeType=0,@UserGroupName=SuperAdmin,@GradeLevel=0,@EmpSwipeCard=,@ParentId=1,@DesignationID=0,@Gender=Both,@DataLoading=0,@EmpAutoId=0,@Export=0";
                    hdnReportType.Value = "0";
                    hdnCompanyId.Value = "0";
                    objEmailConfiguration.InsertUpdateEmailScheduleFilters(scheduleid, hdnFilters.Value, hdnReportType.Value, "I", Convert.ToInt32(hdnCompanyId.Value));
                }
                else if (Convert.ToInt32(ddlReportName.SelectedValue) == 34)
                {
                    hdnReportType.Value = "0";
                    hdnCompanyId.Value = "0";
                    hdnFilters.Value = "@fromDat= Duration_From ,@ToDat= Duration_To ,@empId=,@shift=0,@EmployeeName=,@LevelID=1,@EmployeeCategory=0,@EmployeeType=0,@UserGroupName=SuperAdmin,@GradeLevel=0,@EmpSwipeCard=,@ParentId=1,@DesignationID=0,@Gender=Both,@session=0,@EmpAutoId=0,@ExportType=0";
                    objEmailConfiguration.InsertUpdateEmailScheduleFilters(scheduleid, hdnFilters.Value, hdnReportType.Value, "I", Convert.ToInt32(hdnCompanyId.Value));
                }
                else if (Convert.ToInt32(ddlReportName.SelectedValue) == 37)
                {
                    hdnReportType.Value = "0";
                    hdnCompanyId.Value = "0";
                    hdnFilters.Value = "@ParentId=1,@MINExceptionHOURS=,@shift=0,@Gender=Both,@ToDate= Duration_To ,@EmpSwipeCard=,@DesignationID=0,@EmployeeName=,@LevelID=1,@GradeLevel=0,@EmployeeID=,@EmployeeType=0,@EmployeeCategory=0,@EmpAutoId=0,@FromDate= Duration_From ,@UserGroupName=SuperAdmin";
                    objEmailConfiguration.InsertUpdateEmailScheduleFilters(scheduleid, hdnFilters.Value, hdnReportType.Value, "I", Convert.ToInt32(hdnCompanyId.Value));
                }
            }
        }
        else
        {
            // The update path repeats the insert logic with tag "U" and the query-string id. Here,
            // a reporting-to schedule does not rewrite its filters.
            if ((hdnReportType.Value == "0") && (Convert.ToInt32(ddlReportName.SelectedValue) == 183))
            {
                reportName = "RawDataDetailed";
            }
            else
            {
                reportName = ddlReportName.SelectedItem.Text;
            }
            if (rbtnReportingTo.Checked)
            {
                timeSendOption = 5;
                scheduleid = objEmailConfiguration.InsertUpdateEmailScheduleDetails(txtScheduleName.Text, Convert.ToInt32(ddlReportName.SelectedValue), Frequency, ddlDayToSend.SelectedItem.Text, ddlDayFrom.SelectedItem.Text, ddlDayTo.SelectedItem.Text, Convert.ToInt32(ddlDateToSend.SelectedValue), Convert.ToInt32(ddlDateFrom.SelectedValue), Convert.ToInt32(ddlDateTo.SelectedValue), rbtnOthers.Checked == true ? txtTimeToSend.Text : txtTimeToSendEmp.Text, Convert.ToInt32(Session["EmpAutoId"]), EmailAttachmentValue, loginRequired, ddlFileType.SelectedValue, 1, Convert.ToInt32(Request.QueryString["ScheduleId"]), "U", reportName, toWhom, timeSendOption, 1);
            }
            else
            {
                scheduleid = objEmailConfiguration.InsertUpdateEmailScheduleDetails(txtScheduleName.Text, Convert.ToInt32(ddlReportName.SelectedValue), Frequency, ddlDayToSend.SelectedItem.Text, ddlDayFrom.SelectedItem.Text, ddlDayTo.SelectedItem.Text, Convert.ToInt32(ddlDateToSend.SelectedValue), Convert.ToInt32(ddlDateFrom.SelectedValue), Convert.ToInt32(ddlDateTo.SelectedValue), rbtnOthers.Checked == true ? txtTimeToSend.Text : txtTimeToSendEmp.Text, Convert.ToInt32(Session["EmpAutoId"]), EmailAttachmentValue, loginRequired, ddlFileType.SelectedValue, 1, Convert.ToInt32(Request.QueryString["ScheduleId"]), "U", reportName, toWhom, timeSendOption, 0);
            }
            if (scheduleid == 0)
            {
                Message(rm.GetString("Alert_ScheduleNamealreadyexists", ci));
                return;
            }
            // Template and filters are keyed by the query-string id, not by the return value,
            // which is used only for the duplicate-name check.
            objEmailConfiguration.InsertUpdateEmailTemplate(Convert.ToInt32(Request.QueryString["ScheduleId"]), txtSubject.Text, editor.Text, "U");
            if (rbtnReportingTo.Checked != true)
            {
                objEmailConfiguration.InsertUpdateEmailScheduleFilters(Convert.ToInt32(Request.QueryString["ScheduleId"]), hdnFilters.Value, hdnReportType.Value, "U", Convert.ToInt32(hdnCompanyId.Value));
            }
            // Removes the schedule's stored addresses before the To/CC rows are inserted again
            // below. Without this step, each update would add another copy of every address.
            objEmailConfiguration.DeleteMailIDBeforeInserting(Convert.ToInt32(Request.QueryString["ScheduleId"]));
        }
        // The whole employee DataSet, flags included, is serialized with WriteXml and passed as
        // one XML string. When neither employee option is chosen on an update, the stored employee
        // rows are deleted instead.
        if (rbtnEmployee.Checked == true || rbtnReportingTo.Checked == true)
        {
            if (ViewState["Employees"] != null)
            {
                ds = (DataSet)ViewState["Employees"];
                StringWriter writer = new StringWriter();
                ds.WriteXml(writer);
                // Convert.ToString on the StringWriter returns the text written to it so far,
                // which is the complete XML document.
                string xmlString = Convert.ToString(writer);
                if (Request.QueryString["ScheduleId"] == null)
                {
                    objEmailConfiguration.InsertAndUpdatEmployeeDetails(scheduleid, xmlString);
                }
                else
                {
                    objEmailConfiguration.InsertAndUpdatEmployeeDetails(Convert.ToInt32(Request.QueryString["ScheduleId"]), xmlString);
                }
            }
        }
        else if (Request.QueryString["ScheduleId"] != null)
        {
            objEmailConfiguration.DeleteEmployeeDetails(Convert.ToInt32(Request.QueryString["ScheduleId"]));
        }

        // Typed To addresses take precedence. When the To box has text and reporting-to is off,
        // flagged employees are not added as To rows, even with rbtnEmployee checked. Pieces that
        // fail validation are skipped, and the rest are trimmed and stored with employee id 0.
        if (txtToemailID.Text != string.Empty && rbtnReportingTo.Checked != true)
        {
            value = txtToemailID.Text;
            tos = value.Split(splitter);
            foreach (string rcp in tos)
            {
                if (ValidateEmailID(rcp))
                {
                    if (Request.QueryString["ScheduleId"] == null)
                    {
                        objEmailConfiguration.InsertMailIds(scheduleid, "To", rcp.Trim(), 0);
                    }
                    else
                    {
                        objEmailConfiguration.InsertMailIds(Convert.ToInt32(Request.QueryString["ScheduleId"]), "To", rcp.Trim(), 0);
                    }
                }
            }
        }
        else if (rbtnEmployee.Checked)
        {
            // Only rows flagged 1 in the stored employee list become To rows, each stored with its
            // Employee_Id.
            DataSet ds1 = (DataSet)ViewState["Employees"];
            for (int i1 = 0; i1 < ds1.Tables[0].Rows.Count; i1++)
            {
                if (Request.QueryString["ScheduleId"] == null)
                {
                    if (Convert.ToInt32(ds1.Tables[0].Rows[i1]["emailScheduler_flag"]) == 1)
                    {
                        objEmailConfiguration.InsertMailIds(scheduleid, "To", ds1.Tables[0].Rows[i1]["EmailId"].ToString(), Convert.ToInt32(ds1.Tables[0].Rows[i1]["Employee_Id"]));
                    }
                }
                else
                {
                    if (Convert.ToInt32(ds1.Tables[0].Rows[i1]["emailScheduler_flag"]) == 1)
                    {
                        objEmailConfiguration.InsertMailIds(Convert.ToInt32(Request.QueryString["ScheduleId"]), "To", ds1.Tables[0].Rows[i1]["EmailId"].ToString(), Convert.ToInt32(ds1.Tables[0].Rows[i1]["Employee_Id"]));
                    }
                }
            }
        }
        else if (rbtnReportingTo.Checked)
        {
            // Every reporting-to row is recorded through GetReportingToEmailIds, but only flagged
            // rows are also inserted as To addresses. A new schedule uses tag "U" with IsFlag 1
            // for flagged rows and "I" with IsFlag 0 for the others. An edited schedule uses tag
            // "chk" with the flag as IsFlag.
            DataSet ds1 = (DataSet)ViewState["Employees"];
            for (int i1 = 0; i1 < ds1.Tables[0].Rows.Count; i1++)
            {
                // A fresh Hashtable is built for each row because Hashtable.Add throws on a
                // duplicate key.
                Hashtable hashTblEmp1 = new Hashtable();
                if (Request.QueryString["ScheduleId"] == null)
                {
                    hashTblEmp1.Add("@ScheduleId", scheduleid);
                }
                else
                {
                    hashTblEmp1.Add("@ScheduleId", Convert.ToInt32(Request.QueryString["ScheduleId"]));
                }

                hashTblEmp1.Add("@Email_Id", Convert.ToString(ds1.Tables[0].Rows[i1]["EmailId"]));
                hashTblEmp1.Add("@EmailType", "To");
                hashTblEmp1.Add("@EmployeeID", Convert.ToInt32(ds1.Tables[0].Rows[i1]["Employee_Id"]));
                if (Request.QueryString["ScheduleId"] == null)
                {
                    if (Convert.ToInt32(ds1.Tables[0].Rows[i1]["emailScheduler_flag"]) == 1)
                    {
                        objEmailConfiguration.InsertMailIds(scheduleid, "To", ds1.Tables[0].Rows[i1]["EmailId"].ToString(), Convert.ToInt32(ds1.Tables[0].Rows[i1]["Employee_Id"]));

                        hashTblEmp1.Add("@tag", "U");
                        hashTblEmp1.Add("@IsFlag", 1);
                        objEmployee.GetReportingToEmailIds(hashTblEmp1);
                    }
                    else
                    {
                        hashTblEmp1.Add("@tag", "I");
                        hashTblEmp1.Add("@IsFlag", 0);
                        objEmployee.GetReportingToEmailIds(hashTblEmp1);
                    }
                }
                else
                {
                    if (Convert.ToInt32(ds1.Tables[0].Rows[i1]["emailScheduler_flag"]) == 1)
                    {
                        objEmailConfiguration.InsertMailIds(Convert.ToInt32(Request.QueryString["ScheduleId"]), "To", ds1.Tables[0].Rows[i1]["EmailId"].ToString(), Convert.ToInt32(ds1.Tables[0].Rows[i1]["Employee_Id"]));
                        hashTblEmp1.Add("@tag", "chk");
                        hashTblEmp1.Add("@IsFlag", 1);
                        objEmployee.GetReportingToEmailIds(hashTblEmp1);
                    }
                    else
                    {
                        hashTblEmp1.Add("@tag", "chk");
                        hashTblEmp1.Add("@IsFlag", 0);
                        objEmployee.GetReportingToEmailIds(hashTblEmp1);
                    }


                }
            }
        }

        // Typed CC addresses for non-reporting-to schedules; invalid pieces are skipped and valid
        // ones trimmed.
        if (txtCCemailID.Text != string.Empty && rbtnReportingTo.Checked != true)
        {
            value = txtCCemailID.Text;
            ccs = value.Split(splitter);
            foreach (string rcp in ccs)
            {
                if (ValidateEmailID(rcp))
                {
                    if (Request.QueryString["ScheduleId"] == null)
                    {
                        objEmailConfiguration.InsertMailIds(scheduleid, "CC", rcp.Trim(), 0);
                    }
                    else
                    {
                        objEmailConfiguration.InsertMailIds(Convert.ToInt32(Request.QueryString["ScheduleId"]), "CC", rcp.Trim(), 0);
                    }
                }
            }
        }
        else if (txtCCemailID.Text != string.Empty && rbtnReportingTo.Checked == true)
        {
            value = txtCCemailID.Text;
            ccs = value.Split(splitter);
            Hashtable hashTblREM = new Hashtable();
            foreach (string rcp in ccs)
            {
                if (Request.QueryString["ScheduleId"] == null)
                {
                    hashTblREM.Add("@ScheduleId", scheduleid);
                }
                else
                {
                    hashTblREM.Add("@ScheduleId", Convert.ToInt32(Request.QueryString["ScheduleId"]));
                }
                hashTblREM.Add("@Email_Id", rcp.Trim());
                hashTblREM.Add("@EmailType", "CC");
                if (ValidateEmailID(rcp))
                {
                    if (Request.QueryString["ScheduleId"] == null)
                    {
                        objEmailConfiguration.InsertMailIds(scheduleid, "CC", rcp.Trim(), 0);
                        hashTblREM.Add("@tag", "chk");
                        hashTblREM.Add("@IsFlag", 1);
                        hashTblREM.Add("@EmployeeID", 0);
                        objEmployee.GetReportingToEmailIds(hashTblREM);
                        // The table is cleared after each piece, whether it was saved or rejected,
                        // so the next piece's Add calls do not hit duplicate keys.
                        hashTblREM.Clear();

                    }
                    else
                    {
                        objEmailConfiguration.InsertMailIds(Convert.ToInt32(Request.QueryString["ScheduleId"]), "CC", rcp.Trim(), 0);
                        hashTblREM.Add("@tag", "chk");
                        hashTblREM.Add("@IsFlag", 0);
                        objEmployee.GetReportingToEmailIds(hashTblREM);
                        hashTblREM.Clear();
                    }
                }
                else
                {
                    hashTblREM.Clear();
                }

            }
        }

        // The confirmation text depends on whether this was an insert or an update.
        string str1 = Request.QueryString["ScheduleId"] == null ? rm.GetString("Alert_EmailSchedulerSavedSuccessfully", ci) : rm.GetString("Alert_EmailSchedulerUpdatedSuccessfully", ci);

        String ScriptStatus;
        ScriptStatus = "<script language='javascript'>";
        // location.replace loads the list page in place of this page's history entry after the
        // alert is dismissed.
        ScriptStatus = ScriptStatus + "alert('" + str1 + "');location.replace('TA_UI_EmailScheduleList.aspx');";
        ScriptStatus += "</script>";
        Page.RegisterStartupScript("inserted successfully", ScriptStatus);
        // Clears the employee selection and the report-filter session value, so the next schedule
        // opened in this session starts empty.
        Session["EmployeeDetails"] = null;
        Session["hdnReportFilters"] = null;
        ViewState["Employees"] = null;
    }

    #endregion

    /// <summary>
    ///  Method to validate the email id
    /// </summary>
    /// <param name="EmailID"></param>
    /// <returns>returns true if email can be sent otherwise false</returns>
    public Boolean ValidateEmailID(string EmailID)
    {
        String pattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                         @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                         @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        // The Regex is built on every call; btnSave_Click calls this once per address piece,
        // during both validation and saving.
        Regex reEmail = new Regex(pattern);

        if (reEmail.IsMatch(EmailID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #region Btnback

    protected void btnBack_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_EmailScheduleList.aspx");
    }

    #endregion

    #region Button ChooseFilter

    /// <summary>
    /// To bind the selected report data page to choose the reports condition
    /// </summary>
    protected void btnChooseFilters_Click(object sender, EventArgs e)
    {
        // A dropdown value of "0" means no report is selected, and only the alert in the else
        // branch is shown.
        if (ddlReportName.SelectedValue != "0")
        {
            // ViewState["Report"] remembers which report's filters the session values belong to.
            // Choosing the same report again keeps them, since the self-assignments leave them
            // unchanged. A different report clears them and becomes the remembered one.
            if (Convert.ToString(ViewState["Report"]) != string.Empty)
            {
                if (Convert.ToString(ViewState["Report"]) == ddlReportName.SelectedValue)
                {
                    Session["hdnReportFilters"] = Session["hdnReportFilters"];
                    Session["EMailParentId"] = Session["EMailParentId"];
                    Session["ReportTypeID"] = Session["ReportTypeID"];
                    Session["LateReportName"] = Session["LateReportName"];
                    
                }
                else
                {
                    Session["hdnReportFilters"] = string.Empty;
                    Session["EMailParentId"] = string.Empty;
                    Session["ReportTypeID"] = string.Empty;
                    Session["LateReportName"] = string.Empty;
                    ViewState["Report"] = ddlReportName.SelectedValue;
                }
            }
            else
            {
                // On the first click, the filter, parent and report-type session values are
                // cleared, but LateReportName is left as it was.
                ViewState["Report"] = ddlReportName.SelectedValue;
                Session["hdnReportFilters"] = string.Empty;
                Session["EMailParentId"] = string.Empty;
                Session["ReportTypeID"] = string.Empty;
            }

            showToAndCC();

            // Looks up the selected report's page path in the table cached by LoadReportName. That
            // page is opened with Source=Email, plus the ScheduleId when editing, so it can return
            // its filter choices.
            DataTable dt = (DataTable)ViewState["ReportNames"];
            dt.DefaultView.RowFilter = "pageId='" + ddlReportName.SelectedValue + "'";
            if (Request.QueryString["ScheduleId"] != null)
            {
                string Script1;
                Script1 = "<script language='javascript'>";
                Script1 += "openURL('" + Convert.ToString(dt.DefaultView.ToTable().Rows[0]["path"]) + "?Source=Email&ScheduleId=" + Convert.ToInt32(Request.QueryString["ScheduleId"]) + "');";
                Script1 += "</script>";
                Page.RegisterStartupScript("open report window", Script1);
            }
            else
            {
                String ScriptStatus;
                ScriptStatus = "<script language='javascript'>";
                ScriptStatus += "openURL('" + Convert.ToString(dt.DefaultView.ToTable().Rows[0]["path"]) + "?Source=Email');";
                ScriptStatus += "</script>";
                Page.RegisterStartupScript("open report window", ScriptStatus);
            }
        }
        else
        {
            String ScriptStatus;
            ScriptStatus = "<script language='javascript' type='text/javascript'>";
            ScriptStatus += "alert('" + rm.GetString("Alert_Selectreportnamefirst", ci) + "');";
            ScriptStatus += " </script>";
            RegisterStartupScript("Select Report Name", ScriptStatus);
        }
    }

    #endregion

    protected void ddlDayFrom_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    protected void ddlDayTo_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    #region dropdownItem

    /// <summary>
    /// To fills the days in datatable
    /// </summary>
    /// <returns></returns>
    public DataSet dropdownItem(int itemID)
    {
        // Builds the seven weekdays, Sunday=1 through Saturday=7, and removes the row whose value
        // equals itemID. For example, itemID 3 leaves six days without Tuesday. A value outside
        // 1–7 leaves all seven.
        DataTable dt = new DataTable();
        dt.Columns.Add("Text", typeof(string));
        dt.Columns.Add("Value", typeof(string));
        dt.Rows.Add("Sunday", 1);
        dt.Rows.Add("Monday", 2);
        dt.Rows.Add("Tuesday", 3);
        dt.Rows.Add("Wednesday", 4);
        dt.Rows.Add("Thursday", 5);
        dt.Rows.Add("Friday", 6);
        dt.Rows.Add("Saturday", 7);

        for (int i = 0; i < dt.Rows.Count; i++)
        {
            // Value is a string column, so itemID is compared as quoted text.
            DataRow[] dr = dt.Select("Value='" + itemID + "'");

            foreach (DataRow r in dr)
            {
                dt.Rows.Remove(r);
            }
        }

        DataSet dsReturn = new DataSet();
        dsReturn.Tables.Add(dt);
        return dsReturn;
    }
    #endregion

    #region BinddropdownItem

    /// <summary>
    /// To bind the selected drop down items
    /// </summary>
    /// <param name="itemID"></param>
    public void BinddropdownItem(int itemID)
    {
        // Rebinds ddlDayTo to the six days other than itemID.
        DataSet ds = dropdownItem(itemID);

        if (ds.Tables[0].Rows.Count > 0)
        {
            ddlDayTo.DataSource = ds;
            ddlDayTo.DataValueField = "Value";
            ddlDayTo.DataTextField = "Text";
            ddlDayTo.DataBind();

        }

        // Preselects the day before itemID, with Sunday (1) wrapping around to Saturday (7). For
        // example, itemID 4 (Wednesday) selects "3" (Tuesday). Any other value leaves the default
        // selection.
        switch (itemID)
        {
            case 1:
                ddlDayTo.SelectedValue = "7";
                break;
            case 2:
                ddlDayTo.SelectedValue = "1";
                break;
            case 3:
                ddlDayTo.SelectedValue = "2";
                break;
            case 4:
                ddlDayTo.SelectedValue = "3";
                break;
            case 5:
                ddlDayTo.SelectedValue = "4";
                break;
            case 6:
                ddlDayTo.SelectedValue = "5";
                break;
            case 7:
                ddlDayTo.SelectedValue = "6";
                break;
            default:
                break;
        }

    }
    #endregion

    #region BindPreviousWeekDates

    private void BindPreviousWeekDates(int Frequency, string DayFrom, string DayTo, int DateFrom, int DateTo)
    {
    }
    #endregion

    #region SelectDropDownItem

    /// <summary>
    /// To find the day value
    /// </summary>
    /// <param name="WeekName"></param>
    /// <returns></returns>
    private string SelectDropDownItem(string WeekName)
    {
        // Any name that matches no case, including a different letter case such as "monday",
        // returns "1", which is Sunday.
        string dayValue = "1";

        switch (WeekName)
        {
            case "Sunday":
                dayValue = "1";
                break;
            case "Monday":
                dayValue = "2";
                break;
            case "Tuesday":
                dayValue = "3";
                break;
            case "Wednesday":
                dayValue = "4";
                break;
            case "Thursday":
                dayValue = "5";
                break;
            case "Friday":
                dayValue = "6";
                break;
            case "Saturday":
                dayValue = "7";
                break;
        }
        return dayValue;
    }


    #endregion

    /// <summary>
    ///  To bind the employee details using radiobuttonlist select employee
    ///  gridview performs multiple operations
    /// </summary>
    /// 
    #region RbtnEmployeeCheckedChanged

    protected void rbtnEmployee_CheckedChanged(object sender, EventArgs e)
    {
        // Clears the cached employee list and the selection state, so shiftDataBind reloads
        // employees from the database.
        ViewState["Employees"] = null;
        Session["SelectAllStatus"] = "False";
        Session["EmployeeIds"] = "";
        showToAndCC();
        // When checked, the employee grid and the time-option row are shown. When unchecked, the
        // grid is emptied, its view state is turned off and the time option is cleared.
        if (rbtnEmployee.Checked == true)
        {
            shiftDataBind();//Bind all employess from database;
            divTowhom.Style.Add("display", "");
            divTimeOption.Style.Add("display", "");
        }
        else
        {
            divTowhom.Style.Add("display", "");
            divTimeOption.Style.Add("display", "none");
            ViewState["Employees"] = null;
            grv_EmpDetails.DataSource = null;
            grv_EmpDetails.DataBind();
            grv_EmpDetails.EnableViewState = false;
            ddlTimeOption.SelectedIndex = -1;
        }
    }
    #endregion

    protected void rbtnReportingToEmployee_CheckedChanged(object sender, EventArgs e)
    {
        // Only a new schedule discards the cached list. When editing, ReportingToDataBind loads
        // the stored selection.
        if (Request.QueryString["ScheduleID"] == null)
        {
            ViewState["Employees"] = null;
            Session["SelectAllStatus"] = "False";
            Session["EmployeeIds"] = "";
        }

        showToAndCC();
        if (rbtnReportingTo.Checked == true)
        {
            ReportingToDataBind();//Bind all employess from database;
            divTowhom.Style.Add("display", "");
            // The time-option row stays hidden because a reporting-to save forces timeSendOption
            // to 5.
            divTimeOption.Style.Add("display", "none");//time to send option for reportingTo employees
        }
        else
        {
            divTowhom.Style.Add("display", "");
            divTimeOption.Style.Add("display", "none");//time to send option for reportingTo employees
            ViewState["Employees"] = null;
            grv_EmpDetails.DataSource = null;
            grv_EmpDetails.DataBind();
            grv_EmpDetails.EnableViewState = false;
            ddlTimeOption.SelectedIndex = -1;
        }
    }

    private void ReportingToDataBind()
    {
        // New schedule: the reporting-to list is loaded with tag "ReportingTo". Only active rows
        // are copied into a fresh DataSet cached in ViewState.
        if (Request.QueryString["ScheduleId"] == null)
        {
            string Tag = "ReportingTo";
            Hashtable hashTblEmp = new Hashtable();
            hashTblEmp.Add("@tag", Tag);
            ds = objEmployee.GetReportingToEmailIds(hashTblEmp);
            ds.Tables[0].DefaultView.RowFilter = "Employee_Status='Active'";
            DataTable dt = ds.Tables[0].DefaultView.ToTable();
            DataSet ds1 = new DataSet();
            ds1.Tables.Add(dt);
            ViewState["Employees"] = ds1;
            grv_EmpDetails.DataSource = ds.Tables[0].DefaultView;
            grv_EmpDetails.DataBind();
            // On a postback, every row with an e-mail address is pre-selected through the header
            // check-all box and GetEmployeeIdsInOtherPagesOfGrid. On the first page load this step
            // is skipped.
            if (Page.IsPostBack)
            {
                CheckBox chb = (CheckBox)this.grv_EmpDetails.HeaderRow.Cells[0].FindControl("checkall");
                chb.Checked = true;
                GetEmployeeIdsInOtherPagesOfGrid(chb.Checked);
            }
            hashTblEmp.Clear();
            hashTblEmp.Add("@tag", "CCEmailId");
            DataSet dsCC = objEmployee.GetReportingToEmailIds(hashTblEmp);
            string CCEmailIds = string.Empty;
            for (int i = 0; i < dsCC.Tables[0].Rows.Count; i++)
            {
                if (i == 0)
                {
                    CCEmailIds += Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                }
                else
                {
                    CCEmailIds += ";" + Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                }
            }
            txtCCemailID.Text = CCEmailIds;
        }
        else
        {
            // Edit mode loads the schedule's stored reporting-to rows with tag "S" and IsFlag 1.
            // The id is passed as the query-string text.
            Hashtable hashTblEmp = new Hashtable();
            hashTblEmp.Add("@tag", "S");
            hashTblEmp.Add("@ScheduleId", Request.QueryString["ScheduleId"]);
            hashTblEmp.Add("@IsFlag", 1);
            ds = objEmployee.GetReportingToEmailIds(hashTblEmp);
            // With no stored rows, the full reporting-to list is shown as for a new schedule. Here
            // the active list is not copied into ViewState first, so the check-all step works on
            // whatever GetEmployeeIdsInOtherPagesOfGrid finds in ViewState or loads itself.
            if (ds.Tables[0].Rows.Count == 0)
            {
                hashTblEmp.Clear();
                hashTblEmp.Add("@tag", "ReportingTo");
                ds = objEmployee.GetReportingToEmailIds(hashTblEmp);
                ds.Tables[0].DefaultView.RowFilter = "Employee_Status='Active'";
                grv_EmpDetails.DataSource = ds.Tables[0].DefaultView;
                grv_EmpDetails.DataBind();
                if (Page.IsPostBack)
                {
                    CheckBox chb = (CheckBox)this.grv_EmpDetails.HeaderRow.Cells[0].FindControl("checkall");
                    chb.Checked = true;
                    GetEmployeeIdsInOtherPagesOfGrid(chb.Checked);
                }
                hashTblEmp.Clear();
                hashTblEmp.Add("@tag", "CCEmailId");
                DataSet dsCC = objEmployee.GetReportingToEmailIds(hashTblEmp);
                string CCEmailIds = string.Empty;
                for (int i = 0; i < dsCC.Tables[0].Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        CCEmailIds += Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                    }
                    else
                    {
                        CCEmailIds += ";" + Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                    }
                }
                txtCCemailID.Text = CCEmailIds;
            }
            else
            {
                // Stored rows are bound and cached, then their check boxes are set from the saved
                // flags. The schedule's own CC list comes from tag "SCC".
                ds.Tables[0].DefaultView.RowFilter = "Employee_Status='Active'";
                grv_EmpDetails.DataSource = ds.Tables[0].DefaultView;
                grv_EmpDetails.DataBind();

                DataTable dt = ds.Tables[0].DefaultView.ToTable();
                DataSet ds1 = new DataSet();
                ds1.Tables.Add(dt);
                ViewState["Employees"] = ds1;

                CheckEmployeeId_CheckBox();

                hashTblEmp.Clear();
                hashTblEmp.Add("@tag", "SCC");
                hashTblEmp.Add("@ScheduleId", Request.QueryString["ScheduleId"]);
                DataSet dsCC = objEmployee.GetReportingToEmailIds(hashTblEmp);
                string CCEmailIds = string.Empty;
                for (int i = 0; i < dsCC.Tables[0].Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        CCEmailIds += Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                    }
                    else
                    {
                        CCEmailIds += ";" + Convert.ToString(dsCC.Tables[0].Rows[i]["CCEmailID"]);
                    }
                }
                txtCCemailID.Text = CCEmailIds;
            }
        }
    }

    private void showToAndCC()
    {
        string Script1;

        // Registered under the key "Script". A startup script whose key is already registered in
        // the same request is not added a second time.
        Script1 = "<script language='javascript'>";
        Script1 += "EnableDisableToAndCC();";
        Script1 += "</script>";
        Page.RegisterStartupScript("Script", Script1);
    }
    protected void grv_EmpDetails_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Turns grid view state back on, since unchecking a recipient option disables it. The grid
        // is then rebound from the cached list before the check boxes are restored, because
        // binding recreates the rows.
        this.grv_EmpDetails.EnableViewState = true;
        this.grv_EmpDetails.PageIndex = e.NewPageIndex;
        this.shiftDataBind();
        this.showToAndCC();
        CheckEmployeeId_CheckBox();
    }

    /// <summary>
    /// This method will persist employee check boxes when selecting another page in short by employee grid.
    /// </summary>
  
    #region CheckEmployeeId_CheckBox

    public void CheckEmployeeId_CheckBox()
    {
        // Uses the cached list when present; otherwise it uses whatever the ds field holds. That
        // is an empty DataSet on a fresh request, which the table-count check below skips.
        if (ViewState["Employees"] != null)
        {
            ds = (DataSet)ViewState["Employees"];
        }
        if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
        {
            CheckBox cbEmpId;
            foreach (GridViewRow iTmpGvRow in this.grv_EmpDetails.Rows)
            {
                string EmployeeIdLabel = ((Label)iTmpGvRow.FindControl("lbl_EmpId")).Text;
                // Grid rows are matched to cached rows by the employee code shown in lbl_EmpId. A
                // row with no match keeps its current check state.
                DataRow[] dr = ds.Tables[0].Select("Employee_Code_Id='" + EmployeeIdLabel + "'");
                if (dr.Length > 0)
                {
                    cbEmpId = (CheckBox)iTmpGvRow.Cells[0].FindControl("deletethis");
                    if (Convert.ToString(dr[0]["emailScheduler_flag"]) == "1")
                    {
                        cbEmpId.Checked = true;
                    }
                    else
                    {
                        cbEmpId.Checked = false;
                    }
                }
            }
        }
    }
    #endregion

    protected void grv_CheckAll_CheckedChanged(object sender, EventArgs e)
    {
        // The header check box applies to every row with an e-mail address on all pages, not only
        // the visible page.
        CheckBox chb = (CheckBox)this.grv_EmpDetails.HeaderRow.Cells[0].FindControl("checkall");
        GetEmployeeIdsInOtherPagesOfGrid(chb.Checked);
        showToAndCC();
    }
    /// <summary>
    /// This method will store employee ids which are checked in grid view rows
    /// </summary>

    #region grv_Check_CheckedChanged

    protected void grv_Check_CheckedChanged(object sender, EventArgs e)
    {
        // The clicked check box's NamingContainer is its GridViewRow, which is how the row's
        // employee code label is found.
        GridViewRow gvr = (GridViewRow)((Control)sender).NamingContainer;
        Label lblEmpId = (Label)gvr.FindControl("lbl_EmpId");
        if ((lblEmpId != null) && (lblEmpId.Text != ""))
        {
            if (ViewState["Employees"] != null)
            {
                ds = (DataSet)ViewState["Employees"];
                if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                {
                    DataRow[] dr = ds.Tables[0].Select("Employee_Code_Id='" + lblEmpId.Text + "'");
                    if (dr.Length > 0)
                    {
                        CheckBox cbEmpId = (CheckBox)gvr.FindControl("deletethis");
                        if (cbEmpId != null)
                        {
                            // Stores the check state in the cached row's flag and accepts the
                            // change. This is the value btnSave_Click later filters on and
                            // serializes.
                            dr[0]["emailScheduler_flag"] = cbEmpId.Checked;
                        }
                    }
                    ds.AcceptChanges();
                }
            }
        }
        // Written back every time. When no list was cached, this stores whatever the ds field
        // holds.
        ViewState["Employees"] = ds;
        showToAndCC();
    }
    #endregion

  
    #region shiftDataBind

    /// <summary>
    /// This method will retrieve employee details and bind them to the gridview
    /// </summary>
    public void shiftDataBind()
    {
        // Binds only for employee recipients, or for reporting-to when a list is already cached.
        // Otherwise the grid is left as it is.
        if (rbtnEmployee.Checked == true || (rbtnReportingTo.Checked == true && ViewState["Employees"] != null))
        {
            if (ViewState["Employees"] == null)
            {
                // Loads employees for the current user's group, level and grade rights, passing
                // the schedule id (0 when new). Only active rows are kept and cached, so later
                // binds reuse ViewState instead of querying again.
                ds = objEmployee.Search_EmployeeDetailsbyName("", "", Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["LevelRights"]), Convert.ToString(Session["GradeLevel"]), "Select", " ", 0, Convert.ToInt32(Session["EmpAutoID"]), Convert.ToBoolean(Session["ApplnMode"]), 0, 0, 0, "Both", Convert.ToInt32(Session["EmpAutoID"]), Request.QueryString["ScheduleId"] != null ? Convert.ToInt32(Request.QueryString["ScheduleId"]) : 0,0,0,0,0,0);
                ds.Tables[0].DefaultView.RowFilter = "Employee_Status='Active'";
                DataTable dt = ds.Tables[0].DefaultView.ToTable();
                DataSet ds1 = new DataSet();
                ds1.Tables.Add(dt);
                ViewState["Employees"] = ds1;
            }
            else
            {
                ds = (DataSet)ViewState["Employees"];
            }
            grv_EmpDetails.DataSource = ds.Tables[0].DefaultView;
            grv_EmpDetails.DataBind();
        }
    }
    #endregion

    /// <summary>
    /// Store the Employee List Selected in the Multiple Pages of the GridView
    /// </summary>

    #region  GetEmployeeIdsInOtherPagesOfGrid

    protected void GetEmployeeIdsInOtherPagesOfGrid(bool chkboxstatus)
    {
        // Uses the cached list when present. Otherwise it loads employees with a different
        // argument set and without the active-status filter.
        if (ViewState["Employees"] != null)
        {
            ds = (DataSet)ViewState["Employees"];
        }
        else
        {
            ds = objEmployee.Search_EmployeeDetailsbyName("", "", Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["LevelRights"]), Convert.ToString(Session["GradeLevel"]), "0", "0", 0, 0, Convert.ToBoolean(Session["ApplnMode"]), 0, 0, 0, "Both", Convert.ToInt32(Session["EmpAutoID"]), Request.QueryString["ScheduleId"] != null ? Convert.ToInt32(Request.QueryString["ScheduleId"]) : 0,0,0,0,0,0);
        }
        // Rows with an empty EmailId keep their flag. Every other row gets 1 when checked and 0
        // when unchecked.
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            if (Convert.ToString(dr["EmailId"]) != "")
            {
                dr["emailScheduler_flag"] = Convert.ToInt16(chkboxstatus);
            }
        }

        ds.Tables[0].AcceptChanges();
        ViewState["Employees"] = ds;


        CheckBox chb;

        // Only the visible page's check boxes are updated here; other pages pick up the flags
        // through CheckEmployeeId_CheckBox when paged to.
        foreach (GridViewRow iTmpGvRow in this.grv_EmpDetails.Rows)
        {
            chb = (CheckBox)iTmpGvRow.Cells[0].FindControl("deletethis");
            Label lblEmail = (Label)iTmpGvRow.Cells[3].FindControl("lblEmailId");
            if ((lblEmail != null) && (lblEmail.Text != ""))
            {
                if (chb != null)
                {
                    chb.Checked = chkboxstatus;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// To Hide/Show the checkbox field
    /// </summary>
    protected void grv_EmpDetails_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Cells 0, 3 and 4 hold the check box, the e-mail label and the flag label. Changing the
        // grid's column order breaks these lookups.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lblFlg = (Label)e.Row.Cells[4].FindControl("lblflag");
            CheckBox chkDelete = (CheckBox)e.Row.Cells[0].FindControl("deletethis");

            Label lblEmail = (Label)e.Row.Cells[3].FindControl("lblEmailId");
            // Employees without an e-mail address get a disabled check box, so they cannot be
            // picked as recipients.
            if ((lblEmail != null) && (lblEmail.Text == ""))
            {
                if (chkDelete != null)
                {
                    chkDelete.Enabled=false;
                }
            }

            // The initial check state follows the bound flag; only "1" checks the box.
            if (lblFlg != null)
            {
                if (lblFlg.Text == "1")
                {
                    if (chkDelete != null)
                    {
                        chkDelete.Checked = true;
                    }
                }
                else
                {
                    if (chkDelete != null)
                    {
                        chkDelete.Checked = false;
                    }
                }
            }
        }
    }
}
