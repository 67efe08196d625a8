#!/usr/bin/env bash
# Installs MariaDB from Debian's packages when it is missing, starts it, creates the fighterdb
# database and its user, and loads the schema. Safe to run twice.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -yq mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mariadb -e "CREATE DATABASE IF NOT EXISTS fighterdb;
	CREATE USER IF NOT EXISTS 'fighter'@'localhost' IDENTIFIED BY 'fighter';
	GRANT ALL ON fighterdb.* TO 'fighter'@'localhost';"
mariadb fighterdb < fighterdb.sql
