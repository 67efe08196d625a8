#!/usr/bin/env bash
# Installs MariaDB from Debian's packages when it is missing, starts it, creates the database
# (fighterdb, or the name given) and its user, and loads the schema. Safe to run twice.
set -e
cd "$(dirname "$0")"
db=${1:-fighterdb}
if [ ! -x /usr/sbin/mariadbd ]; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -yq mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mariadb -e "CREATE DATABASE IF NOT EXISTS $db;
	CREATE USER IF NOT EXISTS 'fighter'@'localhost' IDENTIFIED BY 'fighter';
	GRANT ALL ON $db.* TO 'fighter'@'localhost';"
mariadb "$db" < fighterdb.sql
