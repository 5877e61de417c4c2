-- Stand-in for the app's REST server: schema and seed of database `shop`, loaded afresh by start.sh.
SET NAMES utf8mb4;
DROP DATABASE IF EXISTS shop;
CREATE DATABASE shop CHARACTER SET utf8mb4;
USE shop;

-- Numbers and dates are NOT NULL: the app reads them into int/float/decimal/DateTime, where null fails.
CREATE TABLE tbl_mg_web_mat_main_groups (
  group_id INT PRIMARY KEY AUTO_INCREMENT,
  group_code VARCHAR(30) NOT NULL, group_code_name VARCHAR(100), group_image VARCHAR(100),
  group_desc VARCHAR(255), group_type_id INT NOT NULL DEFAULT 0);

CREATE TABLE tbl_mg_materials (
  material_id INT PRIMARY KEY AUTO_INCREMENT,
  material_code VARCHAR(30), material_name VARCHAR(150),
  m_cat_id INT NOT NULL DEFAULT 0, m_cat_name VARCHAR(100),
  a_status_id INT NOT NULL DEFAULT 1, a_status_name VARCHAR(30) DEFAULT 'Işjeň',
  firm_id INT NOT NULL DEFAULT 1, unit_id INT NOT NULL DEFAULT 1, unit_code VARCHAR(10) DEFAULT 'sany',
  unit_det_id INT NOT NULL DEFAULT 1, unit_det_code VARCHAR(10) DEFAULT 'sany', unit_det_name VARCHAR(30) DEFAULT 'sany',
  mat_whousetotal_id INT NOT NULL DEFAULT 0,
  mat_whousetotal_amount DECIMAL(12,3) NOT NULL DEFAULT 0,
  mat_sale_price DECIMAL(12,2) NOT NULL DEFAULT 0, mat_purch_price DECIMAL(12,2) NOT NULL DEFAULT 0,
  wh_id INT NOT NULL DEFAULT 1, p_id INT NOT NULL DEFAULT 1, storeid INT NOT NULL DEFAULT 1,
  group_code VARCHAR(30), spe_code VARCHAR(30), security_code VARCHAR(30), bar_barcode VARCHAR(30),
  spe_code1 VARCHAR(30), spe_code2 VARCHAR(30), spe_code3 VARCHAR(30), spe_code4 VARCHAR(30),
  spe_code5 VARCHAR(30), spe_code6 VARCHAR(30), spe_code7 VARCHAR(30), spe_code8 VARCHAR(30),
  spe_code9 VARCHAR(30), spe_code10 VARCHAR(30), mainimagepath VARCHAR(150));
CREATE VIEW v_mg_products AS SELECT * FROM tbl_mg_materials;
CREATE VIEW v_mg_materials_bar_andr AS
  SELECT material_id, material_code, material_name, unit_det_code, bar_barcode FROM tbl_mg_materials;

-- Subcategories (master_code = group_code) and mini categories (master_code = subcategory spe_code):
-- the app unions `cat.*` of both, so their columns must stay identical.
CREATE TABLE tbl_mg_spe_code (spe_code VARCHAR(30) PRIMARY KEY, spe_code_name VARCHAR(100),
  master_code VARCHAR(30), image_name VARCHAR(100), spe_code_desc VARCHAR(255));
CREATE TABLE tbl_mg_spe_code1 LIKE tbl_mg_spe_code;

CREATE TABLE tbl_mg_adv (adv_id INT PRIMARY KEY AUTO_INCREMENT, adv_name VARCHAR(100),
  adv_image VARCHAR(100), avd_desc VARCHAR(255), adv_type_id INT NOT NULL DEFAULT 0);

CREATE TABLE tbl_mg_imagelocal (imagelocalId INT PRIMARY KEY AUTO_INCREMENT, imagelocalpath VARCHAR(150),
  imagelocaldate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, firm_id INT NOT NULL DEFAULT 1,
  arap_id INT NOT NULL DEFAULT 0, material_id INT NOT NULL DEFAULT 0, material_code VARCHAR(30));

-- delivery_cond_id is a string in the app's model, hence VARCHAR.
CREATE TABLE tbl_mg_delivery_condition (delivery_cond_id VARCHAR(10) PRIMARY KEY,
  delivery_cond_name VARCHAR(100), delivery_cond_desc VARCHAR(255),
  delivery_cond_price DECIMAL(12,2) NOT NULL DEFAULT 0,
  delivery_cond_desc_ru VARCHAR(255), delivery_cond_desc_en VARCHAR(255));

-- Customers; spe_code10 holds the password.
CREATE TABLE tbl_mg_arap (arap_id INT PRIMARY KEY AUTO_INCREMENT, arap_code VARCHAR(40),
  arap_name VARCHAR(100), arap_tel_home VARCHAR(30), arap_email1 VARCHAR(100), spe_code10 VARCHAR(50));

