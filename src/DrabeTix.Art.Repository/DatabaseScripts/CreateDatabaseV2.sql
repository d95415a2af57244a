/* Art repository schema 2.1: the tables and columns that DatabaseProceduresV3 and ServerProcedures name. */
CREATE TABLE [Mandants] (
	[MandantID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[MandantName] [nvarchar](256) NOT NULL
)
GO
CREATE TABLE [Categories] (
	[CategoryID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[CategoryName] [nvarchar](256) NOT NULL,
	[Description] [nvarchar](256) NOT NULL,
	[MandantID] [int] NOT NULL
)
GO
CREATE TABLE [Applications] (
	[ApplicationID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ApplicationName] [nvarchar](256) NOT NULL,
	[MandantID] [int] NOT NULL
)
GO
CREATE TABLE [Documents] (
	[DocumentID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] [nvarchar](256) NOT NULL,
	[DocState] [nvarchar](256) NOT NULL,
	[TemplateID] [int] NOT NULL,
	[DocType] [nvarchar](256) NOT NULL,
	[DocTypeExtraction] [nvarchar](256) NOT NULL,
	[DocTypeFeedback] [nvarchar](256) NOT NULL,
	[DocTypeFeedbackState] [nvarchar](256) NOT NULL,
	[CreateDate] [nvarchar](256) NOT NULL,
	[FeedbackDate] [nvarchar](256) NOT NULL,
	[Version] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL,
	[CategoryID] [int] NOT NULL,
	[ApplicationID] [int] NOT NULL,
	[MandantID] [int] NOT NULL,
	[Compiled] [image] NOT NULL
)
GO
CREATE TABLE [Fields] (
	[DocumentID] [int] NOT NULL,
	[FieldName] [nvarchar](256) NOT NULL,
	[FieldValueRaw] [varchar](255) NOT NULL,
	[FieldPositionRaw] [nvarchar](256) NOT NULL,
	[FieldValueExtraction] [nvarchar](1024) NOT NULL,
	[FieldPositionExtraction] [nvarchar](256) NOT NULL,
	[FieldState] [nvarchar](256) NOT NULL,
	[FieldValueFeedback] [nvarchar](1024) NOT NULL,
	[FieldPositionFeedback] [nvarchar](256) NOT NULL,
	[FieldStateFeedback] [nvarchar](256) NOT NULL,
	[NumberOfFeedbackOK] [int] NOT NULL,
	[NumberOfFeedbackSubst] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL
)
GO
CREATE TABLE [Images] (
	[DocumentID] [int] NOT NULL,
	[ImageIndex] [smallint] NOT NULL,
	[Guid] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](64) NOT NULL,
	[Type] [nvarchar](64) NOT NULL,
	[Image] [image] NOT NULL
)
GO
CREATE TABLE [Fulltexts] (
	[DocumentID] [int] NOT NULL,
	[FulltextIndex] [smallint] NOT NULL,
	[Type] [int] NOT NULL,
	[Data] [image] NOT NULL
)
GO
/* the states a document takes (Documents.DocState) */
CREATE TABLE [State] (
	[StateName] [nvarchar](256) NOT NULL PRIMARY KEY
)
GO
INSERT INTO [State] ([StateName]) VALUES (N'active')
INSERT INTO [State] ([StateName]) VALUES (N'unconfirmed')
INSERT INTO [State] ([StateName]) VALUES (N'extended')
INSERT INTO [State] ([StateName]) VALUES (N'excluded')
GO
