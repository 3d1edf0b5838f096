DELETE FROM PayloadSchemas WHERE Name = 'Backup';
INSERT INTO PayloadSchemas (Name, SchemaText) VALUES ('Backup', 'PAYLOAD_SCHEMA');
