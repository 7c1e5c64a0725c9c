-- LanraVexNews: the module's database (SQLite), run once when App_Data/LanraVexNews.db is missing.

CREATE TABLE LanraVexNews_ErrorLog (
    LogID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Message TEXT,
    Exception TEXT,
    DateAdded DATETIME NOT NULL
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

-- the install's plain defaults
INSERT INTO LanraVexNews_Categories (PortalID, CategoryName, Position) VALUES (0, 'News', 1);
INSERT INTO LanraVexNews_GalleryCategories (PortalID, CategoryName) VALUES (0, 'Article galleries');

-- Articles
-- the article area: articles, categories' names per language, tags, author profiles, the history of an article's texts
-- and the search index (LanraVexNews_Categories and LanraVexNews_ArticleCategories are above).

CREATE TABLE LanraVexNews_Articles (
    ArticleID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER,
    Title TEXT NOT NULL DEFAULT '',
    SubTitle TEXT,
    Summary TEXT,
    Article TEXT,
    TitleLink TEXT,
    TitleTag TEXT,
    MetaDecription TEXT,
    MetaKeywords TEXT,
    OpenGraphMetaTags TEXT,
    TwitterCardMetaTags TEXT,
    StructuredDataJSON TEXT,
    CleanArticleData TEXT,
    DetailType TEXT,
    DetailTypeData TEXT,
    DetailTarget TEXT,
    DetailMediaType TEXT,
    DetailMediaData TEXT,
    ArticleImage TEXT,
    ArticleImageFolder TEXT,
    ArticleImageSet INTEGER NOT NULL DEFAULT 0,
    DetailsArticleImage TEXT,
    MainImageTitle TEXT,
    MainImageDescription TEXT,
    ShowMainImage INTEGER NOT NULL DEFAULT 0,
    ShowMainImageFront INTEGER NOT NULL DEFAULT 0,
    ArticleGalleryID INTEGER,
    ShowGallery INTEGER NOT NULL DEFAULT 0,
    GalleryPosition TEXT,
    GalleryDisplayType TEXT,
    DetailsTemplate TEXT,
    DetailsTheme TEXT,
    CommentsTheme TEXT,
    DisplayStyle TEXT,
    DetailsDocumentsTemplate TEXT,
    DetailsLinksTemplate TEXT,
    DetailsRelatedArticlesTemplate TEXT,
    DateAdded DATETIME NOT NULL,
    LastModified DATETIME NOT NULL,
    PublishDate DATETIME NOT NULL,
    ExpireDate DATETIME NOT NULL,
    Active INTEGER NOT NULL DEFAULT 0,
    Approved INTEGER NOT NULL DEFAULT 0,
    Published INTEGER NOT NULL DEFAULT 0,
    Featured INTEGER NOT NULL DEFAULT 0,
    AllowComments INTEGER NOT NULL DEFAULT 0,
    ArticleFromRSS INTEGER NOT NULL DEFAULT 0,
    HasPermissions INTEGER NOT NULL DEFAULT 0,
    EventArticle INTEGER NOT NULL DEFAULT 0,
    HideDefaultLocale INTEGER NOT NULL DEFAULT 0,
    NumberOfViews INTEGER NOT NULL DEFAULT 0,
    NumberOfComments INTEGER NOT NULL DEFAULT 0,
    RatingValue NUMERIC NOT NULL DEFAULT 0,
    RatingCount INTEGER NOT NULL DEFAULT 0,
    CFGroupeID INTEGER,
    WorkflowId INTEGER,
    RevisionHistoryEntryID INTEGER NOT NULL DEFAULT 0,
    SimpleForumTopicId INTEGER,
    AuthorAliasName TEXT,
    ContactEmail TEXT
);

-- a category's name in another language (the category tree is shown in the editor's language)
CREATE TABLE LanraVexNews_CategoryLocalization (
    CategoryID INTEGER NOT NULL REFERENCES LanraVexNews_Categories(CategoryID) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    CategoryName TEXT NOT NULL,
    PRIMARY KEY (CategoryID, LocaleCode)
);

CREATE TABLE LanraVexNews_Tags (
    TagID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    Name TEXT NOT NULL COLLATE NOCASE,
    DateAdded DATETIME NOT NULL,
    UNIQUE (PortalID, Name)
);

CREATE TABLE LanraVexNews_TagsItems (
    TagID INTEGER NOT NULL REFERENCES LanraVexNews_Tags(TagID) ON DELETE CASCADE,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    DateAdded DATETIME NOT NULL,
    PRIMARY KEY (TagID, ArticleID)
);

CREATE TABLE LanraVexNews_AuthorProfiles (
    AuthorProfileID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    ShortInfo TEXT,
    FullInfo TEXT,
    FacebookURL TEXT,
    TwitterURL TEXT,
    LinkedInURL TEXT,
    GooglePlusURL TEXT,
    WebsiteURL TEXT,
    ArticleCount INTEGER NOT NULL DEFAULT 0,
    CommentCount INTEGER NOT NULL DEFAULT 0,
    ProfileImage TEXT,
    UNIQUE (PortalID, UserID)
);

-- the previous versions of an article's texts, the newest numOfArticleHistory kept
CREATE TABLE LanraVexNews_ArticleArchive (
    ArchiveID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    UserID INTEGER,
    Title TEXT,
    SubTitle TEXT,
    Summary TEXT,
    Article TEXT,
    DateArchived DATETIME NOT NULL
);

-- the articles the module's search indexer has indexed; an article taken out is indexed again
CREATE TABLE LanraVexNews_IndexedArticles (
    ArticleID INTEGER PRIMARY KEY REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    DateIndexed DATETIME NOT NULL
);

-- Core
-- Core: the module's settings (per portal and per module), its role permission settings and the URL name replacements.

