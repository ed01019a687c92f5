-- Schema of the site's SQLite database App_Data/IPO.db (run.sh creates it with sqlite3).
-- Dates are stored as 'yyyy-MM-dd HH:mm:ss' in local time.
CREATE TABLE IPOMaster (
    sIPOCode TEXT NOT NULL PRIMARY KEY,
    sIPOName TEXT NOT NULL,
    nOfferType INTEGER NOT NULL,   -- 1 IPO, 2 FPO, 3 OFS
    dtStart DATETIME NOT NULL,
    dtEnd DATETIME NOT NULL,
    nIssueMode INTEGER NOT NULL,   -- 3 electronic, anything else physical
    nPriceLow REAL,
    nPriceHigh REAL,
    nMinBidQty INTEGER,
    nStatus INTEGER NOT NULL DEFAULT 1,  -- 2 inactive, anything else active
    nIPOType INTEGER NOT NULL,     -- 1 book building, 2 fixed
    sWebAddress TEXT
);

-- Client types that may apply for an IPO, as a comma-separated list.
CREATE TABLE IPOClientType (
    sIPOCode TEXT NOT NULL,
    sClientTypes TEXT NOT NULL
);

-- Registered clients; sUCCCode empty or NULL when the client has no UCC details.
CREATE TABLE ClientMaster (
    sUserId TEXT NOT NULL,
    nGroupId INTEGER NOT NULL,
    sClientType TEXT NOT NULL,
    sUCCCode TEXT,
    PRIMARY KEY (sUserId, nGroupId)
);

-- Rights of a user group: CreateIPO, IPOApplication, EditIPODetails, PostApplicationFormEntry.
CREATE TABLE GroupRights (
    nGroupId INTEGER NOT NULL,
    sRight TEXT NOT NULL,
    PRIMARY KEY (nGroupId, sRight)
);

-- Bid-entry configurable time of a group: the time 'HH:mm' that moves its clients' end time,
-- earlier where sAddSubtract is '-', later otherwise.
CREATE TABLE BidEntryConfigTime (
    nGroupId INTEGER NOT NULL PRIMARY KEY,
    dtConfigureTime TEXT NOT NULL,
    sAddSubtract TEXT NOT NULL
);
