-- Stand-in data for the restaurant's SQL Server (RestaurantBiz test setup): one company database (DEMO1, DEMO2).
-- The back-office tables that the app reads and writes, with a small sample.
CREATE TABLE [dbo].[tblCategories](
	[CategoryID] [int] NOT NULL PRIMARY KEY,
	[Category] [varchar](50) NULL
);
INSERT INTO tblCategories(CategoryID, Category) VALUES (1, 'Starters'), (2, 'Main Course'), (3, 'Beverages');

CREATE TABLE [dbo].[tblItemmaster](
	[ItemID] [int] NOT NULL PRIMARY KEY,
	[ItemName] [varchar](100) NULL,
	[ItemCode] [varchar](50) NULL,
	[CategoryID] [int] NULL,
	[Srate] [numeric](18, 2) NULL,
	[MRP] [numeric](18, 2) NOT NULL,
	[PRate] [numeric](18, 2) NOT NULL
);
INSERT INTO tblItemmaster(ItemID, ItemName, ItemCode, CategoryID, Srate, MRP, PRate) VALUES
	(1, 'Paneer Tikka', 'PT01', 1, 120, 130, 70),
	(2, 'Veg Soup', 'VS01', 1, 80, 90, 40),
	(3, 'Chicken Biryani', 'CB01', 2, 200, 220, 120),
	(4, 'Butter Naan', 'BN01', 2, 30, 35, 12),
	(5, 'Lime Soda', 'LS01', 3, 50, 55, 20);

CREATE TABLE [dbo].[tblTable](
	[TableID] [int] NOT NULL PRIMARY KEY,
	[TableName] [varchar](50) NULL,
	[ccID] [int] NULL,
	[PriceListID] [int] NULL
);
INSERT INTO tblTable(TableID, TableName, ccID, PriceListID) VALUES (1, 'T1', 1, 1), (2, 'T2', 1, 1), (3, 'T3', 1, 2), (4, 'P1', 2, 1);

CREATE TABLE [dbo].[tblPriceList](
	[PLID] [int] NOT NULL,
	[PriceList] [varchar](50) NULL,
	[PLSrate] [numeric](18, 2) NULL,
	[ItemID] [int] NOT NULL
);
INSERT INTO tblPriceList(PLID, PriceList, PLSrate, ItemID) VALUES (2, 'AC', 140, 1), (2, 'AC', 230, 3);

CREATE TABLE [dbo].[tblRoom](
	[RoomId] [int] NOT NULL PRIMARY KEY,
	[RoomNo] [varchar](50) NULL
);
INSERT INTO tblRoom(RoomId, RoomNo) VALUES (1, '101'), (2, '102');

CREATE TABLE [dbo].[tblVchType](
	[VchTypeID] [int] NOT NULL PRIMARY KEY,
	[VchType] [varchar](50) NULL,
	[numberingcode] [int] NULL,
	[SubWindowCategoryIDs] [varchar](100) NULL,
	[prefix] [varchar](10) NULL,
	[primaryccids] [varchar](100) NULL,
	[ParentID] [int] NULL
);
INSERT INTO tblVchType(VchTypeID, VchType, numberingcode, SubWindowCategoryIDs, prefix, primaryccids, ParentID) VALUES
	(1, 'KOT', 1, '1,2', 'K', '1', 51),
	(2, 'Sales', 1, '', 'S', '1', 53),
	(3, 'Purchase', 1, '', 'P', '1', 10);

CREATE TABLE [dbo].[tblUserMaster](
	[UserName] [varchar](50) NOT NULL,
	[pwd] [varchar](100) NULL,
	[GroupID] [int] NULL,
	[EmpID] [int] NULL,
	[KOTVchTypeID] [int] NULL,
	[KOTPrefix] [varchar](10) NULL,
	[SaleVchtypeID] [int] NULL
);
INSERT INTO tblUserMaster(UserName, pwd, GroupID, EmpID, KOTVchTypeID, KOTPrefix, SaleVchtypeID) VALUES
	('admin', 'admin', 1, 1, 1, 'K', 2),
	('waiter', '656667', 2, 2, 1, 'K', 2);

CREATE TABLE [dbo].[tblEmployee](
	[EmpID] [int] NOT NULL PRIMARY KEY,
	[Name] [varchar](100) NULL,
	[blnSalesStaff] [int] NULL,
	[Active] [int] NULL
);
INSERT INTO tblEmployee(EmpID, Name, blnSalesStaff, Active) VALUES (1, 'Ravi', 1, 1), (2, 'Anu', 1, 1), (3, 'Manager', 0, 1);

