-- Stand-in data for the restaurant's SQL Server (RestaurantBiz test setup): the startup database RALNEZOStartup.
-- Client C100 holds two companies of application 44; the C200 row and the application 12 row must be filtered out.
CREATE TABLE [dbo].[tblCompany](
	[CompanyCode] [varchar](50) NOT NULL,
	[CompanyName] [varchar](100) NULL,
	[ClientID] [varchar](50) NULL,
	[ApplicationId] [int] NULL
) ON [PRIMARY];

INSERT INTO tblCompany(CompanyCode, CompanyName, ClientID, ApplicationId) VALUES
	('DEMO1', 'Demo Restaurant', 'C100', 44),
	('DEMO2', 'Demo Cafe', 'C100', 44),
	('OTHER1', 'Other Client Restaurant', 'C200', 44),
	('ACCT1', 'Demo Accounts', 'C100', 12);