CREATE TABLE LanraVexNews_PortalSettings (
    PortalID INTEGER PRIMARY KEY,
    DaylightSavingTime INTEGER NOT NULL DEFAULT 0,
    UseAdminNoSkinUrl INTEGER NOT NULL DEFAULT 0,
    AdminTheme TEXT NOT NULL DEFAULT 'Default',
    numOfArticleHistory INTEGER NOT NULL DEFAULT 5,
    CustomRoles INTEGER NOT NULL DEFAULT 1,
    GoogleAPIKey TEXT NOT NULL DEFAULT '',
    MapsUserLocationRequest INTEGER NOT NULL DEFAULT 0,
    NotificationProvider INTEGER NOT NULL DEFAULT 0,
    PaymentEnabled INTEGER NOT NULL DEFAULT 0,
    PaymentCurrency TEXT NOT NULL DEFAULT 'en-US'
);

CREATE TABLE LanraVexNews_ModuleSettings (
    ModuleID INTEGER PRIMARY KEY,
    WorkflowId INTEGER NOT NULL DEFAULT 1,
    TextEditorType INTEGER NOT NULL DEFAULT 0,
    TextEditorMaxChar INTEGER NOT NULL DEFAULT 0,
    TextEditorArticleMaxChar INTEGER NOT NULL DEFAULT 0,
    AllowComments INTEGER NOT NULL DEFAULT 1,
    CommentsSource TEXT NOT NULL DEFAULT 'Module',
    SimpleForumAllCategoriesDefault INTEGER NOT NULL DEFAULT 1,
    SimpleForumDefaultCategory INTEGER,
    ContactEmailByArticle INTEGER NOT NULL DEFAULT 1,
    EnableAuthorAliases INTEGER NOT NULL DEFAULT 1,
    EnableThemeChange INTEGER NOT NULL DEFAULT 1,
    CustomResxFolder TEXT NOT NULL DEFAULT '',
    DirectPublishDefaultState INTEGER NOT NULL DEFAULT 1,
    PreventArticleDeletion INTEGER NOT NULL DEFAULT 0,
    UserCanEditOnlyTheirArticles INTEGER NOT NULL DEFAULT 0,
    UserCanSeeOnlyTheirGalleries INTEGER NOT NULL DEFAULT 0,
    EnableGalleryIntegration INTEGER NOT NULL DEFAULT 1,
    AutomaticallySetMainArticleImage INTEGER NOT NULL DEFAULT 1,
    AutomaticallyDisplayGalleryInArticle INTEGER NOT NULL DEFAULT 1,
    DisplayMainArticleImageInGallery INTEGER NOT NULL DEFAULT 1,
    CFUserSelectionType INTEGER NOT NULL DEFAULT 0,
    CropResizeMode TEXT NOT NULL DEFAULT 'crop',
    ImageResizeWidth INTEGER NOT NULL DEFAULT 1200,
    ImageResizeHeight INTEGER NOT NULL DEFAULT 1200,
    ResizeUploadImage INTEGER NOT NULL DEFAULT 1,
    TokenWidth INTEGER NOT NULL DEFAULT 400,
    TokenHeight INTEGER NOT NULL DEFAULT 300,
    TokenCSSClass TEXT NOT NULL DEFAULT '',
    TokenResizeCrop INTEGER NOT NULL DEFAULT 0,
    TokenLightBox INTEGER NOT NULL DEFAULT 1,
    TokenTitle INTEGER NOT NULL DEFAULT 0,
    TokenDescription INTEGER NOT NULL DEFAULT 0,
    OpenInTab TEXT NOT NULL DEFAULT '0',
    ModuleToOpenFacebookDetails TEXT NOT NULL DEFAULT '',
    ModuleToOpenTwitterDetails TEXT NOT NULL DEFAULT '',
    ModuleToOpenLinkedInDetails TEXT NOT NULL DEFAULT '',
    ModuleToOpenGroupActivity TEXT NOT NULL DEFAULT '',
    ModuleToOpenUserActivity TEXT NOT NULL DEFAULT '',
    ApproveArticles INTEGER NOT NULL DEFAULT 0,
    CommentsPMSource INTEGER NOT NULL DEFAULT 0,
    CFEnableGroupSelection INTEGER NOT NULL DEFAULT 1,
    CFSelectedGroup INTEGER,
    PublishDateValueType INTEGER NOT NULL DEFAULT 0,
    PublishDateValue DATETIME,
    ExpireDateValueType INTEGER NOT NULL DEFAULT 3,
    ExpireDateValueToAdd INTEGER NOT NULL DEFAULT 1000,
    ExpireDateValue DATETIME,
    GalleryDisplayData TEXT NOT NULL DEFAULT 'Lightbox',
    LanraVexGalleryIntegrationPMSource INTEGER NOT NULL DEFAULT 0
);

-- what each role may do in the editor, for the portal (ModuleID NULL) or one module; a limit of NULL is no limit
CREATE TABLE LanraVexNews_RolePermissions (
    PermissionID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    RoleName TEXT NOT NULL COLLATE NOCASE,
    AddEditArticle INTEGER NOT NULL DEFAULT 0,
    AddArticleToAll INTEGER NOT NULL DEFAULT 0,
    AddEditCategories INTEGER NOT NULL DEFAULT 0,
    ApproveArticles INTEGER NOT NULL DEFAULT 0,
    ApproveComments INTEGER NOT NULL DEFAULT 0,
    AddPerArticle INTEGER NOT NULL DEFAULT 0,
    Text INTEGER NOT NULL DEFAULT 0,
    Page INTEGER NOT NULL DEFAULT 0,
    File INTEGER NOT NULL DEFAULT 0,
    Link INTEGER NOT NULL DEFAULT 0,
    None INTEGER NOT NULL DEFAULT 0,
    SubTitle INTEGER NOT NULL DEFAULT 0,
    Summary INTEGER NOT NULL DEFAULT 0,
    SEO INTEGER NOT NULL DEFAULT 0,
    Tags INTEGER NOT NULL DEFAULT 0,
    Featured INTEGER NOT NULL DEFAULT 0,
    PublishExpire INTEGER NOT NULL DEFAULT 0,
    AllowComments INTEGER NOT NULL DEFAULT 0,
    ChangeTemplate INTEGER NOT NULL DEFAULT 0,
    ContactEmail INTEGER NOT NULL DEFAULT 0,
    AuthorAlias INTEGER NOT NULL DEFAULT 0,
    ArticleGallery INTEGER NOT NULL DEFAULT 0,
    ShowSharedGallery INTEGER NOT NULL DEFAULT 0,
    ShowCustomGallery INTEGER NOT NULL DEFAULT 0,
    DocumentUpload INTEGER NOT NULL DEFAULT 0,
    Links INTEGER NOT NULL DEFAULT 0,
    GoogleMap INTEGER NOT NULL DEFAULT 0,
    Events INTEGER NOT NULL DEFAULT 0,
    EventRegistration INTEGER NOT NULL DEFAULT 0,
    EnabledEventRegistration INTEGER NOT NULL DEFAULT 0,
    CustomFields INTEGER NOT NULL DEFAULT 0,
    PostToSocialNetwork INTEGER NOT NULL DEFAULT 0,
    ArticleLimit INTEGER,
    CategoryLimit INTEGER,
    TagLimit INTEGER,
    DocumentLimit INTEGER,
    LinkLimit INTEGER,
    ImageLimit INTEGER,
    VideoLimit INTEGER,
    ExpireDateLimit INTEGER
);

