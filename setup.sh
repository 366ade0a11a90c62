#!/usr/bin/env bash
# 在干净的 Debian 上安装并启动插件需要的 Mono 和 MariaDB，建立用户 highway 以及各库的表（可重复执行）
set -e
cd "$(dirname "$0")"
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libmono-system-web4.0-cil mariadb-server
service mariadb start
for host in localhost 127.0.0.1; do
    mysql -e "CREATE USER IF NOT EXISTS 'highway'@'$host' IDENTIFIED BY 'highway'"
    for schema in HIGHWAY_RUNNING HIGHWAY_STORAGE HIGHWAY_HISTORY WORKFLOW_INSTANCE; do
        mysql -e "GRANT ALL ON $schema.* TO 'highway'@'$host'"
    done
done
mysql < src/HighWay.sql
mysql < stubs/workflow_instance.sql