CREATE TABLE [dbo].[tblSplInstruction](
	[ID] [int] NOT NULL PRIMARY KEY,
	[SplInstruction] [varchar](100) NULL,
	[intMode] [int] NULL
);
INSERT INTO tblSplInstruction(ID, SplInstruction, intMode) VALUES (1, 'Less spicy', 0), (2, 'No onion', 0), (3, 'Extra cheese', NULL), (4, 'Old note', 1);

CREATE TABLE [dbo].[tblOrder](
	[InvID] [int] IDENTITY(1,1) PRIMARY KEY,
	[InvNo] [varchar](50) NULL,
	[AutoNum] [int] NULL,
	[InvDate] [datetime] NULL,
	[VchTypeID] [int] NULL,
	[TableID] [int] NULL,
	[ChairID] [int] NULL,
	[WaiterID] [int] NULL,
	[ccid] [int] NULL,
	[PLID] [int] NULL,
	[GrossAmt] [numeric](18, 2) NULL,
	[BillAmt] [numeric](18, 2) NULL,
	[Processed] [int] NULL,
	[Cancelled] [int] NULL,
	[SortNumber] [int] NULL
);
INSERT INTO tblOrder(InvNo, AutoNum, InvDate, VchTypeID, TableID, ChairID, WaiterID, ccid, PLID, GrossAmt, BillAmt, Processed, Cancelled, SortNumber)
	VALUES ('K1', 1, '2024-01-15 12:30:00', 1, 2, 0, 1, 1, 1, 520, 520, 0, 0, 1);

CREATE TABLE [dbo].[tblOrderItem](
	[InvID] [int] NOT NULL,
	[ItemID] [int] NOT NULL,
	[Qty] [int] NOT NULL,
	[Rate] [numeric](18, 2) NOT NULL,
	[OriginalRate] [numeric](18, 2) NOT NULL,
	[blnCessOnTax] [int] NOT NULL,
	[RateInclusive] [int] NOT NULL,
	[ITaxableAmount] [numeric](18, 2) NOT NULL,
	[SplInstruction] [varchar](500) NULL,
	[SplInstructionID] [varchar](100) NULL
);
INSERT INTO tblOrderItem(InvID, ItemID, Qty, Rate, OriginalRate, blnCessOnTax, RateInclusive, ITaxableAmount, SplInstruction, SplInstructionID) VALUES
	(1, 3, 2, 200, 200, 0, 0, 400, ',Less spicy', ',1'),
	(1, 4, 4, 30, 30, 0, 0, 120, '', '');

CREATE TABLE [dbo].[tblSales](
	[InvID] [int] IDENTITY(1,1) PRIMARY KEY,
	[InvNo] [varchar](50) NULL,
	[AutoNum] [int] NULL,
	[InvDate] [datetime] NULL,
	[VchTypeID] [int] NULL,
	[MOP] [varchar](50) NULL,
	[SalesMan] [varchar](100) NULL,
	[GrossAmt] [numeric](18, 2) NULL,
	[Discount] [numeric](18, 2) NULL,
	[DiscPer] [numeric](18, 2) NULL,
	[CashDiscount] [numeric](18, 2) NULL,
	[OtherExpense] [numeric](18, 2) NULL,
	[BillAmt] [numeric](18, 2) NULL,
	[TableID] [int] NULL,
	[KOTID] [varchar](500) NULL,
	[Cancelled] [int] NULL
);
INSERT INTO tblSales(InvNo, AutoNum, InvDate, VchTypeID, MOP, SalesMan, GrossAmt, Discount, DiscPer, CashDiscount, OtherExpense, BillAmt, TableID, KOTID, Cancelled)
	VALUES ('S1', 1, '2024-01-14 20:00:00', 2, 'Cash', 'admin', 150, 0, 0, 0, 0, 150, 1, '', 0);

CREATE TABLE [dbo].[tblSalesItem](
	[InvID] [int] NOT NULL,
	[ItemID] [int] NOT NULL,
	[Qty] [int] NOT NULL,
	[Rate] [numeric](18, 2) NOT NULL,
	[Amount] [numeric](18, 2) NOT NULL,
	[SplInstruction] [varchar](500) NULL,
	[SplInstructionID] [varchar](100) NULL
);
INSERT INTO tblSalesItem(InvID, ItemID, Qty, Rate, Amount, SplInstruction, SplInstructionID) VALUES (1, 5, 3, 50, 150, '', '');

CREATE TABLE [dbo].[tblcompany](
	[companyid] [int] NOT NULL PRIMARY KEY,
	[CompanyCode] [varchar](50) NULL,
	[CompanyName] [varchar](100) NULL,
	[ClientID] [varchar](50) NULL,
	[ApplicationId] [int] NULL
);
INSERT INTO tblcompany(companyid, CompanyCode, CompanyName, ClientID, ApplicationId) VALUES (1, 'DEMO1', 'Demo Restaurant', 'C100', 44);
