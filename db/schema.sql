CREATE TABLE productlevel (
  ProductLevelID INT PRIMARY KEY,
  ProductLevelName VARCHAR(100) NOT NULL
);

CREATE TABLE staffpermission (
  StaffRoleID INT NOT NULL,
  PermissionItemID INT NOT NULL,
  InventoryID INT NOT NULL REFERENCES productlevel (ProductLevelID),
  PRIMARY KEY (StaffRoleID, PermissionItemID, InventoryID)
);

CREATE TABLE materialgroup (
  MaterialGroupID INT PRIMARY KEY,
  MaterialGroupCode VARCHAR(20) NOT NULL,
  MaterialGroupName VARCHAR(100) NOT NULL
);

CREATE TABLE materialdept (
  MaterialDeptID INT PRIMARY KEY,
  MaterialGroupID INT NOT NULL REFERENCES materialgroup (MaterialGroupID),
  MaterialDeptName VARCHAR(100) NOT NULL
);

CREATE TABLE materials (
  MaterialID INT PRIMARY KEY,
  MaterialCode VARCHAR(20) NOT NULL,
  MaterialName VARCHAR(100) NOT NULL,
  MaterialDeptID INT NOT NULL REFERENCES materialdept (MaterialDeptID)
);

CREATE TABLE stockcounttype (
  StockCountTypeID INT NOT NULL,
  LangID INT NOT NULL,
  StockCountName VARCHAR(100) NOT NULL,
  PRIMARY KEY (StockCountTypeID, LangID)
);

CREATE TABLE stockcountmaterial (
  InventoryID INT NOT NULL REFERENCES productlevel (ProductLevelID),
  StockCountTypeID INT NOT NULL,
  MaterialID INT NOT NULL REFERENCES materials (MaterialID),
  PRIMARY KEY (InventoryID, StockCountTypeID, MaterialID)
);

CREATE TABLE stockcountmaterialgroup (
  InventoryID INT NOT NULL REFERENCES productlevel (ProductLevelID),
  MaterialGroupID INT NOT NULL REFERENCES materialgroup (MaterialGroupID),
  PRIMARY KEY (InventoryID, MaterialGroupID)
);
