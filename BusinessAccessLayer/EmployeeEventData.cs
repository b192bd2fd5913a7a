using System.Collections;
using System.Data;

namespace BusinessAccessLayer
{
    public class EmployeeEventData
    {
        // Columns of both employee lists, before their emailScheduler_flag.
        private const string EmployeeColumns = "e.Employee_Id, e.Employee_Code_Id, e.Employee_Name, e.EmailId, e.Employee_Status, e.Gender, ";

        /// <summary>
        /// The employees by name, code and gender ("Both" for all), flagged 1 where ticked for the schedule.
        /// </summary>
        public DataSet Search_EmployeeDetailsbyName(string employeeName, string employeeCode, string userGroupName, string levelRights, string gradeLevel, string employeeCategory, string employeeType, int shift, int empAutoId, bool applnMode, int designationId, int parentId, int levelId, string gender, int loginEmpAutoId, int scheduleId, int reserved1, int reserved2, int reserved3, int reserved4, int reserved5)
        {
            Hashtable p = new Hashtable();
            p.Add("@EmployeeName", employeeName);
            p.Add("@EmployeeCode", employeeCode);
            p.Add("@Gender", gender);
            p.Add("@ScheduleId", scheduleId);
            return cls_Common.GetDataSet("SELECT " + EmployeeColumns + "CASE WHEN s.Employee_Id IS NULL THEN 0 ELSE 1 END AS emailScheduler_flag FROM Employees e LEFT JOIN EmailScheduleEmployees s ON s.Employee_Id = e.Employee_Id AND s.ScheduleId = @ScheduleId WHERE e.Employee_Name LIKE CONCAT('%', @EmployeeName, '%') AND e.Employee_Code_Id LIKE CONCAT(@EmployeeCode, '%') AND (@Gender = 'Both' OR e.Gender = @Gender) ORDER BY e.Employee_Code_Id", p);
        }

        /// <summary>
        /// By @tag: "ReportingTo" the employees who are another's reporting-to manager; "CCEmailId" the default CC
        /// addresses; "S" and "SCC" the schedule's stored managers (with their flags) and CC addresses;
        /// "I", "U" and "chk" store a schedule's address with its flag, or update the flag of one stored.
        /// </summary>
        public DataSet GetReportingToEmailIds(Hashtable parameters)
        {
            switch ((string)parameters["@tag"])
            {
                case "ReportingTo":
                    return cls_Common.GetDataSet("SELECT " + EmployeeColumns + "0 AS emailScheduler_flag FROM Employees e WHERE EXISTS (SELECT 1 FROM Employees r WHERE r.ReportingTo = e.Employee_Id) ORDER BY e.Employee_Code_Id", parameters);
                case "CCEmailId":
                    return cls_Common.GetDataSet("SELECT CCEmailID FROM DefaultCCEmailIds", parameters);
                case "S":
                    return cls_Common.GetDataSet("SELECT " + EmployeeColumns + "r.IsFlag AS emailScheduler_flag FROM ReportingToEmailIds r JOIN Employees e ON e.Employee_Id = r.EmployeeID WHERE r.ScheduleId = @ScheduleId AND r.EmailType = 'To' ORDER BY e.Employee_Code_Id", parameters);
                case "SCC":
                    return cls_Common.GetDataSet("SELECT Email_Id AS CCEmailID FROM ReportingToEmailIds WHERE ScheduleId = @ScheduleId AND EmailType = 'CC'", parameters);
                default:
                    if (!parameters.ContainsKey("@EmployeeID"))
                    {
                        parameters.Add("@EmployeeID", 0);
                    }
                    return cls_Common.GetDataSet("INSERT INTO ReportingToEmailIds (ScheduleId, Email_Id, EmailType, EmployeeID, IsFlag) VALUES (@ScheduleId, @Email_Id, @EmailType, @EmployeeID, @IsFlag) ON DUPLICATE KEY UPDATE IsFlag = @IsFlag", parameters);
            }
        }
    }
}
