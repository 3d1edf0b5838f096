IF NOT EXISTS (SELECT * FROM sys.tables WHERE name = 'PayloadSchemas') CREATE TABLE PayloadSchemas (Name NVARCHAR(128) NOT NULL PRIMARY KEY, SchemaText NTEXT NOT NULL);
