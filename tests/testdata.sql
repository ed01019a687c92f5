-- Test data (run.sh test loads it into a fresh App_Data/IPO.db); dates are relative to now.
-- Groups: 1 admins with every right, 2 admins with none, 4 admins without PostApplicationFormEntry, 3 clients.
INSERT INTO GroupRights VALUES (1, 'CreateIPO'), (1, 'IPOApplication'), (1, 'EditIPODetails'),
    (1, 'PostApplicationFormEntry'), (4, 'IPOApplication'), (4, 'EditIPODetails');
INSERT INTO ClientMaster VALUES ('CIND', 3, 'IND', 'UCC001'), ('CHU', 3, 'HU', NULL);
INSERT INTO BidEntryConfigTime VALUES (3, '00:30', '-');

INSERT INTO IPOMaster VALUES
    ('OPEN1', 'O''Neil Foods', 1, datetime('now', 'localtime', '-1 day'), datetime('now', 'localtime', '+2 days'), 3, 100, 110, 50, 1, 1, 'www.open1.example'),
    ('CLOSING1', 'Closing Soon', 1, datetime('now', 'localtime', '-1 day'), datetime('now', 'localtime', '+20 minutes'), 3, 10, 12, 100, 1, 2, NULL),
    ('INACT1', 'Inactive Steel', 2, datetime('now', 'localtime', '-1 day'), datetime('now', 'localtime', '+2 days'), 3, 10, 12, 100, 2, 1, NULL),
    ('OFS1', 'Offer For Sale', 3, datetime('now', 'localtime', '-1 day'), datetime('now', 'localtime', '+2 days'), 3, 200, 200, 1, 1, 0, NULL),
    ('FUTURE1', 'Future Power', 1, datetime('now', 'localtime', '+2 days'), datetime('now', 'localtime', '+5 days'), 3, 30, 33, 40, 1, 1, 'https://future1.example'),
    ('ENDED1', 'Ended Mills', 2, '2026-01-05 10:00:00', '2026-01-09 17:00:00', 1, 5, 5, 500, 1, 2, NULL),
    ('ENDTODAY', 'End Today Ltd', 1, datetime('now', 'localtime', '-2 days'),
        max(datetime('now', 'localtime', '-1 minute'), datetime('now', 'localtime', 'start of day')), 3, 1, 2, 3, 1, 1, NULL);
-- Eleven ended IPOs, so that the Past list has more rows than a page holds.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 11)
INSERT INTO IPOMaster SELECT printf('PAST%02d', i), printf('Past Issue %d', i), 1, datetime('now', 'localtime', printf('-%d days', 40 + i)),
    datetime('now', 'localtime', printf('-%d days', 30 + i)), 1, 1, 2, 3, 1, 1, NULL FROM n;
INSERT INTO IPOClientType VALUES ('OPEN1', 'IND,HUF'), ('CLOSING1', 'IND'), ('OFS1', 'IND,HU'), ('ENDTODAY', 'IND'),
    ('FUTURE1', 'IND'), ('INACT1', 'IND');
