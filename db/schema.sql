CREATE DATABASE IF NOT EXISTS pos CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos';
GRANT ALL PRIVILEGES ON pos.* TO 'pos'@'localhost';
USE pos;

CREATE TABLE Staffs (
    StaffID INT PRIMARY KEY,
    StaffFirstName VARCHAR(50),
    StaffLastName VARCHAR(50)
);

CREATE TABLE DocumentType (
    DocumentTypeID INT,
    ShopID INT,
    LangID INT,
    DocumentTypeHeader VARCHAR(20),
    PRIMARY KEY (DocumentTypeID, ShopID, LangID)
);

CREATE TABLE Document (
    DocumentID INT,
    ShopID INT,
    DocumentTypeID INT,
    DocumentYear INT,
    DocumentMonth INT,
    DocumentNumber INT,
    DocumentStatus INT,
    InsertDate DATETIME,
    ApproveDate DATETIME,
    Remark VARCHAR(255),
    InputBy INT,
    UpdateBy INT,
    ApproveBy INT,
    VoidBy INT,
    PRIMARY KEY (DocumentID, ShopID)
);

CREATE TABLE Materials (
    MaterialID INT PRIMARY KEY,
    MaterialCode VARCHAR(20),
    MaterialName VARCHAR(100),
    UnitName VARCHAR(20)
);

-- ProductAmount: amount counted; ProductDiscountAmount: balance on hand at the count
CREATE TABLE DocDetail (
    DocumentID INT,
    ShopID INT,
    MaterialID INT,
    ProductAmount DECIMAL(18,4),
    ProductDiscountAmount DECIMAL(18,4),
    PRIMARY KEY (DocumentID, ShopID, MaterialID)
);

CREATE TABLE Language (
    LangID INT PRIMARY KEY,
    CultureString VARCHAR(10),
    DateFormat VARCHAR(30),
    MaterialQtyFormat VARCHAR(30)
);
