IF OBJECT_ID(N'[FORUM_Category]') IS NULL CREATE TABLE FORUM_Category (
	CategoryID nvarchar(50) NOT NULL PRIMARY KEY,
	CategoryName nvarchar(255),
	Description nvarchar(1000),
	ParentID nvarchar(50),
	OrderIndex int DEFAULT 0
)
GO
IF OBJECT_ID(N'[FORUM_Forum]') IS NULL CREATE TABLE FORUM_Forum (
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
IF OBJECT_ID(N'[FORUM_Topic]') IS NULL CREATE TABLE FORUM_Topic (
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
IF OBJECT_ID(N'[FORUM_Reply]') IS NULL CREATE TABLE FORUM_Reply (
	ReplyID int IDENTITY(1,1) PRIMARY KEY,
	TopicID int,
	Content ntext,
	UserName nvarchar(50),
	PostedDate datetime,
	ModifyUser nvarchar(50),
	ModifyDate datetime
)
GO
IF OBJECT_ID(N'[FORUM_Member]') IS NULL CREATE TABLE FORUM_Member (
	UserName nvarchar(50) NOT NULL PRIMARY KEY,
	Posts int DEFAULT 0,
	Slogan nvarchar(255) DEFAULT '',
	ImageUrl nvarchar(255) DEFAULT '',
	Sign nvarchar(1000) DEFAULT '',
	Url nvarchar(255) DEFAULT ''
)
GO
