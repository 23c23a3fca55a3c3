-- Ping content database, SQLite form (the stand-in for its SQL Server database).
-- Stored procedures are rows of Procedures (Name, Body), run by the System.Data.SqlClient stand-in.

CREATE TABLE Portals (ID INTEGER PRIMARY KEY, Name TEXT, Currency TEXT);
CREATE TABLE PortalMasterPrices (ID INTEGER PRIMARY KEY, PortalID INTEGER NOT NULL, ContentType INTEGER NOT NULL, PriceClass TEXT, Price NUMERIC NOT NULL, Currency TEXT);
CREATE TABLE SubscriberContentPrices (ID INTEGER PRIMARY KEY, PortalID INTEGER NOT NULL, SubscriptionTypeID INTEGER NOT NULL, ContentTypeID INTEGER NOT NULL, Amount NUMERIC NOT NULL);
CREATE TABLE BlockedMsisdns (ID INTEGER PRIMARY KEY, PortalID INTEGER NOT NULL, Msisdn TEXT);
CREATE TABLE Sms (ID INTEGER PRIMARY KEY);
CREATE TABLE Downloads (ID INTEGER PRIMARY KEY, TransactionID TEXT, CreateDate TEXT, UserIP TEXT);

CREATE TABLE OperatingSystems (ID INTEGER PRIMARY KEY, Name TEXT);
INSERT INTO OperatingSystems VALUES (1, 'Android'), (2, 'Symbian'), (3, 'iOS'), (4, 'Windows Phone');
CREATE TABLE HandsetBrands (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE Handsets (ID INTEGER PRIMARY KEY, BrandID INTEGER NOT NULL REFERENCES HandsetBrands (ID), Model TEXT NOT NULL, SeriesID INTEGER,
    OperatingSystemID INTEGER REFERENCES OperatingSystems (ID), ScrWid INTEGER, ScrHeg INTEGER, TouchScreen INTEGER);
CREATE TABLE HandsetModelAlternateNames (ID INTEGER PRIMARY KEY, HandsetID INTEGER NOT NULL REFERENCES Handsets (ID), Name TEXT NOT NULL);
CREATE TABLE HandsetDetectionSources (ID INTEGER PRIMARY KEY, Name TEXT);
INSERT INTO HandsetDetectionSources VALUES (1, 'Agent');
CREATE TABLE HandsetUserAgents (UserAgent TEXT NOT NULL, DetectionSourceID INTEGER NOT NULL REFERENCES HandsetDetectionSources (ID),
    HandsetID INTEGER NOT NULL REFERENCES Handsets (ID), PRIMARY KEY (UserAgent, DetectionSourceID));
CREATE VIEW HandsetList AS
    SELECT h.ID, h.BrandID, b.Name AS Brand, h.Model, h.OperatingSystemID, o.Name AS OperatingSystem, h.ScrWid, h.ScrHeg, h.TouchScreen
    FROM Handsets h JOIN HandsetBrands b ON b.ID = h.BrandID LEFT JOIN OperatingSystems o ON o.ID = h.OperatingSystemID;

-- ContentType: 1 game, 2 wallpaper. A wallpaper's specific price, when set, replaces the portal's master price.
CREATE TABLE Providers (ID INTEGER PRIMARY KEY, CoName TEXT);
CREATE TABLE Contents (ID INTEGER PRIMARY KEY, ContentType INTEGER NOT NULL, ContentName TEXT, ProviderID INTEGER NOT NULL REFERENCES Providers (ID),
    PriceClass TEXT, SpecificPriceAmount NUMERIC, SpecificPriceCurrency TEXT);
CREATE TABLE ContentTexts (ContentID INTEGER NOT NULL REFERENCES Contents (ID), Language TEXT NOT NULL, Title TEXT, ShortDescription TEXT,
    LongDescription TEXT, Description TEXT, Controls TEXT, Copyright TEXT, Features TEXT, HowToPlay TEXT, Overview TEXT, PRIMARY KEY (ContentID, Language));
CREATE TABLE ContentGroups (PortalID INTEGER NOT NULL, ID TEXT NOT NULL, Language TEXT NOT NULL, Dspt TEXT, PRIMARY KEY (PortalID, ID, Language));
CREATE TABLE PortalContents (PortalID INTEGER NOT NULL, ContentID INTEGER NOT NULL REFERENCES Contents (ID), SiteType TEXT NOT NULL, ListGroup TEXT, SortOrder INTEGER);
CREATE TABLE Categories (ID INTEGER NOT NULL, PortalID INTEGER NOT NULL, Language TEXT NOT NULL, ShortDescription TEXT, PRIMARY KEY (ID, PortalID, Language));
CREATE TABLE ContentCategories (ContentID INTEGER NOT NULL REFERENCES Contents (ID), CategoryID INTEGER NOT NULL, PRIMARY KEY (ContentID, CategoryID));
CREATE TABLE HandsetGmeCtntMaps (ID INTEGER PRIMARY KEY, HandsetID INTEGER NOT NULL REFERENCES Handsets (ID), ContentID INTEGER NOT NULL REFERENCES Contents (ID),
    GameFileName TEXT, GameFileType INTEGER);
CREATE VIEW ContentList AS
    SELECT c.ID, c.ContentType, c.ContentName, c.ProviderID, p.CoName AS ProviderCompanyName, c.PriceClass, c.SpecificPriceAmount, c.SpecificPriceCurrency,
        t.Language, t.Title, t.ShortDescription, t.LongDescription, t.Description, t.Controls, t.Copyright, t.Features, t.HowToPlay, t.Overview
    FROM Contents c JOIN Providers p ON p.ID = c.ProviderID JOIN ContentTexts t ON t.ContentID = c.ID;

CREATE TABLE Procedures (Name TEXT PRIMARY KEY, Body TEXT NOT NULL);
INSERT INTO Procedures VALUES
('Portal_Content_GetGameCategories',
 'SELECT DISTINCT c.ID, c.ShortDescription FROM Categories c JOIN ContentCategories cc ON cc.CategoryID = c.ID
  WHERE cc.ContentID = @ID AND c.Language = @Language ORDER BY c.ID'),
('Portal_Content_GetAllGameCategories',
 'SELECT ID, ShortDescription FROM Categories WHERE PortalID = @PortalID AND Language = @Language ORDER BY ID'),
('Portal_Content_GetGameCategoryByCategoryID',
 'SELECT ID, ShortDescription FROM Categories WHERE PortalID = @PortalID AND ID = @CategoryID AND Language = @Language'),
('Portal_Content_GetGames',
 'SELECT l.ID, l.ContentName, l.ProviderID, l.ProviderCompanyName, l.Title, l.PriceClass, pc.ListGroup, pc.SortOrder,
      l.Controls, l.Copyright, l.Features, l.HowToPlay, l.LongDescription, l.ShortDescription, l.Overview
  FROM ContentList l JOIN PortalContents pc ON pc.ContentID = l.ID
  WHERE l.ContentType = 1 AND pc.PortalID = @PortalID AND pc.SiteType = @SiteType AND l.Language = @Language
  AND (@HandsetID IS NULL OR l.ID IN (SELECT ContentID FROM HandsetGmeCtntMaps WHERE HandsetID = @HandsetID))
  AND (@ListGroup IS NULL OR pc.ListGroup = @ListGroup) AND (@ProviderID IS NULL OR l.ProviderID = @ProviderID)
  AND (@CategoryID IS NULL OR l.ID IN (SELECT ContentID FROM ContentCategories WHERE CategoryID = @CategoryID))
  AND (@Keyword IS NULL OR instr(lower(l.Title), lower(@Keyword)) > 0) ORDER BY pc.SortOrder, l.ID'),
('Portal_Content_GetGamesSimpleList',
 'SELECT l.ID, l.ContentName, l.ProviderID, l.ProviderCompanyName, l.Title, l.PriceClass, pc.ListGroup, pc.SortOrder
  FROM ContentList l JOIN PortalContents pc ON pc.ContentID = l.ID
  WHERE l.ContentType = 1 AND pc.PortalID = @PortalID AND pc.SiteType = @SiteType AND l.Language = @Language
  AND (@HandsetID IS NULL OR l.ID IN (SELECT ContentID FROM HandsetGmeCtntMaps WHERE HandsetID = @HandsetID))
  AND (@ListGroup IS NULL OR pc.ListGroup = @ListGroup) AND (@ProviderID IS NULL OR l.ProviderID = @ProviderID)
  AND (@CategoryID IS NULL OR l.ID IN (SELECT ContentID FROM ContentCategories WHERE CategoryID = @CategoryID))
  AND (@Keyword IS NULL OR instr(lower(l.Title), lower(@Keyword)) > 0) ORDER BY pc.SortOrder, l.ID'),
('Portal_Content_GetWallpapers',
 'SELECT l.ID, l.ContentName, l.ProviderID, l.ProviderCompanyName, l.Title, l.Copyright, l.Description, l.PriceClass,
      l.SpecificPriceAmount, l.SpecificPriceCurrency
  FROM ContentList l JOIN PortalContents pc ON pc.ContentID = l.ID
  WHERE l.ContentType = 2 AND pc.PortalID = @PortalID AND pc.SiteType = @SiteType AND l.Language = @Language
  AND (@ListGroup IS NULL OR pc.ListGroup = @ListGroup) AND (@ProviderID IS NULL OR l.ProviderID = @ProviderID)
  AND (@Keyword IS NULL OR instr(lower(l.Title), lower(@Keyword)) > 0) ORDER BY pc.SortOrder, l.ID'),
('Portal_Content_GetAllPortalContentGroups',
 'SELECT ID, Dspt FROM ContentGroups WHERE PortalID = @PortalID AND Language = @Language ORDER BY ID'),
('Portal_Content_GetContentGroup',
 'SELECT ID, Dspt FROM ContentGroups WHERE PortalID = @PortalID AND ID = @ContentGroupID AND Language = @Language'),
('Portal_Content_GetProvider',
 'SELECT ID, CoName FROM Providers WHERE ID = @ID'),
('Portal_Handset_GetAll',
 'SELECT ID, BrandID, Brand, Model, OperatingSystemID, OperatingSystem, ScrWid, ScrHeg,
      CASE TouchScreen WHEN 0 THEN ''False'' WHEN 1 THEN ''True'' END AS TouchScreen
  FROM HandsetList WHERE @BrandID IS NULL OR BrandID = @BrandID ORDER BY Brand, Model'),
('Portal_Handset_GetAllByModelKeyword',
 'SELECT ID, BrandID, Brand, Model, OperatingSystemID, OperatingSystem, ScrWid, ScrHeg,
      CASE TouchScreen WHEN 0 THEN ''False'' WHEN 1 THEN ''True'' END AS TouchScreen
  FROM HandsetList WHERE (@BrandID IS NULL OR BrandID = @BrandID)
  AND (@Keyword IS NULL OR instr(lower(Model), lower(@Keyword)) > 0) ORDER BY Brand, Model');
