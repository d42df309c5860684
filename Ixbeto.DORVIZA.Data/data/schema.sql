-- The DORVIZA database: the tables and columns that the SQL of the program uses, in Jet's types
-- (BIT is Yes/No, BLOB is OLE Object). The build makes DORVIZA-empty.dat from this file alone and
-- DORVIZA.dat (the template) from this file and seed.sql.
CREATE TABLE Methodology (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Description TEXT, IsCore BIT NOT NULL DEFAULT 0,
  RoadmapID INTEGER, TutorialID INTEGER, HelpID INTEGER, HomeID INTEGER, DocumentID INTEGER);
CREATE TABLE Document (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, MethodologyID INTEGER, FileName TEXT,
  ExportedFileExt TEXT, ParentID INTEGER, DocumentTypeID INTEGER, Sequence INTEGER NOT NULL DEFAULT 0, ShortcutID INTEGER,
  Content BLOB, Summary TEXT, Keywords TEXT, IsPrintable BIT NOT NULL DEFAULT 0, IsExportable BIT NOT NULL DEFAULT 0,
  IsSearchable BIT NOT NULL DEFAULT 0, IsTrialContent BIT NOT NULL DEFAULT 0, HasExportContent BIT NOT NULL DEFAULT 0,
  IsUserEditable BIT NOT NULL DEFAULT 0);
CREATE TABLE DocumentIndex (ID INTEGER PRIMARY KEY AUTOINCREMENT, DocumentID INTEGER, ContentText TEXT);
CREATE TABLE ExportDocument (ID INTEGER PRIMARY KEY AUTOINCREMENT, DocumentID INTEGER, ExportContent BLOB);
CREATE TABLE RelatedDocument (ID INTEGER PRIMARY KEY AUTOINCREMENT, DocumentID INTEGER, RelatedDocumentID INTEGER);
CREATE TABLE DocumentLink (ID INTEGER PRIMARY KEY AUTOINCREMENT, DocumentID INTEGER, LinkedDocumentID INTEGER,
  StartIndex INTEGER, EndIndex INTEGER);
CREATE TABLE IndexTerm (ID INTEGER PRIMARY KEY AUTOINCREMENT, Term TEXT);
CREATE TABLE IndexTermDocument (TermID INTEGER, DocumentID INTEGER);
CREATE TABLE [Image] (ID INTEGER PRIMARY KEY AUTOINCREMENT, MethodologyID INTEGER, FileName TEXT, ImageContent BLOB);
CREATE TABLE DocumentImage (DocumentID INTEGER, ImageID INTEGER);
CREATE TABLE DatabaseVersion (ID INTEGER PRIMARY KEY AUTOINCREMENT, Version INTEGER NOT NULL);
INSERT INTO DatabaseVersion (Version) VALUES (1);
