CREATE TABLE Category (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    ParentId INT,
    Locked BIT
);

CREATE TABLE CategoryTag (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryId INT NOT NULL,
    TagId INT NOT NULL,
    UNIQUE (CategoryId, TagId)
);
