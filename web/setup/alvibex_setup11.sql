CREATE TABLE SYS_Site (
	SiteName nvarchar(100) NOT NULL PRIMARY KEY,
	Title nvarchar(255) NOT NULL DEFAULT '',
	Description nvarchar(1000) NOT NULL DEFAULT '',
	Skin nvarchar(50) DEFAULT '',
	Nick nvarchar(100) DEFAULT '',
	Transfer nvarchar(255) DEFAULT ''
)
GO
CREATE TABLE SYS_Desktop (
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
CREATE TABLE SYS_Module (
	ModuleID nvarchar(50) NOT NULL PRIMARY KEY,
	Name nvarchar(100),
	Description nvarchar(1000)
)
GO
CREATE TABLE SYS_Domain (
	ID int IDENTITY(1,1) PRIMARY KEY,
	ModuleID nvarchar(50),
	Keyword nvarchar(50),
	Name nvarchar(100),
	Description nvarchar(1000)
)
GO
CREATE TABLE SYS_Action (
	ID int IDENTITY(1,1) PRIMARY KEY,
	DomainID int,
	Keyword nvarchar(50),
	ControlPath nvarchar(255),
	SettingPath nvarchar(255),
	IsView bit DEFAULT 0
)
GO
CREATE TABLE SYS_Window (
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
CREATE TABLE SYS_Setting (
	WindowID int,
	SettingName nvarchar(100),
	SettingValue ntext
)
GO
CREATE TABLE SYS_ModSetting (
	ModuleID nvarchar(50),
	SettingKey nvarchar(100),
	SettingValue ntext
)
GO
CREATE TABLE SYS_ClientLog (
	LogDate datetime,
	IP nvarchar(50)
)
GO
CREATE TABLE USR_Users (
	UserName nvarchar(50) NOT NULL PRIMARY KEY,
	Password nvarchar(100),
	Fullname nvarchar(100),
	Email nvarchar(100),
	RegistedDate datetime,
	IsSuperAdmin bit DEFAULT 0,
	Staff bit DEFAULT 0
)
GO
CREATE TABLE DocumentHtml (
	WindowID int NOT NULL PRIMARY KEY,
	Content ntext,
	CacheTime int DEFAULT 0
)
GO
CREATE TABLE Downloads (
	ID nvarchar(50) NOT NULL PRIMARY KEY,
	Filename nvarchar(255),
	Description nvarchar(1000),
	Username nvarchar(50),
	PostedDate datetime,
	Downloads int DEFAULT 0
)
GO
CREATE TABLE FORUM_Category (
	CategoryID nvarchar(50) NOT NULL PRIMARY KEY,
	CategoryName nvarchar(255),
	Description nvarchar(1000),
	ParentID nvarchar(50),
	OrderIndex int DEFAULT 0
)
GO
CREATE TABLE FORUM_Forum (
	ForumID nvarchar(50) NOT NULL PRIMARY KEY,
	ForumName nvarchar(255),
	CategoryID nvarchar(50),
	Description nvarchar(1000),
	OrderIndex int DEFAULT 0,
	TotalTopic int DEFAULT 0,
	TotalView int DEFAULT 0,
	TotalReply int DEFAULT 0
)
GO
CREATE TABLE FORUM_Topic (
	TopicID int IDENTITY(1,1) PRIMARY KEY,
	ForumID nvarchar(50),
	TopicName nvarchar(255),
	TotalView int DEFAULT 0,
	TotalReply int DEFAULT 0,
	AlwayTop bit DEFAULT 0,
	Locked bit DEFAULT 0,
	Creator nvarchar(50),
	PostedDate datetime,
	ModifyUser nvarchar(50),
	ModifyDate datetime
)
GO
CREATE TABLE FORUM_Reply (
	ReplyID int IDENTITY(1,1) PRIMARY KEY,
	TopicID int,
	Content ntext,
	UserName nvarchar(50),
	PostedDate datetime,
	ModifyUser nvarchar(50),
	ModifyDate datetime
)
GO
CREATE TABLE FORUM_Member (
	UserName nvarchar(50) NOT NULL PRIMARY KEY,
	Posts int DEFAULT 0,
	Slogan nvarchar(255) DEFAULT '',
	ImageUrl nvarchar(255) DEFAULT '',
	Sign nvarchar(1000) DEFAULT '',
	Url nvarchar(255) DEFAULT ''
)
GO