-- the categories a role may add articles to, where it may not add to all
CREATE TABLE LanraVexNews_CategoryPermissions (
    PortalID INTEGER NOT NULL,
    CategoryID INTEGER NOT NULL REFERENCES LanraVexNews_Categories(CategoryID) ON DELETE CASCADE,
    RoleName TEXT NOT NULL COLLATE NOCASE,
    PRIMARY KEY (CategoryID, RoleName)
);

-- what an article's URL name writes for a character
CREATE TABLE LanraVexNews_SEOReplaceCharacters (
    PortalID INTEGER NOT NULL,
    Character TEXT NOT NULL,
    Replacement TEXT NOT NULL,
    Position INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (PortalID, Character)
);

-- the install's defaults: the settings of portal 0 and of the host page's module 1, the roles' permissions
INSERT INTO LanraVexNews_PortalSettings (PortalID) VALUES (0);
INSERT INTO LanraVexNews_ModuleSettings (ModuleID, CFEnableGroupSelection, CFSelectedGroup) VALUES (1, 0, 1);

INSERT INTO LanraVexNews_RolePermissions (PortalID, ModuleID, RoleName, AddEditArticle, AddArticleToAll, AddEditCategories, ApproveArticles, ApproveComments, AddPerArticle,
    Text, Page, File, Link, None, SubTitle, Summary, SEO, Tags, Featured, PublishExpire, AllowComments, ChangeTemplate, ContactEmail, AuthorAlias,
    ArticleGallery, ShowSharedGallery, ShowCustomGallery, DocumentUpload, Links, GoogleMap, Events, EventRegistration, EnabledEventRegistration, CustomFields, PostToSocialNetwork)
