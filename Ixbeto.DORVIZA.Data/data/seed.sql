-- The fewest rows the start and the jobs need: the system (20) and default (25) methodologies that
-- Settings names, the home pages 100000001 and 100000217, and the pages that the section tabs
-- look up by name. Links between pages are written as ID + ".pm~", as the program stores them.
INSERT INTO Methodology (ID, Name, Description, IsCore, DocumentID) VALUES
  (20, 'DORVIZA System', 'Pages used by DORVIZA itself', 1, 100000010),
  (25, 'DORVIZA Methodology', 'The default DORVIZA methodology', 1, 100000217);
UPDATE Methodology SET RoadmapID = 100000217, HomeID = 100000217 WHERE ID = 25;
INSERT INTO Document (ID, Name, MethodologyID, FileName, ExportedFileExt, ParentID, DocumentTypeID, Sequence, Content,
  Summary, Keywords, IsPrintable, IsExportable, IsSearchable, IsUserEditable) VALUES
  (100000010, 'DORVIZA System', 20, 'System.htm', '', NULL, 8, 1,
    CAST('<html><body><h1>DORVIZA System</h1></body></html>' AS BLOB), '', '', 1, 0, 0, 0),
  (100000217, 'Roadmap', 25, 'Roadmap.htm', '', NULL, 7, 1,
    CAST('<html><body><h1>Roadmap</h1><p>Start with <a href="100000001.pm~">Starting Off</a>, then follow the <a href="100000002.pm~">Project Lifecycle</a>.</p></body></html>' AS BLOB),
    'The way through the methodology', 'roadmap', 1, 1, 1, 1),
  (100000001, 'Starting Off', 25, 'Welcome.htm', '', 100000217, 6, 1,
    CAST('<html><body><h1>Welcome to DORVIZA</h1><p>Read the <a href="100000002.pm~">Project Lifecycle</a> or see the <a href="100000003.pm~#list">Templates</a>.</p></body></html>' AS BLOB),
    'Where to begin', 'welcome', 1, 1, 1, 1),
  (100000002, 'Project Lifecycle', 25, 'Project Lifecycle.htm', '', 100000217, 4, 2,
    CAST('<html><body><h1>Project Lifecycle</h1><p>A project runs through <a href="100000005.pm~">Project Initiation</a> and on to closure.</p></body></html>' AS BLOB),
    'The phases of a project', 'lifecycle', 1, 1, 1, 1),
  (100000005, 'Project Initiation', 25, 'Project Initiation.htm', '', 100000002, 4, 1,
    CAST('<html><body><h1>Project Initiation</h1><p>Define the project and its business case.</p></body></html>' AS BLOB),
    'The first phase', 'initiation', 1, 1, 1, 1),
  (100000003, 'Templates', 25, 'Templates.htm', '', 100000217, 1, 3,
    CAST('<html><body><h1>Templates</h1><a name="list"></a><p>Templates for each phase.</p></body></html>' AS BLOB),
    'Templates for each phase', 'templates', 1, 1, 1, 1),
  (100000004, 'Examples', 25, 'Examples.htm', '', 100000217, 2, 4,
    CAST('<html><body><h1>Examples</h1><p>Worked examples of the templates.</p></body></html>' AS BLOB),
    'Worked examples', 'examples', 1, 1, 1, 1);
INSERT INTO DocumentIndex (DocumentID, ContentText) SELECT ID, Name FROM Document;
INSERT INTO RelatedDocument (DocumentID, RelatedDocumentID) VALUES (100000001, 100000002), (100000002, 100000001);
INSERT INTO IndexTerm (ID, Term) VALUES (1, 'Lifecycle');
INSERT INTO IndexTermDocument (TermID, DocumentID) VALUES (1, 100000002), (1, 100000005);