CREATE TABLE tbl_mg_order_fich (
  fich_id INT PRIMARY KEY AUTO_INCREMENT, fich_code VARCHAR(40),
  fich_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  fich_total DECIMAL(12,2) NOT NULL DEFAULT 0, fich_discount DECIMAL(12,2) NOT NULL DEFAULT 0,
  fich_type_id INT NOT NULL DEFAULT 0, arap_id INT NOT NULL DEFAULT 0,
  div_id INT NOT NULL DEFAULT 0, dept_id INT NOT NULL DEFAULT 0, plant_id INT NOT NULL DEFAULT 0,
  wh_id INT NOT NULL DEFAULT 0, p_id INT NOT NULL DEFAULT 0, inv_id INT NOT NULL DEFAULT 0,
  fich_desc VARCHAR(255), salesman_id INT NOT NULL DEFAULT 0, T_ID INT NOT NULL DEFAULT 0,
  spe_code VARCHAR(100), group_code VARCHAR(255), security_code VARCHAR(100),
  payplan_id INT NOT NULL DEFAULT 0, ord_status_id INT NOT NULL DEFAULT 0, ord_status_name VARCHAR(50),
  arap_code VARCHAR(100), arap_name VARCHAR(100), arap_tel_home VARCHAR(30),
  fich_send INT NOT NULL DEFAULT 0);

CREATE TABLE tbl_mg_order_fich_line (
  fich_line_id INT PRIMARY KEY AUTO_INCREMENT, fich_id INT NOT NULL DEFAULT 0,
  material_id INT NOT NULL DEFAULT 0, material_code VARCHAR(30), material_name VARCHAR(150),
  fich_line_amount DECIMAL(12,3) NOT NULL DEFAULT 0, fich_line_price DECIMAL(12,2) NOT NULL DEFAULT 0,
  fich_line_total DECIMAL(12,2) NOT NULL DEFAULT 0, fich_line_disc_prc DECIMAL(12,2) NOT NULL DEFAULT 0,
  fich_line_disc_amount DECIMAL(12,2) NOT NULL DEFAULT 0, fich_line_nettotal DECIMAL(12,2) NOT NULL DEFAULT 0,
  inv_id INT NOT NULL DEFAULT 0, fich_line_desc VARCHAR(255),
  unit_id INT NOT NULL DEFAULT 0, unit_det_id INT NOT NULL DEFAULT 0, unit_det_code VARCHAR(10),
  fich_line_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, service_id INT NOT NULL DEFAULT 0,
  fich_line_serialno VARCHAR(50), mat_inv_line_id INT NOT NULL DEFAULT 0,
  rep_rate DECIMAL(12,4) NOT NULL DEFAULT 1, rep_total DECIMAL(12,2) NOT NULL DEFAULT 0);

-- Seed ------------------------------------------------------------------------------------------
INSERT INTO tbl_mg_web_mat_main_groups VALUES
 (1,'main','Baş sahypa','main.png','Esasy sahypa / Home',0),
 (2,'FOOD','Azyk önümleri','food.png','Food',1),
 (3,'DRINK','Içgiler','drink.png','Drinks',2),
 (4,'HOME','Öý harytlary','home.png','Household goods',3);

INSERT INTO tbl_mg_spe_code VALUES
 ('SWEET','Süýjülikler','FOOD','sweet.png','Sweets'),
 ('DAIRY','Süýt önümleri','FOOD','dairy.png','Dairy'),
 ('JUICE','Şireler','DRINK','juice.png','Juices');
INSERT INTO tbl_mg_spe_code1 VALUES
 ('CHOC','Şokolad','SWEET','choc.png','Chocolate'),
 ('CANDY','Konfetler','SWEET','candy.png','Candies');

