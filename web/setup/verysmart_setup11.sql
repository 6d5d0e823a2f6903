IF OBJECT_ID(N'[SYS_Site]') IS NULL CREATE TABLE SYS_Site (
	SiteName nvarchar(100) NOT NULL PRIMARY KEY,
	Title nvarchar(255) NOT NULL DEFAULT '',
	Description nvarchar(1000) NOT NULL DEFAULT '',
	Skin nvarchar(50) DEFAULT '',
	Nick nvarchar(100) DEFAULT '',
	Transfer nvarchar(255) DEFAULT ''
)
GO
IF OBJECT_ID(N'[SYS_Desktop]') IS NULL CREATE TABLE SYS_Desktop (
	ID int IDENTITY(1,1) PRIMARY KEY,
	SiteName nvarchar(100),
	DesktopName nvarchar(100),
	Title nvarchar(255),
	Description nvarchar(1000),
	DesktopPath nvarchar(255) DEFAULT '',
	IsHome bit DEFAULT 0,
	OrderIndex int DEFAULT 0
)
GO
IF OBJECT_ID(N'[SYS_Module]') IS NULL CREATE TABLE SYS_Module (
	ModuleID nvarchar(50) NOT NULL PRIMARY KEY,
	Name nvarchar(100),
	Description nvarchar(1000)
)
GO
IF OBJECT_ID(N'[SYS_Domain]') IS NULL CREATE TABLE SYS_Domain (
	ID int IDENTITY(1,1) PRIMARY KEY,
	ModuleID nvarchar(50),
	Keyword nvarchar(50),
	Name nvarchar(100),
	Description nvarchar(1000)
)
GO
IF OBJECT_ID(N'[SYS_Action]') IS NULL CREATE TABLE SYS_Action (
	ID int IDENTITY(1,1) PRIMARY KEY,
	DomainID int,
	Keyword nvarchar(50),
	ControlPath nvarchar(255),
	SettingPath nvarchar(255),
	IsView bit DEFAULT 0
)
GO
IF OBJECT_ID(N'[SYS_Window]') IS NULL CREATE TABLE SYS_Window (
	ID int IDENTITY(1,1) PRIMARY KEY,
	DesktopID int,
	ActionID int,
	Title nvarchar(255),
	PanelSide nvarchar(50),
	OrderIndex int DEFAULT 0,
	UseFrame bit DEFAULT 0,
	FramePath nvarchar(255) DEFAULT ''
)
GO
IF OBJECT_ID(N'[SYS_Setting]') IS NULL CREATE TABLE SYS_Setting (
	WindowID int,
	SettingName nvarchar(100),
	SettingValue ntext
)
GO
IF OBJECT_ID(N'[SYS_ModSetting]') IS NULL CREATE TABLE SYS_ModSetting (
	ModuleID nvarchar(50),
	SettingKey nvarchar(100),
	SettingValue ntext
)
GO
IF OBJECT_ID(N'[SYS_ClientLog]') IS NULL CREATE TABLE SYS_ClientLog (
	LogDate datetime,
	IP nvarchar(50)
)
GO
IF OBJECT_ID(N'[USR_Users]') IS NULL CREATE TABLE USR_Users (
	UserName nvarchar(50) NOT NULL PRIMARY KEY,
	Password nvarchar(100),
	Fullname nvarchar(100),
	Email nvarchar(100),
	RegistedDate datetime,
	IsSuperAdmin bit DEFAULT 0,
	Staff bit DEFAULT 0
)
GO
IF OBJECT_ID(N'[DocumentHtml]') IS NULL CREATE TABLE DocumentHtml (
	WindowID int NOT NULL PRIMARY KEY,
	Content ntext,
	CacheTime int DEFAULT 0
)
GO
IF OBJECT_ID(N'[Downloads]') IS NULL CREATE TABLE Downloads (
	ID nvarchar(50) NOT NULL PRIMARY KEY,
	Filename nvarchar(255),
	Description nvarchar(1000),
	Username nvarchar(50),
	PostedDate datetime,
	Downloads int DEFAULT 0
)
GO
