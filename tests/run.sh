#!/usr/bin/env bash
# Installs and starts what the tests need (MariaDB, an SMTP server with STARTTLS), then builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v mysqld_safe >/dev/null || ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server python3-aiosmtpd openssl
fi

# MariaDB: start it, then (re)create the database mitchdb, its user and its schema
if ! mysqladmin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe >/dev/null 2>&1 &)
  for _ in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -u root <<SQL
DROP DATABASE IF EXISTS mitchdb;
CREATE DATABASE mitchdb CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'mitch'@'localhost' IDENTIFIED BY 'mitch';
GRANT ALL PRIVILEGES ON mitchdb.* TO 'mitch'@'localhost';
SQL
mysql -u root mitchdb < src/mitchdb.sql

# SMTP on localhost:587 with STARTTLS and a self-signed certificate; mails land in a maildir
SMTP_DIR=/tmp/mitch-smtp
mkdir -p "$SMTP_DIR"
if [ ! -f "$SMTP_DIR/cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=localhost" -addext "subjectAltName=DNS:localhost" \
    -keyout "$SMTP_DIR/key.pem" -out "$SMTP_DIR/cert.pem" 2>/dev/null
fi
pkill -f "aiosmtpd -n -l localhost:587" || true
rm -rf "$SMTP_DIR/maildir"
(/usr/bin/python3 -m aiosmtpd -n -l localhost:587 --tlscert "$SMTP_DIR/cert.pem" --tlskey "$SMTP_DIR/key.pem" \
  -c aiosmtpd.handlers.Mailbox "$SMTP_DIR/maildir" >"$SMTP_DIR/log" 2>&1 &)

# build first: SSL_CERT_FILE below trusts only the SMTP certificate, which package restore must not see
dotnet build tests/Mitch.Tests

export SSL_CERT_FILE="$SMTP_DIR/cert.pem"
export Smtp__Server=localhost Smtp__From=mitch@localhost
export MITCH_TEST_MAILDIR="$SMTP_DIR/maildir"
dotnet test tests/Mitch.Tests --no-build