INSERT INTO tbl_mg_materials (material_id,material_name,group_code,spe_code,spe_code1,spe_code2,
  mat_sale_price,mat_whousetotal_amount) VALUES
 (1,'Alpen Gold şokolad 90g','FOOD','New','SWEET','CHOC',18.50,40),
 (2,'Milka şokolad 100g','FOOD','Discount','SWEET','CHOC',22,25),
 (3,'Snickers 50g','FOOD','Promo','SWEET','CHOC',9,60),
 (4,'Roshen konfet 1kg','FOOD','New','SWEET','CANDY',65,12),
 (5,'Chupa Chups','FOOD','New','SWEET','CANDY',3.50,0),
 (6,'Bal 500g (Honey)','FOOD','New','SWEET',NULL,45,8),
 (7,'Süýt 1L (Milk)','FOOD','New','DAIRY',NULL,14,30),
 (8,'Gatyk 500g (Yogurt)','FOOD','Discount','DAIRY',NULL,9.50,20),
 (9,'Peýnir 400g (Cheese)','FOOD','Promo','DAIRY',NULL,58,10),
 (10,'Sary ýag 200g (Butter)','FOOD','New','DAIRY',NULL,32,15),
 (11,'Çörek (Bread)','FOOD','New',NULL,NULL,5,100),
 (12,'Tüwi 1kg (Rice)','FOOD','New',NULL,NULL,24,0),
 (13,'Makaron 500g (Pasta)','FOOD','New',NULL,NULL,12,50),
 (14,'Un 2kg (Flour)','FOOD','New',NULL,NULL,20,35),
 (15,'Şeker 1kg (Sugar)','FOOD','New',NULL,NULL,16,45),
 (16,'Çaý 250g (Tea)','FOOD','New',NULL,NULL,28,22),
 (17,'Kofe 100g (Coffee)','FOOD','New',NULL,NULL,55,14),
 (18,'Ösümlik ýagy 1L (Oil)','FOOD','New',NULL,NULL,38,18),
 (19,'Ýumurtga 10 sany (Eggs)','FOOD','New',NULL,NULL,25,30),
 (20,'Duz 1kg (Salt)','FOOD','New',NULL,NULL,4,70),
 (21,'Noýba 400g (Beans)','FOOD','New',NULL,NULL,15,26),
 (22,'Nohut 500g (Chickpeas)','FOOD','New',NULL,NULL,19,3),
 (23,'Alma şiresi 1L (Apple juice)','DRINK','New','JUICE',NULL,17,20),
 (24,'Şetdaly şiresi 1L (Peach juice)','DRINK','Discount','JUICE',NULL,18,16),
 (25,'Apelsin şiresi 1L (Orange juice)','DRINK','Promo','JUICE',NULL,19,12),
 (26,'Mineral suw 1.5L (Water)','DRINK','New',NULL,NULL,6,0),
 (27,'Kola 1L (Cola)','DRINK','New',NULL,NULL,11,40),
 (28,'Sabyn (Soap)','HOME','New',NULL,NULL,7,50),
 (29,'Kir ýuwujy poroşok 3kg (Washing powder)','HOME','Discount',NULL,NULL,85,0),
 (30,'Gap-gaç ýuwujy (Dish soap)','HOME','Shop',NULL,NULL,21,25),
 (31,'Diş pastasy (Toothpaste)','HOME','Shop',NULL,NULL,16,30),
 (32,'Kagyz süpürgiç (Paper towels)','HOME','Shop',NULL,NULL,13,18);
UPDATE tbl_mg_materials m JOIN tbl_mg_web_mat_main_groups g ON g.group_code = m.group_code
  SET m.m_cat_id = g.group_id, m.m_cat_name = g.group_code_name,
      m.material_code = CONCAT('M', LPAD(m.material_id, 3, '0')),
      m.bar_barcode = CONCAT('4600000000', LPAD(m.material_id, 3, '0')),
      m.mainimagepath = CONCAT('p', m.material_id, '.jpg'),
      m.mat_whousetotal_id = m.material_id, m.mat_purch_price = ROUND(m.mat_sale_price * 0.8, 2);
-- Discounts: spe_code3 is the label, spe_code10 the end of the offer (the app parses it as a date).
UPDATE tbl_mg_materials SET spe_code3 = '-15%', spe_code10 = '2030-12-31 23:59:59' WHERE material_id IN (2, 24);
UPDATE tbl_mg_materials SET spe_code3 = '-10%' WHERE material_id = 8;
UPDATE tbl_mg_materials SET spe_code3 = '-20%', spe_code10 = '2020-01-01 00:00:00' WHERE material_id = 29;

INSERT INTO tbl_mg_imagelocal (imagelocalpath, imagelocaldate, material_id, material_code) VALUES
 ('p1.jpg','2024-05-01 10:00:00',1,'M001'), ('p1_2.jpg','2024-05-01 10:01:00',1,'M001'),
 ('p1_3.jpg','2024-05-01 10:02:00',1,'M001'), ('p23.jpg','2024-05-02 09:30:00',23,'M023');

INSERT INTO tbl_mg_adv VALUES
 (1,'Täze harytlar','adv1.jpg','New arrivals',0),
 (2,'Arzanladyş','adv2.jpg','Discounts up to 20%',0),
 (3,'Eltip bermek','adv3.jpg','Free delivery over 200 TMT',1),
 (4,'Şokolad hepdesi','adv4.jpg','Chocolate week',2),
 (5,'Sowuk içgiler','adv5.jpg','Cold drinks',2);

INSERT INTO tbl_mg_delivery_condition VALUES
 ('1','Şäher içi','Şäheriň içinde eltip bermek',10,'Доставка по городу','Delivery in town'),
 ('2','Dükandan almak','Dükandan özüň almak',0,'Самовывоз','Pick up at the shop'),
 ('3','Çalt eltip bermek','2 sagadyň içinde',25,'Срочная доставка','Express, within 2 hours'),
 ('4','Şäherden daşary','Şäherden daşary eltip bermek',40,'Доставка за город','Outside town');
