/*
 * Fills the schedule grid from SelectEmailSchedules on every load, postbacks included, after the
 * base page's load has run.
 */
using System;
using BusinessAccessLayer;

public partial class Master_TA_UI_EmailScheduleList : Base.BasePage
{
    EmailConfiguration objEmailConfiguration = new EmailConfiguration();

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        grvSchedules.DataSource = objEmailConfiguration.SelectEmailSchedules();
        grvSchedules.DataBind();
    }
}
