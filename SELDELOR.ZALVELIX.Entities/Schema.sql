-- Schema of ABBYContext for the SQLite stand-in of SQL Server: EF's default pluralised table names,
-- the column types the model maps to, and the rows a job cannot run without.

CREATE TABLE ActiveResidents (
    Id INTEGER PRIMARY KEY,
    ResidentId int
);
CREATE TABLE ActiveResidentEventLogs (
    Id INTEGER PRIMARY KEY,
    ResidentId int NOT NULL,
    Description nvarchar,
    DateEntry datetime NOT NULL
);
CREATE TABLE ActivityEventLogs (
    Id INTEGER PRIMARY KEY,
    ResidentId int NOT NULL,
    ConfigDetailId int NOT NULL,
    Description nvarchar,
    DateEntry datetime NOT NULL
);
CREATE TABLE AmbientInvitations (
    Id INTEGER PRIMARY KEY,
    Message nvarchar,
    IsExecuteRandom bit
);
CREATE TABLE Configs (
    Id INTEGER PRIMARY KEY,
    Description nvarchar,
    IsActive bit NOT NULL,
    IsActiveEventLog bit NOT NULL
);
CREATE TABLE ConfigDetails (
    Id INTEGER PRIMARY KEY,
    ConfigId int NOT NULL,
    PhidgetId int NOT NULL,
    PhidgetOutputId int,
    PhidgetStyleTypeId int NOT NULL,
    ResponseTypeId int NOT NULL,
    Description nvarchar,
    Location nvarchar
);
CREATE TABLE InteractiveActivityEventLogs (
    Id INTEGER PRIMARY KEY,
    ResidentId int NOT NULL,
    InteractiveActivityTypeId int NOT NULL,
    Description nvarchar,
    DifficultyLevel int NOT NULL,
    IsSuccess bit NOT NULL,
    DateEntry datetime NOT NULL
);
CREATE TABLE InteractiveActivityTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE Kiosks (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    KioskId int,
    LanguageId int,
    Identifier int,
    HubSerialNumber int,
    Facility nvarchar,
    AccessToken nvarchar,
    TokenExpiryDate datetime
);
CREATE TABLE KioskTagIds (
    Id INTEGER PRIMARY KEY,
    KioskId int NOT NULL,
    TagId nvarchar
);
CREATE TABLE MediaPathTypes (
    Id INTEGER PRIMARY KEY,
    MediaPathTypeCategoryId int NOT NULL,
    Path nvarchar,
    Description nvarchar,
    ShortDescription nvarchar,
    LongDescription nvarchar,
    SummaryLabel nvarchar,
    SummaryLabelPlural nvarchar,
    SortOrder smallint NOT NULL,
    IsSystem bit NOT NULL,
    IsSharable bit NOT NULL
);
CREATE TABLE MediaPathTypeCategories (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE Phidgets (
    Id INTEGER PRIMARY KEY,
    PhidgetTypeId int NOT NULL,
    Description nvarchar
);
CREATE TABLE PhidgetOutputs (
    Id INTEGER PRIMARY KEY
);
CREATE TABLE PhidgetStyleTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar,
    IsIncremental bit NOT NULL
);
CREATE TABLE PhidgetTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE PublicMediaFiles (
    Id INTEGER PRIMARY KEY,
    MediaPathTypeId smallint NOT NULL,
    ResponseTypeId int NOT NULL,
    Filename nvarchar,
    Title nvarchar,
    IsLinked bit NOT NULL,
    DateAdded datetime NOT NULL,
    PublicThumbnailId int
);
CREATE TABLE PublicThumbnails (
    Id INTEGER PRIMARY KEY,
    Image varbinary
);
CREATE TABLE Residents (
    Id INTEGER PRIMARY KEY,
    FirstName nvarchar,
    LastName nvarchar,
    Gender nvarchar,
    LanguageId int,
    BluetoothBeaconId int,
    UWBTagId nvarchar,
    GameDifficultyLevel int NOT NULL,
    ProfilePicture varbinary,
    DateCreated datetime NOT NULL,
    DateUpdated datetime NOT NULL
);
CREATE TABLE ResidentMediaFiles (
    Id INTEGER PRIMARY KEY,
    ResidentId int NOT NULL,
    MediaPathTypeId smallint NOT NULL,
    ResponseTypeId int NOT NULL,
    Filename nvarchar,
    Title nvarchar,
    IsLinked bit NOT NULL,
    DateAdded datetime NOT NULL,
    ResidentThumbnailId int
);
CREATE TABLE ResidentThumbnails (
    Id INTEGER PRIMARY KEY,
    Image varbinary
);
CREATE TABLE ResponseTypes (
    Id INTEGER PRIMARY KEY,
    ResponseTypeCategoryId int NOT NULL,
    InteractiveActivityTypeId int,
    Description nvarchar,
    IsRandom bit NOT NULL,
    IsRotational bit NOT NULL
);
CREATE TABLE ResponseTypeCategories (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE Roles (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE SyncEventLogs (
    Id INTEGER PRIMARY KEY,
    SyncEventLogTypeId tinyint NOT NULL,
    SyncEventLogItemTypeId tinyint NOT NULL,
    Item nvarchar,
    DateEntry datetime NOT NULL
);
CREATE TABLE SyncEventLogItemTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE SyncEventLogTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE TextResources (
    Id INTEGER PRIMARY KEY,
    TextResourceTypeId smallint NOT NULL,
    Text nvarchar
);
CREATE TABLE TextResourceTypes (
    Id INTEGER PRIMARY KEY,
    Description nvarchar
);
CREATE TABLE Users (
    Id INTEGER PRIMARY KEY,
    Username nvarchar,
    Password nvarchar
);
CREATE TABLE UserRoles (
    Id INTEGER PRIMARY KEY,
    UserId int NOT NULL,
    RoleId int NOT NULL
);

-- The single kiosk row that api/kiosks reads and updates, and the lookup rows that SELDELOR.Abby.Shared's ids name.
INSERT INTO Kiosks (Id) VALUES (1);
INSERT INTO MediaPathTypeCategories (Id, Description) VALUES (1, 'Audio'), (2, 'Image'), (3, 'Video');
INSERT INTO MediaPathTypes (Id, MediaPathTypeCategoryId, Path, Description, ShortDescription, LongDescription, SummaryLabel, SummaryLabelPlural, SortOrder, IsSystem, IsSharable) VALUES
    (1, 1, 'Music', 'Music', 'Music', 'Music', 'Song', 'Songs', 1, 0, 1),
    (2, 1, 'RadioShows', 'Radio Shows', 'Radio', 'Radio Shows', 'Radio Show', 'Radio Shows', 2, 0, 1),
    (3, 2, 'ImagesGeneral', 'Images General', 'Images', 'Images General', 'Image', 'Images', 3, 0, 1),
    (4, 2, 'ImagesPersonal', 'Images Personal', 'Personal', 'Images Personal', 'Image', 'Images', 4, 0, 0),
    (5, 3, 'TVShows', 'TV Shows', 'TV', 'TV Shows', 'TV Show', 'TV Shows', 5, 0, 1),
    (6, 3, 'HomeMovies', 'Home Movies', 'Movies', 'Home Movies', 'Home Movie', 'Home Movies', 6, 0, 0),
    (7, 2, 'MatchingGameShapes', 'Matching Game Shapes', 'Shapes', 'Matching Game Shapes', 'Shape', 'Shapes', 7, 1, 1),
    (8, 1, 'MatchingGameSounds', 'Matching Game Sounds', 'Sounds', 'Matching Game Sounds', 'Sound', 'Sounds', 8, 1, 1),
    (9, 3, 'Ambient', 'Ambient', 'Ambient', 'Ambient', 'Video', 'Videos', 9, 1, 1),
    (10, 3, 'Cats', 'Cats', 'Cats', 'Cats', 'Video', 'Videos', 10, 1, 1),
    (11, 3, 'Nature', 'Nature', 'Nature', 'Nature', 'Video', 'Videos', 11, 1, 1),
    (12, 3, 'Sports', 'Sports', 'Sports', 'Sports', 'Video', 'Videos', 12, 1, 1),
    (13, 3, 'Machinery', 'Machinery', 'Machinery', 'Machinery', 'Video', 'Videos', 13, 1, 1),
    (14, 3, 'Animals', 'Animals', 'Animals', 'Animals', 'Video', 'Videos', 14, 1, 1),
    (15, 3, 'Cute', 'Cute', 'Cute', 'Cute', 'Video', 'Videos', 15, 1, 1);
INSERT INTO ResponseTypeCategories (Id, Description) VALUES (1, 'Image'), (2, 'Audio'), (3, 'Video'), (4, 'Interactive Activity'), (5, 'System');
INSERT INTO InteractiveActivityTypes (Id, Description) VALUES (1, 'Matching Game'), (2, 'Painting Activity'), (3, 'Balloon Popping Game');
INSERT INTO TextResourceTypes (Id, Description) VALUES
    (1, 'Volume Heading'), (2, 'Kiosk Playlist Label'), (3, 'Key Card Not Found'), (4, 'Key Card Label'), (5, 'Activate Button Text'),
    (6, 'Activate Resident Text'), (7, 'Activate Header Text'), (8, 'Activate Button Yes Text'), (9, 'Activate Button No Text');
INSERT INTO TextResources (Id, TextResourceTypeId, Text) VALUES
    (1, 1, 'Volume'), (2, 2, 'Kiosk Playlist'), (3, 3, 'Key card not found'), (4, 4, 'Key Card'), (5, 5, 'Activate'),
    (6, 6, 'Activate this resident?'), (7, 7, 'Activate'), (8, 8, 'Yes'), (9, 9, 'No');
INSERT INTO SyncEventLogTypes (Id, Description) VALUES (1, 'Add'), (2, 'Soft Delete'), (3, 'Hard Delete');
INSERT INTO SyncEventLogItemTypes (Id, Description) VALUES (1, 'File'), (2, 'Folder');
