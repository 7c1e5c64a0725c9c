-- LanraVexNews: the module's database (SQLite), run once when App_Data/LanraVexNews.db is missing.

CREATE TABLE LanraVexNews_ErrorLog (
    LogID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Message TEXT,
    Exception TEXT,
    DateAdded DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_Articles (
    ArticleID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Title TEXT NOT NULL
);

CREATE TABLE LanraVexNews_Categories (
    CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    CategoryName TEXT NOT NULL,
    ParentCategory INTEGER,
    Position INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_ArticleCategories (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    CategoryID INTEGER NOT NULL REFERENCES LanraVexNews_Categories(CategoryID) ON DELETE CASCADE,
    PRIMARY KEY (ArticleID, CategoryID)
);

CREATE TABLE LanraVexNews_GalleryCategories (
    CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    CategoryName TEXT NOT NULL
);

CREATE TABLE LanraVexNews_Gallery (
    GalleryID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    CategoryID INTEGER REFERENCES LanraVexNews_GalleryCategories(CategoryID),
    GalleryName TEXT NOT NULL
);

-- the install's plain defaults
INSERT INTO LanraVexNews_Categories (PortalID, CategoryName, Position) VALUES (0, 'News', 1);
INSERT INTO LanraVexNews_GalleryCategories (PortalID, CategoryName) VALUES (0, 'Article galleries');
