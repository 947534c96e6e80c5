-- Forms and their formulas, as DatabaseUpdater finds them before its upgrade to version 2.
CREATE TABLE Form(
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(100) NOT NULL,
    ModifiedDate DATETIME,
    ProcessCaption NVARCHAR(255) NOT NULL);
CREATE TABLE Formula(
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Description NVARCHAR(255) NOT NULL,
    FormID INT NOT NULL,
    CardTypeID INT NOT NULL,
    ModifiedDate DATETIME,
    Formula NTEXT NOT NULL,
    Enabled BIT NOT NULL);
