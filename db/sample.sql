SET NAMES utf8mb4;

INSERT INTO Language VALUES (1, 'en-US', 'dd/MM/yyyy', '#,##0.00'), (2, 'th-TH', 'dd/MM/yyyy', '#,##0.00');

INSERT INTO Staffs VALUES (1, 'Somchai', 'Jaidee'), (2, 'Anna', 'Smith');

INSERT INTO DocumentType VALUES (1, 1, 1, 'DC'), (2, 1, 1, 'WC'), (3, 1, 1, 'MC'),
    (1, 1, 2, 'นับวัน'), (2, 1, 2, 'นับสัปดาห์'), (3, 1, 2, 'นับเดือน');

INSERT INTO Materials VALUES (1, 'M001', 'Rice', 'kg'), (2, 'M002', 'Sugar', 'kg'),
    (3, 'M003', 'Fish Sauce', 'bottle'), (4, 'M004', 'Egg', 'piece');

-- shop 1: approved daily (1), weekly (2) and monthly (3) counts; a daily count not yet approved (4)
INSERT INTO Document VALUES
    (1, 1, 1, 2026, 12, 1, 2, '2026-12-01 09:00:00', '2026-12-01 18:00:00', 'Evening count', 1, 1, 2, NULL),
    (2, 1, 2, 2026, 12, 1, 2, '2026-12-06 09:00:00', '2026-12-07 10:00:00', 'Week 49', 1, 2, 2, NULL),
    (3, 1, 3, 2026, 11, 1, 2, '2026-11-30 09:00:00', '2026-11-30 17:00:00', NULL, 2, 2, 1, NULL),
    (4, 1, 1, 2026, 12, 2, 1, '2026-12-02 09:00:00', NULL, NULL, 1, NULL, NULL, NULL);

INSERT INTO DocDetail VALUES
    (1, 1, 2, 48, 50), (1, 1, 1, 1240.5, 1234.5), (1, 1, 3, 12, 12),
    (2, 1, 1, 1100, 1100), (2, 1, 4, 360, 354), (2, 1, 2, 40.25, 42),
    (3, 1, 3, 30, 28), (3, 1, 4, 300, 302),
    (4, 1, 1, 1200, 1200);
