/* Art repository schema 3.0 to 4.0: field values in Unicode of any length, and the type (RepositoryMode) of each repository; the repositories there are ART repositories. */
ALTER TABLE [Fields] ALTER COLUMN [FieldValueRaw] [nvarchar](max) NOT NULL
GO
ALTER TABLE [Applications] ADD [RepositoryType] [int] NULL
GO
UPDATE [Applications] SET [RepositoryType] = 1
GO
