-- Schema and rows of the Email Schedule page; the start script loads it anew each time.
DROP DATABASE IF EXISTS emailschedule;
CREATE DATABASE emailschedule CHARACTER SET utf8mb4;
USE emailschedule;

CREATE TABLE EmailReports (pageId INT PRIMARY KEY, displayName VARCHAR(100) NOT NULL, path VARCHAR(200) NOT NULL);
CREATE TABLE EmailReportUserGroups (pageId INT NOT NULL, UserGroupName VARCHAR(50) NOT NULL, PRIMARY KEY (pageId, UserGroupName));
CREATE TABLE EmailSchedule (ScheduleId INT AUTO_INCREMENT PRIMARY KEY, ScheduleName VARCHAR(100) NOT NULL UNIQUE, ReportId INT, ReportName VARCHAR(100),
  Frequency VARCHAR(10), DayToSend VARCHAR(10), DayFrom VARCHAR(10), DayTo VARCHAR(10), DateToSend INT, DateFrom INT, DateTo INT, TimeToSend VARCHAR(10),
  CreatedBy INT, EmailSendType INT, Authentication INT, FileType VARCHAR(10), IsActive TINYINT(1), ToWhom TINYINT(1), TimeSendOption INT, IsReportingTo INT);
CREATE TABLE EmailTemplate (ScheduleId INT PRIMARY KEY, Subject VARCHAR(200), EmailContent TEXT);
CREATE TABLE EmailScheduleFilters (ScheduleId INT PRIMARY KEY, Filters TEXT, ReportType VARCHAR(10), CompanyId INT);
CREATE TABLE EmailScheduleMailIds (Id INT AUTO_INCREMENT PRIMARY KEY, ScheduleId INT NOT NULL, EmailType VARCHAR(5) NOT NULL, Email_Id VARCHAR(100) NOT NULL, EmployeeId INT);
CREATE TABLE Employees (Employee_Id INT PRIMARY KEY, Employee_Code_Id VARCHAR(20) NOT NULL, Employee_Name VARCHAR(100) NOT NULL, EmailId VARCHAR(100) NOT NULL,
  Employee_Status VARCHAR(10) NOT NULL, Gender VARCHAR(10) NOT NULL, ReportingTo INT);
CREATE TABLE EmailScheduleEmployees (ScheduleId INT NOT NULL, Employee_Id INT NOT NULL, PRIMARY KEY (ScheduleId, Employee_Id));
CREATE TABLE ReportingToEmailIds (ScheduleId INT NOT NULL, Email_Id VARCHAR(100) NOT NULL, EmailType VARCHAR(5) NOT NULL, EmployeeID INT NOT NULL, IsFlag INT NOT NULL,
  PRIMARY KEY (ScheduleId, EmailType, Email_Id, EmployeeID));
CREATE TABLE DefaultCCEmailIds (CCEmailID VARCHAR(100) PRIMARY KEY);

INSERT INTO EmailReports VALUES (0, 'Select_ReportName', ''),
  (34, 'Report_Absent', 'stubs/ReportFilters.htm'), (37, 'Report_LateInEarlyOut', 'stubs/ReportFilters.htm'),
  (40, 'Report_Attendance', 'stubs/ReportFilters.htm'), (183, 'Report_RawData', 'stubs/ReportFilters.htm'),
  (185, 'Report_CountFactor_WorkingDays', 'stubs/ReportFilters.htm');
INSERT INTO EmailReportUserGroups VALUES (34, 'SuperAdmin'), (37, 'SuperAdmin'), (40, 'SuperAdmin'), (183, 'SuperAdmin'), (185, 'SuperAdmin'),
  (34, 'Admin'), (37, 'Admin'), (40, 'Admin');

INSERT INTO Employees VALUES (1, 'E001', 'Asha Rao', 'asha@example.com', 'Active', 'Female', NULL),
  (2, 'E002', 'Ben Ortiz', 'ben@example.com', 'Active', 'Male', 1), (3, 'E003', 'Chen Li', 'chen@example.com', 'Active', 'Female', 1),
  (4, 'E004', 'Dev Patel', 'dev@example.com', 'Active', 'Male', 1), (5, 'E005', 'Eva Novak', '', 'Active', 'Female', 1),
  (6, 'E006', 'Femi Ade', 'femi@example.com', 'Active', 'Male', 1), (7, 'E007', 'Gita Sen', 'gita@example.com', 'Active', 'Female', 8),
  (8, 'E008', 'Hugo Brun', 'hugo@example.com', 'Active', 'Male', NULL), (9, 'E009', 'Ines Vidal', 'ines@example.com', 'Active', 'Female', 8),
  (10, 'E010', 'Jon Berg', 'jon@example.com', 'Active', 'Male', 8), (11, 'E011', 'Kim Park', 'kim@example.com', 'Active', 'Female', 8),
  (12, 'E012', 'Luis Mora', 'luis@example.com', 'Active', 'Male', 14), (13, 'E013', 'Mia Stone', 'mia@example.com', 'Inactive', 'Female', 8),
  (14, 'E014', 'Noah Kent', 'noah@example.com', 'Inactive', 'Male', NULL);
INSERT INTO DefaultCCEmailIds VALUES ('hr@example.com'), ('payroll@example.com');

INSERT INTO EmailSchedule VALUES (1, 'System- Monthly Attendance Report', 40, 'Attendance Report', 'Monthly', 'Sunday', 'Sunday', 'Saturday', 1, 1, 31, '08:00',
  1, 1, 0, 'PDF', 1, 0, 1, 0);
INSERT INTO EmailTemplate VALUES (1, 'Monthly attendance', 'The attendance report of last month.');
INSERT INTO EmailScheduleFilters VALUES (1, '@fromDat= Duration_From ,@ToDat= Duration_To ,@EmployeeId=,@shift=0,@Gender=Both,@ParentId=1', '0', 1);
INSERT INTO EmailScheduleMailIds (ScheduleId, EmailType, Email_Id, EmployeeId) VALUES (1, 'To', 'hr@example.com', 0);
