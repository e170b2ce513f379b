-- Schema of the MariaDB database mitchdb, as mapped by Models/mitchdbContext.cs
CREATE TABLE user_type (
  code VARCHAR(10) NOT NULL PRIMARY KEY,
  description VARCHAR(255)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE provincia (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nome VARCHAR(255)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE profession (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  description VARCHAR(255)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE user (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255),
  surname VARCHAR(255),
  name_surname VARCHAR(511),
  company_name VARCHAR(255),
  date DATETIME,
  nickname VARCHAR(255),
  email VARCHAR(255),
  city_residenza VARCHAR(255),
  id_provincia_residenza BIGINT REFERENCES provincia (id),
  address_residenza VARCHAR(255),
  city_sede VARCHAR(255),
  address_sede VARCHAR(255),
  id_provincia_sede BIGINT REFERENCES provincia (id),
  phone VARCHAR(50),
  description TEXT,
  piva VARCHAR(50),
  position GEOMETRY NOT NULL DEFAULT (ST_GeomFromText('POINT(0 0)')),
  password VARCHAR(255),
  code_user_type VARCHAR(10) REFERENCES user_type (code),
  ruolo VARCHAR(50),
  active TINYINT UNSIGNED NOT NULL DEFAULT 1,
  onesignalid VARCHAR(255),
  temp_pass_code VARCHAR(50),
  version BIGINT,
  edit_date DATETIME,
  create_date DATETIME,
  social VARCHAR(50),
  is_social_on TINYINT UNSIGNED
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE banner (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  url VARCHAR(1024),
  priority TINYINT,
  create_date DATETIME,
  edit_date DATETIME
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE chat (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_sender BIGINT REFERENCES user (id),
  id_receiver BIGINT REFERENCES user (id),
  message TEXT,
  create_date DATETIME,
  is_message_read TINYINT UNSIGNED DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE matching (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_user_request BIGINT REFERENCES user (id),
  id_user_response BIGINT REFERENCES user (id)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE push_history (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_admin BIGINT REFERENCES user (id),
  id_dest BIGINT,
  description TEXT,
  edit_date DATETIME,
  create_date DATETIME
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE qualification (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_user BIGINT REFERENCES user (id),
  description TEXT,
  type VARCHAR(50),
  start_date DATETIME,
  end_date DATETIME,
  edit_date DATETIME,
  create_date DATETIME
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_photo (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_user BIGINT REFERENCES user (id),
  path VARCHAR(1024),
  code_type_img VARCHAR(10),
  edit_date DATETIME,
  create_date DATETIME
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_profession (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_user BIGINT REFERENCES user (id),
  id_profession BIGINT REFERENCES profession (id),
  edit_date DATETIME,
  create_date DATETIME
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_profession_visible (
  id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  id_user BIGINT REFERENCES user (id),
  id_profession BIGINT REFERENCES profession (id),
  edit_date DATETIME,
  create_date DATETIME
) DEFAULT CHARSET=utf8mb4;
