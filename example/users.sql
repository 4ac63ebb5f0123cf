INSERT INTO Users VALUES (1, 'admin', X'0ed980873d0b872e', 0);
INSERT INTO Users VALUES (2, 'supervisor', X'cd49186e5a64a1a6', 1);
INSERT INTO Users VALUES (3, 'operator', X'796b3ff3b11d6241', 2);