VALUES (0, NULL, 'Administrators', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

INSERT INTO LanraVexNews_RolePermissions (PortalID, ModuleID, RoleName, AddEditArticle, AddArticleToAll, AddEditCategories, ApproveArticles, ApproveComments, AddPerArticle,
    Text, Page, File, Link, None, SubTitle, Summary, SEO, Tags, Featured, PublishExpire, AllowComments, ChangeTemplate, ContactEmail, AuthorAlias,
    ArticleGallery, ShowSharedGallery, ShowCustomGallery, DocumentUpload, Links, GoogleMap, Events, EventRegistration, EnabledEventRegistration, CustomFields, PostToSocialNetwork,
    CategoryLimit, TagLimit, DocumentLimit, LinkLimit, ImageLimit, VideoLimit)
VALUES (0, NULL, 'Editors', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    10, 20, 20, 20, 50, 10);

INSERT INTO LanraVexNews_RolePermissions (PortalID, ModuleID, RoleName, AddEditArticle) VALUES (0, NULL, 'Registered Users', 0);

INSERT INTO LanraVexNews_SEOReplaceCharacters (PortalID, Character, Replacement, Position) VALUES (0, '&', 'and', 1);
INSERT INTO LanraVexNews_SEOReplaceCharacters (PortalID, Character, Replacement, Position) VALUES (0, '@', 'at', 2);
INSERT INTO LanraVexNews_SEOReplaceCharacters (PortalID, Character, Replacement, Position) VALUES (0, '%', 'percent', 3);

-- Workflow
-- the workflow area: workflows and their states, the articles going through them, article revisions and
-- per-article permissions.

CREATE TABLE LanraVexNews_Workflows (
    WorkflowID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    Name TEXT NOT NULL,
    WorkflowType INTEGER NOT NULL
);

-- SortOrder -1 marks a special state outside the ordinary order; the texts are the approve/reject labels and help of the state
CREATE TABLE LanraVexNews_WorkflowStates (
    StateID INTEGER PRIMARY KEY AUTOINCREMENT,
    WorkflowID INTEGER NOT NULL REFERENCES LanraVexNews_Workflows(WorkflowID) ON DELETE CASCADE,
    Title TEXT NOT NULL,
    SortOrder INTEGER NOT NULL,
    WorkflowStateType INTEGER NOT NULL,
    AllUserEdit INTEGER NOT NULL DEFAULT 0,
    ApproveText TEXT,
    ApproveHelpText TEXT,
    RejectText TEXT,
    RejectHelpText TEXT
);

-- the roles whose users approve (and are told about) the articles in a state
CREATE TABLE LanraVexNews_WorkflowStateRoles (
    StateID INTEGER NOT NULL REFERENCES LanraVexNews_WorkflowStates(StateID) ON DELETE CASCADE,
    RoleName TEXT NOT NULL,
    PRIMARY KEY (StateID, RoleName)
);

CREATE TABLE LanraVexNews_ArticleWorkflowStates (
    ArticleWorkflowStateID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    StateID INTEGER NOT NULL REFERENCES LanraVexNews_WorkflowStates(StateID),
    Status INTEGER NOT NULL,
    FinishedByUserID INTEGER NOT NULL,
    DateCreate DATETIME NOT NULL,
    UNIQUE (ArticleID, StateID)
);

CREATE TABLE LanraVexNews_ArticleWorkflowStateUserEdits (
    UserEditID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleWorkflowStateID INTEGER NOT NULL REFERENCES LanraVexNews_ArticleWorkflowStates(ArticleWorkflowStateID) ON DELETE CASCADE,
    UserID INTEGER NOT NULL,
    EditStatus INTEGER NOT NULL,
    DateCreate DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_ArticleWorkflowStateLog (
    LogID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    StateID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    EditStatus INTEGER NOT NULL,
    DateFinished DATETIME NOT NULL
);

-- a published article edited under a workflow with review: the edited article and its parts, kept as serialized
-- snapshots until the workflow publishes them
CREATE TABLE LanraVexNews_ArticleRevisions (
    RevisionHistoryEntryID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    DateCreated DATETIME NOT NULL,
    ArticleData TEXT NOT NULL,
    MapsData TEXT,
    TagsData TEXT,
    CategoriesData TEXT,
    IntegratedGalleriesData TEXT,
    EventData TEXT,
    GalleryMediaData TEXT,
    DocumentsData TEXT,
    LinksData TEXT,
    LocalizationData TEXT,
    CustomFieldsData TEXT
);

-- per-article permissions; a user row with no UserID is for the unauthenticated users
CREATE TABLE LanraVexNews_ArticlePermissionsUsers (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    UserID INTEGER,
    Show INTEGER NOT NULL DEFAULT 0,
    Edit INTEGER NOT NULL DEFAULT 0,
    EventRegistration INTEGER NOT NULL DEFAULT 0,
    DocumentDownload INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_ArticlePermissionsRoles (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    RoleID INTEGER NOT NULL,
    Show INTEGER NOT NULL DEFAULT 0,
    Edit INTEGER NOT NULL DEFAULT 0,
    EventRegistration INTEGER NOT NULL DEFAULT 0,
    DocumentDownload INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (ArticleID, RoleID)
);

-- workflow 1 (the module's default): one state, the editor's approve box publishes the article
INSERT INTO LanraVexNews_Workflows (WorkflowID, PortalID, Name, WorkflowType) VALUES (1, 0, 'DirectPublish', 1);
INSERT INTO LanraVexNews_WorkflowStates (StateID, WorkflowID, Title, SortOrder, WorkflowStateType, AllUserEdit) VALUES (1, 1, 'Published', 0, 1, 1);
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (1, 'Administrators');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (1, 'Editors');

-- workflow 2: the author writes a draft and sends it to review, Administrators and Editors approve it (published) or reject it (back to draft)
INSERT INTO LanraVexNews_Workflows (WorkflowID, PortalID, Name, WorkflowType) VALUES (2, 0, 'EditorialReview', 2);
INSERT INTO LanraVexNews_WorkflowStates (StateID, WorkflowID, Title, SortOrder, WorkflowStateType, AllUserEdit, ApproveText, ApproveHelpText)
    VALUES (2, 2, 'Draft', 0, 0, 1, 'Send to review', 'The article goes to the Review state, where Administrators and Editors approve or reject it.');
INSERT INTO LanraVexNews_WorkflowStates (StateID, WorkflowID, Title, SortOrder, WorkflowStateType, AllUserEdit, ApproveText, ApproveHelpText, RejectText, RejectHelpText)
    VALUES (3, 2, 'Review', 1, 2, 0, 'Approve and publish', 'The article moves on to the Published state and is published.', 'Reject', 'The article goes back to Draft; the message is sent with it.');
INSERT INTO LanraVexNews_WorkflowStates (StateID, WorkflowID, Title, SortOrder, WorkflowStateType, AllUserEdit) VALUES (4, 2, 'Published', 2, 1, 0);
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (2, 'Administrators');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (2, 'Editors');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (3, 'Administrators');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (3, 'Editors');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (4, 'Administrators');
INSERT INTO LanraVexNews_WorkflowStateRoles (StateID, RoleName) VALUES (4, 'Editors');

-- Gallery
-- Gallery: galleries and their media, the galleries shown in an article, and the gallery display settings.

-- the galleries, with description, owner and date
CREATE TABLE LanraVexNews_Gallery (
    GalleryID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    CategoryID INTEGER REFERENCES LanraVexNews_GalleryCategories(CategoryID),
    GalleryName TEXT NOT NULL,
    GalleryDescription TEXT,
    UserID INTEGER NOT NULL DEFAULT -1,
    DateCreated DATETIME
);

-- MediaType: image, video (Info: YouTube, Vimeo, Wistia) or embed; FileName and ThumbUrl are urls under the portal's home folder
CREATE TABLE LanraVexNews_GalleryMedia (
    PictureID INTEGER PRIMARY KEY AUTOINCREMENT,
    GalleryID INTEGER NOT NULL REFERENCES LanraVexNews_Gallery(GalleryID) ON DELETE CASCADE,
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    UserID INTEGER,
    Title TEXT NOT NULL DEFAULT '',
    Description TEXT NOT NULL DEFAULT '',
    FileName TEXT NOT NULL,
    ThumbUrl TEXT NOT NULL,
    MediaType TEXT NOT NULL,
    Info TEXT NOT NULL DEFAULT '',
    ShortEmbedUrl TEXT NOT NULL DEFAULT '',
    Position INTEGER NOT NULL DEFAULT 0,
    ShowMedia INTEGER NOT NULL DEFAULT 1,
    RevisionHistoryEntryID INTEGER,
    DateUploaded DATETIME
);

CREATE TABLE LanraVexNews_GalleryMediaLocalization (
    PictureID INTEGER NOT NULL REFERENCES LanraVexNews_GalleryMedia(PictureID) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    LocaleName TEXT NOT NULL,
    Title TEXT,
    Description TEXT,
    AltText TEXT,
    PortalID INTEGER NOT NULL,
    PRIMARY KEY (PictureID, LocaleCode)
);

CREATE TABLE LanraVexNews_GallerySecurity (
    GalleryID INTEGER NOT NULL REFERENCES LanraVexNews_Gallery(GalleryID) ON DELETE CASCADE,
    Security TEXT NOT NULL,
    PRIMARY KEY (GalleryID, Security)
);

CREATE TABLE LanraVexNews_GallerySocialGroupSecurity (
    GalleryID INTEGER NOT NULL REFERENCES LanraVexNews_Gallery(GalleryID) ON DELETE CASCADE,
    SocialGroupID INTEGER NOT NULL,
    PRIMARY KEY (GalleryID, SocialGroupID)
);

-- the galleries displayed in an article
CREATE TABLE LanraVexNews_ArticleGalleries (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    GalleryID INTEGER NOT NULL REFERENCES LanraVexNews_Gallery(GalleryID) ON DELETE CASCADE,
    Position INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (ArticleID, GalleryID)
);

-- the portal's keys for the video hosting services (set on the module's portal settings screen)
CREATE TABLE LanraVexNews_VideoHostKeys (
    PortalID INTEGER PRIMARY KEY,
    WistiaAPIKey TEXT NOT NULL DEFAULT '',
    VimeoAPIKey TEXT NOT NULL DEFAULT ''
);

-- articles whose image changed, for the rotator that shows them
CREATE TABLE LanraVexNews_RotatorIntegration (
    ArticleID INTEGER PRIMARY KEY,
    ImageChanged DATETIME NOT NULL
);

-- gallery display settings: a row with ArticleID for an article, else the module's (ModuleID) or the portal's defaults
CREATE TABLE LanraVexNews_GravityGallerySettings (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    ArticleID INTEGER,
    ThumbnailWidth INTEGER NOT NULL,
    ThumbnailHeight INTEGER NOT NULL,
    ItemsPerPage INTEGER NOT NULL,
    JpegQuality INTEGER NOT NULL,
    Template TEXT,
    GalleryLightbox INTEGER NOT NULL,
    ThumbnailResizeMethod INTEGER NOT NULL,
    EnablePagination INTEGER NOT NULL,
    DisplayTitle INTEGER NOT NULL,
    DisplayDescription INTEGER NOT NULL,
    DisplayTitleInLightbox INTEGER NOT NULL,
    DisplayDescriptionInLightbox INTEGER NOT NULL,
    ShowLinkToGravityGallery INTEGER NOT NULL,
    GravityModuleTabId INTEGER,
    GravityModuleModuleId INTEGER
);

CREATE TABLE LanraVexNews_ChameleonSettings (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    ArticleID INTEGER,
    Responsive INTEGER NOT NULL,
    MainImageWidth INTEGER NOT NULL,
    MainImageHeight INTEGER NOT NULL,
    HeightReference INTEGER NOT NULL,
    ResponsiveMainImageWidth INTEGER NOT NULL,
    ResponsiveMainImageHeight INTEGER NOT NULL,
    JpegQuality INTEGER NOT NULL,
    Theme TEXT,
    ThemeStyle TEXT,
    Template TEXT,
    MainImageResizeMode INTEGER NOT NULL,
    GalleryLightbox INTEGER NOT NULL,
    ShowLinkToGravityGallery INTEGER NOT NULL,
    GravityModuleTabId INTEGER,
    GravityModuleModuleId INTEGER,
    ImapgePanelWidth INTEGER NOT NULL,
    ImapgePanelHeight INTEGER NOT NULL,
    SSThumbImageWidth INTEGER NOT NULL,
    SSThumbImageHeight INTEGER NOT NULL
);

CREATE TABLE LanraVexNews_LightboxSettings (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    ArticleID INTEGER,
    ThumbWidth INTEGER NOT NULL,
    ThumbHeight INTEGER NOT NULL,
    JpegQuality INTEGER NOT NULL,
    NumOfColumns INTEGER NOT NULL,
    ItemsPerPage INTEGER NOT NULL,
    GalleryTheme TEXT,
    ShowTitle INTEGER NOT NULL,
    ShowDescription INTEGER NOT NULL,
    ShowLightBoxTitle INTEGER NOT NULL,
    ShowLightBoxDescription INTEGER NOT NULL,
    ThumbnailResizeMethod INTEGER NOT NULL,
    Responsive INTEGER NOT NULL,
    GalleryLightbox INTEGER NOT NULL
);

CREATE TABLE LanraVexNews_AudioGallerySettings (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    ArticleID INTEGER,
    ThumbWidth INTEGER NOT NULL,
    ThumbHeight INTEGER NOT NULL,
    NumOfColumns INTEGER NOT NULL,
    ItemsPerPage INTEGER NOT NULL,
    GalleryTheme TEXT,
    ShowTitle INTEGER NOT NULL,
    ShowDescription INTEGER NOT NULL
);

CREATE TABLE LanraVexNews_VideoGallerySettings (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    ArticleID INTEGER,
    ThumbWidth INTEGER NOT NULL,
    ThumbHeight INTEGER NOT NULL,
    NumOfColumns INTEGER NOT NULL,
    ItemsPerPage INTEGER NOT NULL,
    GalleryTheme TEXT,
    ShowTitle INTEGER NOT NULL,
    ShowDescription INTEGER NOT NULL
);

-- the install's plain defaults: the stand-in video hosts' keys of portal 0
INSERT INTO LanraVexNews_VideoHostKeys (PortalID, WistiaAPIKey, VimeoAPIKey) VALUES (0, 'stand-in-wistia-key', 'stand-in-vimeo-key');

-- Documents
-- documents and links of articles (and of recurring event occurrences)

CREATE TABLE LanraVexNews_Documents (
    DocumentID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    FilePath TEXT NOT NULL,
    FileName TEXT NOT NULL,
    FileExtension TEXT NOT NULL,
    Title TEXT,
    Description TEXT,
    FileSize INTEGER NOT NULL DEFAULT 0,
    DateUploaded DATETIME NOT NULL,
    AllLanguages INTEGER NOT NULL DEFAULT 1,
    HasRolePermissions INTEGER NOT NULL DEFAULT 0,
    Visible INTEGER NOT NULL DEFAULT 1,
    Target INTEGER NOT NULL DEFAULT 0,
    NumberOfDownloads INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_ArticleDocuments (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    DocumentID INTEGER NOT NULL REFERENCES LanraVexNews_Documents(DocumentID) ON DELETE CASCADE,
    Position INTEGER NOT NULL,
    PRIMARY KEY (ArticleID, DocumentID)
);

CREATE TABLE LanraVexNews_RecurringEventDocuments (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    RecurringEventID INTEGER NOT NULL,
    DocumentID INTEGER NOT NULL REFERENCES LanraVexNews_Documents(DocumentID) ON DELETE CASCADE,
    Position INTEGER NOT NULL,
    PRIMARY KEY (RecurringEventID, DocumentID)
);

CREATE TABLE LanraVexNews_DocumentLocales (
    DocumentID INTEGER NOT NULL REFERENCES LanraVexNews_Documents(DocumentID) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    PRIMARY KEY (DocumentID, LocaleCode)
);

-- RoleID NULL: registered users only
CREATE TABLE LanraVexNews_DocumentRolePermissions (
    DocumentID INTEGER NOT NULL REFERENCES LanraVexNews_Documents(DocumentID) ON DELETE CASCADE,
    RoleID INTEGER
);

-- Type: 0 URL, 1 page (TabID), 2 news article (ArticleID); Target: 0 self, 1 new window, 2 popup
CREATE TABLE LanraVexNews_Links (
    LinkID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Title TEXT,
    Description TEXT,
    Type INTEGER NOT NULL,
    Target INTEGER NOT NULL DEFAULT 0,
    URL TEXT,
    Protocol TEXT,
    TabID INTEGER,
    ArticleID INTEGER,
    AllLanguages INTEGER NOT NULL DEFAULT 1,
    Visible INTEGER NOT NULL DEFAULT 1,
    DateAdded DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_ArticleLinks (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    LinkID INTEGER NOT NULL REFERENCES LanraVexNews_Links(LinkID) ON DELETE CASCADE,
    Position INTEGER NOT NULL,
    PRIMARY KEY (ArticleID, LinkID)
);

CREATE TABLE LanraVexNews_LinkLocales (
    LinkID INTEGER NOT NULL REFERENCES LanraVexNews_Links(LinkID) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    PRIMARY KEY (LinkID, LocaleCode)
);

-- Events
-- Events: an article's event, its occurrences, registration, payment and post settings

CREATE TABLE LanraVexNews_Events (
    ArticleID INTEGER PRIMARY KEY REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    StartDate DATETIME NOT NULL,
    EndDate DATETIME NOT NULL,
    WhloeDay INTEGER NOT NULL DEFAULT 0,
    ShowEndDate INTEGER NOT NULL DEFAULT 0,
    StartDateOffsetByDay INTEGER,
    EndDateOffsetByDay INTEGER,
    Recurring INTEGER NOT NULL DEFAULT 0,
    RecurringType INTEGER NOT NULL DEFAULT 0,
    RecurringDay INTEGER NOT NULL DEFAULT 0,
    RecurringWeek INTEGER NOT NULL DEFAULT 0,
    RecurringWeekDays TEXT,
    RecurringMonthType INTEGER NOT NULL DEFAULT 0,
    RecurringMonthDay INTEGER NOT NULL DEFAULT 0,
    RecurringMonthDayOfWeek INTEGER NOT NULL DEFAULT 0,
    RecurringMonth INTEGER NOT NULL DEFAULT 0,
    RecurringYearType INTEGER NOT NULL DEFAULT 0,
    RecurringYearMonth INTEGER NOT NULL DEFAULT 0,
    RecurringYearMonthDay INTEGER NOT NULL DEFAULT 0,
    RecurringYearDayOfWeek INTEGER NOT NULL DEFAULT 0,
    RecurringYear INTEGER NOT NULL DEFAULT 0,
    RecurringEndType INTEGER NOT NULL DEFAULT 0,
    EndsAfterOccurrences INTEGER NOT NULL DEFAULT 0,
    RecurringEndByDate DATETIME,
    UpcomingOccurrences INTEGER NOT NULL DEFAULT 1,
    ReccuringInEditMode INTEGER NOT NULL DEFAULT 0
);

-- the occurrences of a recurring event (UTC), each with its own date cost matrix if any
CREATE TABLE LanraVexNews_EventsRecurring (
    RecurringID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    StartDateTime DATETIME NOT NULL,
    EndDateTime DATETIME NOT NULL,
    DateRestrictionPayment TEXT
);

CREATE INDEX IX_LanraVexNews_EventsRecurring_ArticleID ON LanraVexNews_EventsRecurring (ArticleID, StartDateTime);

-- an occurrence's own summary and text per language
CREATE TABLE LanraVexNews_EventsRecurringContent (
    RecurringID INTEGER NOT NULL REFERENCES LanraVexNews_EventsRecurring(RecurringID) ON DELETE CASCADE,
    ArticleID INTEGER NOT NULL,
    LocaleCode TEXT NOT NULL,
    Summary TEXT,
    Article TEXT,
    PRIMARY KEY (RecurringID, LocaleCode)
);

-- registration and payment settings of an event
CREATE TABLE LanraVexNews_EventRegistration (
    ArticleID INTEGER PRIMARY KEY REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    EventType INTEGER,
    MaxNumberOfTickets INTEGER NOT NULL DEFAULT 0,
    EnableDaysBeforeStartDate INTEGER,
    DisableDaysBeforeStartDate INTEGER,
    EventRegisterMinTickets INTEGER,
    EventRegisterMaxTickets INTEGER,
    RegistrationType INTEGER NOT NULL DEFAULT 1,
    EventRegistrationRole INTEGER,
    RegistrationApproval INTEGER NOT NULL DEFAULT 0,
    DisableFurtherRegistration INTEGER NOT NULL DEFAULT 0,
    EnableCancelRegistrations INTEGER NOT NULL DEFAULT 0,
    ShowRegistredUsersTo INTEGER,
    ShowRegistredUsersRole INTEGER,
    RegistrationCFtemplateID INTEGER,
    PaymentEnabled INTEGER NOT NULL DEFAULT 0,
    PaymentByType INTEGER NOT NULL DEFAULT 0,
    FixedPrice NUMERIC NOT NULL DEFAULT 0,
    AttendeesDiscount TEXT,
    DateRestrictionPayment TEXT
);

-- the users registered to an event (or to one of its occurrences)
CREATE TABLE LanraVexNews_EventRegistrationUsers (
    RegistrationID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    RecurringID INTEGER REFERENCES LanraVexNews_EventsRecurring(RecurringID) ON DELETE CASCADE,
    UserID INTEGER NOT NULL,
    NumberOfTickets INTEGER NOT NULL DEFAULT 1,
    Approved INTEGER NOT NULL DEFAULT 0,
    DateRegistered DATETIME NOT NULL
);

-- the attendee options of an event and their costs
CREATE TABLE LanraVexNews_EventPaymentCosts (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    Name TEXT NOT NULL,
    Value NUMERIC NOT NULL DEFAULT 0,
    Position INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_EventPaymentCostsLocalization (
    CostId INTEGER NOT NULL REFERENCES LanraVexNews_EventPaymentCosts(Id) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    Name TEXT NOT NULL,
    PRIMARY KEY (CostId, LocaleCode)
);

-- a portal's invitation and reminder settings (the module's settings screen keeps them), copied to an event that sends them
CREATE TABLE LanraVexNews_PortalPostSettings (
    PortalID INTEGER PRIMARY KEY,
    InvitationSubject TEXT,
    InvitationBody TEXT,
    ReminderSubject TEXT,
    ReminderBody TEXT,
    ReminderDaysBefore INTEGER NOT NULL DEFAULT 1
);

-- PostSetting: NULL sends invitations and reminders, 1 invitations only, 2 reminders only
CREATE TABLE LanraVexNews_EventPostSettings (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    Recurring INTEGER NOT NULL DEFAULT 0,
    PostSetting INTEGER,
    InvitationSubject TEXT,
    InvitationBody TEXT,
    ReminderSubject TEXT,
    ReminderBody TEXT,
    ReminderDaysBefore INTEGER NOT NULL DEFAULT 1,
    PRIMARY KEY (ArticleID, Recurring)
);

INSERT INTO LanraVexNews_PortalPostSettings (PortalID, InvitationSubject, InvitationBody, ReminderSubject, ReminderBody, ReminderDaysBefore)
VALUES (0, 'Invitation: [ArticleTitle]', 'You are invited to [ArticleTitle] on [EventStartDate].', 'Reminder: [ArticleTitle]', '[ArticleTitle] starts on [EventStartDate].', 1);

-- CustomFields
-- Custom fields: template groups, their fields and choices, and the values articles store for them.
-- Integer columns are declared INT so that they read back as Int32 (the code unboxes them with (int)).

-- TemplateType: 1 = group of article fields (CFTemplateType.Group), 2 = event registration fields (CFTemplateType.Articles)
CREATE TABLE LanraVexNews_CFTemplates (
    TemplateID INT PRIMARY KEY,
    PortalID INT NOT NULL,
    TemplateType INT NOT NULL,
    Name TEXT NOT NULL,
    Position INT NOT NULL DEFAULT 0
);

-- ControlTypeID: CFControlType (1 text, 2 HTML, 3 integer, 4 decimal, 5 currency, 6 email, 7 URL, 8 time, 9 password, 10 date,
-- 11 checkbox, 20 dropdown, 21 radio list, 22 list box, 23 checkbox list, 24 file upload).
-- A dependent field is IsChild with ParentIDs ',id,id,' (ParentCustomFieldID its first parent); a field others depend on is IsParent.
-- TemplateFieldItemSettings: XML such as <Settings><MultiLine>true</MultiLine><ShowTimeSelectors>true</ShowTimeSelectors></Settings>.
CREATE TABLE LanraVexNews_CustomFields (
    CustomFieldID INT PRIMARY KEY,
    TemplateID INT NOT NULL,
    Position INT NOT NULL DEFAULT 0,
    ControlTypeID INT NOT NULL,
    Title TEXT NOT NULL DEFAULT '',
    FrontLabel TEXT NOT NULL DEFAULT '',
    DefaultValue TEXT,
    DefaultRText TEXT,
    DefaultInt INT,
    DefaultDecimal DECIMAL,
    DefaultDateTime DATETIME,
    DefaultBit INT,
    CurrencySymbol TEXT NOT NULL DEFAULT '',
    TemplateFieldItemSettings TEXT NOT NULL DEFAULT '',
    RequiredField INT NOT NULL DEFAULT 0,
    Validation_ErrorMessage TEXT NOT NULL DEFAULT '',
    Validation_IsSetFocusOnError INT NOT NULL DEFAULT 0,
    TitleAsEmptyItem INT NOT NULL DEFAULT 0,
    IsParent INT NOT NULL DEFAULT 0,
    IsChild INT NOT NULL DEFAULT 0,
    ParentIDs TEXT NOT NULL DEFAULT '',
    ParentCustomFieldID INT
);

CREATE TABLE LanraVexNews_CustomFieldLocales (
    CustomFieldID INT NOT NULL,
    LocaleCode TEXT NOT NULL,
    Title TEXT NOT NULL,
    PRIMARY KEY (CustomFieldID, LocaleCode)
);

-- the choices of dropdown, radio and checkbox list fields; FEParentID is the parent field's choice a dependent choice belongs to
CREATE TABLE LanraVexNews_CFElements (
    FieldElementID INT PRIMARY KEY,
    CustomFieldID INT NOT NULL,
    FEParentID INT,
    Text TEXT NOT NULL,
    Position INT NOT NULL DEFAULT 0,
    DefSelected INT NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_CFElementLocales (
    FieldElementID INT NOT NULL,
    LocaleCode TEXT NOT NULL,
    Text TEXT NOT NULL,
    PRIMARY KEY (FieldElementID, LocaleCode)
);

CREATE TABLE LanraVexNews_CFArticleValues (
    CustomFieldID INT NOT NULL,
    ArticleID INT NOT NULL,
    ValueText TEXT,
    ValueRText TEXT,
    ValueInt INT,
    ValueDecimal DECIMAL,
    ValueDateTime DATETIME,
    ValueBit INT,
    PRIMARY KEY (CustomFieldID, ArticleID)
);

CREATE TABLE LanraVexNews_CFArticleValuesLoc (
    CustomFieldID INT NOT NULL,
    ArticleID INT NOT NULL,
    LocaleCode TEXT NOT NULL,
    ValueText TEXT,
    ValueRText TEXT,
    PRIMARY KEY (CustomFieldID, ArticleID, LocaleCode)
);

CREATE TABLE LanraVexNews_CFArticleSelectedValues (
    FieldElementID INT NOT NULL,
    CustomFieldID INT NOT NULL,
    ArticleID INT NOT NULL,
    PRIMARY KEY (FieldElementID, ArticleID)
);

-- the module's default template group (as the module's settings screen would make it): a required text field,
-- a dropdown whose choice "Event" shows a dependent checkbox list, and a date field
INSERT INTO LanraVexNews_CFTemplates (TemplateID, PortalID, TemplateType, Name, Position) VALUES (1, 0, 1, 'Default fields', 0);
INSERT INTO LanraVexNews_CustomFields (CustomFieldID, TemplateID, Position, ControlTypeID, Title, FrontLabel, RequiredField, Validation_ErrorMessage, Validation_IsSetFocusOnError)
    VALUES (1, 1, 1, 1, 'Reference', 'cfReference', 1, 'The reference is required.', 1);
INSERT INTO LanraVexNews_CustomFields (CustomFieldID, TemplateID, Position, ControlTypeID, Title, FrontLabel, IsParent)
    VALUES (2, 1, 2, 20, 'Kind', 'cfKind', 1);
INSERT INTO LanraVexNews_CustomFields (CustomFieldID, TemplateID, Position, ControlTypeID, Title, FrontLabel, IsChild, ParentIDs, ParentCustomFieldID)
    VALUES (3, 1, 3, 23, 'Topics', 'cfTopics', 1, ',2,', 2);
INSERT INTO LanraVexNews_CustomFields (CustomFieldID, TemplateID, Position, ControlTypeID, Title, FrontLabel)
    VALUES (4, 1, 4, 10, 'Date', 'cfDate');
INSERT INTO LanraVexNews_CFElements (FieldElementID, CustomFieldID, FEParentID, Text, Position) VALUES (1, 2, NULL, 'News', 1);
INSERT INTO LanraVexNews_CFElements (FieldElementID, CustomFieldID, FEParentID, Text, Position) VALUES (2, 2, NULL, 'Event', 2);
INSERT INTO LanraVexNews_CFElements (FieldElementID, CustomFieldID, FEParentID, Text, Position) VALUES (3, 3, 2, 'Concert', 1);
INSERT INTO LanraVexNews_CFElements (FieldElementID, CustomFieldID, FEParentID, Text, Position) VALUES (4, 3, 2, 'Exhibition', 2);

-- Localization
CREATE TABLE LanraVexNews_ArticleLocalization (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    LocaleCode TEXT NOT NULL,
    LocaleString TEXT,
    Title TEXT NOT NULL,
    SubTitle TEXT,
    Summary TEXT,
    Article TEXT,
    DetailType TEXT,
    DetailTypeData TEXT,
    TitleLink TEXT,
    TitleTag TEXT,
    MetaDecription TEXT,
    MetaKeywords TEXT,
    MainImageTitle TEXT,
    MainImageDescription TEXT,
    CleanArticleData TEXT,
    PRIMARY KEY (ArticleID, LocaleCode)
);

-- Social
CREATE TABLE LanraVexNews_SocialNetworkPostTemp (
    PostID INTEGER PRIMARY KEY AUTOINCREMENT,
    ModuleID INTEGER NOT NULL,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    NetworkType INTEGER NOT NULL,
    GroupID INTEGER NOT NULL,
    AuthorID INTEGER NOT NULL,
    DateAdded DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_SocialSecurity (
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    SecurityKey TEXT NOT NULL,
    PRIMARY KEY (ArticleID, SecurityKey)
);

CREATE TABLE LanraVexNews_SocialGroupItems (
    SocialGroupID INTEGER NOT NULL,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    PRIMARY KEY (SocialGroupID, ArticleID)
);

CREATE TABLE LanraVexNews_SocialSharing (
    SharingID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleID INTEGER NOT NULL REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    AuthorInfo INTEGER,
    JournalTypeID INTEGER NOT NULL,
    SharingType INTEGER NOT NULL,
    ArticleUrl TEXT,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_GoogleMaps (
    GoogleMapID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    ArticleID INTEGER NOT NULL UNIQUE REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    Global INTEGER NOT NULL DEFAULT 0,
    Longitude TEXT,
    Latitude TEXT,
    MapType TEXT,
    MapZoom INTEGER,
    Scrollwheel TEXT,
    MapWidth INTEGER,
    MapHeight INTEGER,
    PointData TEXT,
    FullToken TEXT,
    DateAdded DATETIME NOT NULL
);

CREATE TABLE LanraVexNews_GoogleAMPSettings (
    PortalID INTEGER PRIMARY KEY,
    CreateAMPArticles INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE LanraVexNews_GoogleAMPUpdatedArticles (
    ArticleID INTEGER PRIMARY KEY REFERENCES LanraVexNews_Articles(ArticleID) ON DELETE CASCADE,
    DateUpdated DATETIME NOT NULL
);

-- the news categories whose articles get their comment topics in a given SimpleForum forum, per portal (ModuleID NULL) or per module
CREATE TABLE LanraVexNews_SimpleForumCategoryLinks (
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    NewsCategoryID INTEGER NOT NULL,
    ForumID INTEGER NOT NULL
);

-- the SimpleForum module's topics: DNN's modules share one database, and the integration writes them there
CREATE TABLE SimpleForum_Topics (
    TopicID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    ForumID INTEGER NOT NULL,
    CategoryID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    Subject TEXT NOT NULL,
    Body TEXT,
    Url TEXT,
    DateCreated DATETIME NOT NULL,
    DateUpdated DATETIME NOT NULL
);

INSERT INTO LanraVexNews_GoogleAMPSettings (PortalID, CreateAMPArticles) VALUES (0, 0);
