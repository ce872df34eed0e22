-- Schema of the WebSchedule database that MonthDataClassesDataContext (src/MonthDataService.cs) maps:
-- the table dbo.SLMonthPlannerItems with the columns of SLMonthPlannerItem's Column attributes.
CREATE DATABASE WebSchedule;
GO
USE WebSchedule;
GO
CREATE TABLE dbo.SLMonthPlannerItems (
    ID int NOT NULL IDENTITY(1,1) PRIMARY KEY,
    Subject nvarchar(50) NULL,
    Notes nvarchar(500) NULL,
    StartTime datetime NULL,
    EndTime datetime NULL,
    FirstStartTime datetime NULL,
    FirstEndTime datetime NULL,
    Recurrency nvarchar(500) NULL,
    ResourceID int NULL
);
GO
