INSERT INTO productlevel VALUES (1, 'Head office'), (2, 'Main store'), (3, 'Kitchen store');
INSERT INTO staffpermission VALUES (1, 24, 2), (1, 24, 3), (2, 5, 2);
INSERT INTO materialgroup VALUES (1, 'G01', 'Dry goods'), (2, 'G02', 'Fresh');
INSERT INTO materialdept VALUES (1, 1, 'Flour'), (2, 1, 'Sugar'), (3, 2, 'Vegetables'), (4, 2, 'Meat');
INSERT INTO materials VALUES (1, 'M001', 'Wheat flour', 1), (2, 'M002', 'Rice flour', 1), (3, 'M003', 'Palm sugar', 2),
  (4, 'M004', 'ใบกะเพรา', 3), (5, 'M005', 'Cabbage', 3);
INSERT INTO stockcounttype VALUES (1, 1, 'นับประจำวัน'), (1, 2, 'Daily count'), (2, 1, 'นับประจำเดือน'), (2, 2, 'Monthly count');
