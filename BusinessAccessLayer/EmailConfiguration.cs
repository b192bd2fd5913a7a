/*
 * Reads and writes email schedules through cls_Common.GetDataSet, which runs each SQL batch on its
 * own connection and passes the Hashtable's entries as named parameters. A schedule is one
 * EmailSchedule row plus EmailTemplate and EmailScheduleFilters rows, all keyed by ScheduleId. Its
 * addresses live in EmailScheduleMailIds and its ticked employees in EmailScheduleEmployees.
 * InsertUpdateEmailScheduleDetails runs first, because the id it returns keys every other write.
 * Addresses and employees are replaced by deleting the schedule's rows and inserting the new ones.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace BusinessAccessLayer
{
    public class EmailConfiguration
    {
        /// <summary>
        /// The reports the user group may schedule, after the "select" entry (pageId 0).
        /// </summary>
        public DataSet SelectReportsForEmailSchedule(string userGroupName)
        {
            Hashtable p = new Hashtable();
            p.Add("@UserGroupName", userGroupName);
            // pageId 0 passes the WHERE for any group, and ORDER BY pageId puts it first. Every
            // other report needs an EmailReportUserGroups row for the exact group name.
            return cls_Common.GetDataSet("SELECT r.pageId, r.displayName, r.path FROM EmailReports r WHERE r.pageId = 0 OR EXISTS (SELECT 1 FROM EmailReportUserGroups g WHERE g.pageId = r.pageId AND g.UserGroupName = @UserGroupName) ORDER BY r.pageId", p);
        }

        public DataSet SelectEmailSchedules()
        {
            // An empty Hashtable is passed because GetDataSet loops over the parameters, and a
            // null would throw there.
            return cls_Common.GetDataSet("SELECT ScheduleId, ScheduleName, ReportName, Frequency, TimeToSend FROM EmailSchedule ORDER BY ScheduleName", new Hashtable());
        }

        public DataSet SelectEmailScheduleBasedOnId(int scheduleId)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            return cls_Common.GetDataSet(@"SELECT s.ScheduleName, s.Authentication, s.ReportId, s.FileType, s.Frequency, s.DateTo, s.EmailSendType, t.Subject, t.EmailContent,
 (SELECT GROUP_CONCAT(m.Email_Id ORDER BY m.Id SEPARATOR ';') FROM EmailScheduleMailIds m WHERE m.ScheduleId = s.ScheduleId AND m.EmailType = 'To') AS ToEmailList,
 (SELECT GROUP_CONCAT(m.Email_Id ORDER BY m.Id SEPARATOR ';') FROM EmailScheduleMailIds m WHERE m.ScheduleId = s.ScheduleId AND m.EmailType = 'CC') AS CCEmailList,
 f.Filters, f.ReportType, f.CompanyId, s.ToWhom, s.TimeToSend, s.IsReportingTo, s.TimeSendOption, s.DateToSend, s.DateFrom, s.DayToSend, s.DayFrom, s.DayTo
 FROM EmailSchedule s LEFT JOIN EmailTemplate t ON t.ScheduleId = s.ScheduleId LEFT JOIN EmailScheduleFilters f ON f.ScheduleId = s.ScheduleId
 WHERE s.ScheduleId = @ScheduleId", p);
        }

        /// <summary>
        /// Tag "I" inserts the schedule, "U" updates the one with the given id.
        /// Returns the schedule's id, or 0 when another schedule already has the name.
        /// </summary>
        public int InsertUpdateEmailScheduleDetails(string scheduleName, int reportId, string frequency, string dayToSend, string dayFrom, string dayTo, int dateToSend, int dateFrom, int dateTo, string timeToSend, int createdBy, int emailSendType, int authentication, string fileType, int isActive, int scheduleId, string tag, string reportName, int toWhom, int timeSendOption, int isReportingTo)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleName", scheduleName);
            p.Add("@ReportId", reportId);
            p.Add("@Frequency", frequency);
            p.Add("@DayToSend", dayToSend);
            p.Add("@DayFrom", dayFrom);
            p.Add("@DayTo", dayTo);
            p.Add("@DateToSend", dateToSend);
            p.Add("@DateFrom", dateFrom);
            p.Add("@DateTo", dateTo);
            p.Add("@TimeToSend", timeToSend);
            p.Add("@CreatedBy", createdBy);
            p.Add("@EmailSendType", emailSendType);
            p.Add("@Authentication", authentication);
            p.Add("@FileType", fileType);
            p.Add("@IsActive", isActive);
            p.Add("@ScheduleId", scheduleId);
            p.Add("@ReportName", reportName);
            p.Add("@ToWhom", toWhom);
            p.Add("@TimeSendOption", timeSendOption);
            p.Add("@IsReportingTo", isReportingTo);
            // The name check runs before any write. Excluding @ScheduleId lets an update keep its
            // own name. When the id matches no row, every same-named schedule counts: inserting
            // "Weekly" while schedule 5 has that name counts 1 and returns 0.
            if (Convert.ToInt32(cls_Common.GetDataSet("SELECT COUNT(*) FROM EmailSchedule WHERE ScheduleName = @ScheduleName AND ScheduleId <> @ScheduleId", p).Tables[0].Rows[0][0]) > 0)
            {
                return 0;
            }
            // MySQL accepts SET col = value in both INSERT and UPDATE, so one list serves both
            // branches. ScheduleId is not in the list, so an update keeps its key.
            string columns = " SET ScheduleName = @ScheduleName, ReportId = @ReportId, Frequency = @Frequency, DayToSend = @DayToSend, DayFrom = @DayFrom, DayTo = @DayTo, DateToSend = @DateToSend, DateFrom = @DateFrom, DateTo = @DateTo, TimeToSend = @TimeToSend, CreatedBy = @CreatedBy, EmailSendType = @EmailSendType, Authentication = @Authentication, FileType = @FileType, IsActive = @IsActive, ReportName = @ReportName, ToWhom = @ToWhom, TimeSendOption = @TimeSendOption, IsReportingTo = @IsReportingTo";
            if (tag == "I")
            {
                // LAST_INSERT_ID runs in the same batch on the same connection, so it returns the
                // id just generated.
                return Convert.ToInt32(cls_Common.GetDataSet("INSERT INTO EmailSchedule" + columns + "; SELECT LAST_INSERT_ID()", p).Tables[0].Rows[0][0]);
            }
            // Any tag other than "I" ends up here, and the caller gets back the id it passed in.
            cls_Common.GetDataSet("UPDATE EmailSchedule" + columns + " WHERE ScheduleId = @ScheduleId", p);
            return scheduleId;
        }

        public void InsertUpdateEmailTemplate(int scheduleId, string subject, string emailContent, string tag)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            p.Add("@Subject", subject);
            p.Add("@EmailContent", emailContent);
            // REPLACE INTO deletes a row that collides on a unique key and then inserts. If
            // EmailTemplate keys on ScheduleId, a repeated save rewrites the template instead of
            // adding a second one.
            cls_Common.GetDataSet("REPLACE INTO EmailTemplate (ScheduleId, Subject, EmailContent) VALUES (@ScheduleId, @Subject, @EmailContent)", p);
        }

        public void InsertUpdateEmailScheduleFilters(int scheduleId, string filters, string reportType, string tag, int companyId)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            p.Add("@Filters", filters);
            p.Add("@ReportType", reportType);
            p.Add("@CompanyId", companyId);
            // Uses the same REPLACE pattern as the template, so there is one filters row per
            // schedule if ScheduleId is unique here.
            cls_Common.GetDataSet("REPLACE INTO EmailScheduleFilters (ScheduleId, Filters, ReportType, CompanyId) VALUES (@ScheduleId, @Filters, @ReportType, @CompanyId)", p);
        }

        /// <summary>
        /// Removes the schedule's stored addresses, the reporting-to ones too, before they are stored anew.
        /// </summary>
        public void DeleteMailIDBeforeInserting(int scheduleId)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            // Both tables are cleared in one batch before InsertMailIds re-adds the addresses.
            // Without this, the old addresses would stay beside the new ones.
            cls_Common.GetDataSet("DELETE FROM EmailScheduleMailIds WHERE ScheduleId = @ScheduleId; DELETE FROM ReportingToEmailIds WHERE ScheduleId = @ScheduleId", p);
        }

        public void InsertMailIds(int scheduleId, string emailType, string emailId, int employeeId)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            p.Add("@EmailType", emailType);
            p.Add("@Email_Id", emailId);
            p.Add("@EmployeeId", employeeId);
            // SelectEmailScheduleBasedOnId reads rows back only by EmailType 'To' or 'CC'.
            cls_Common.GetDataSet("INSERT INTO EmailScheduleMailIds (ScheduleId, EmailType, Email_Id, EmployeeId) VALUES (@ScheduleId, @EmailType, @Email_Id, @EmployeeId)", p);
        }

        /// <summary>
        /// Stores the employees ticked (emailScheduler_flag 1) in the employee DataSet's XML, in place of the schedule's earlier ones.
        /// </summary>
        public void InsertAndUpdatEmployeeDetails(int scheduleId, string employeesXml)
        {
            // ReadXml without a schema reads every column as a string. The XML needs Employee_Id
            // and emailScheduler_flag columns, like those the employee searches return.
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(employeesXml));
            // The earlier employees are deleted first, so unticked employees disappear. If no row
            // is ticked, the schedule ends up with no employees.
            DeleteEmployeeDetails(scheduleId);
            // The filter compares against the string '1' because the flag was read from XML text.
            foreach (DataRow dr in ds.Tables[0].Select("emailScheduler_flag = '1'"))
            {
                Hashtable p = new Hashtable();
                p.Add("@ScheduleId", scheduleId);
                p.Add("@Employee_Id", Convert.ToInt32(dr["Employee_Id"]));
                cls_Common.GetDataSet("INSERT INTO EmailScheduleEmployees (ScheduleId, Employee_Id) VALUES (@ScheduleId, @Employee_Id)", p);
            }
        }

        public void DeleteEmployeeDetails(int scheduleId)
        {
            Hashtable p = new Hashtable();
            p.Add("@ScheduleId", scheduleId);
            cls_Common.GetDataSet("DELETE FROM EmailScheduleEmployees WHERE ScheduleId = @ScheduleId", p);
        }
    }
}
