#!/usr/bin/env bash
# Builds BusinessAccessLayer into src/bin, starts a private MariaDB (port 3317) loaded anew with
# src/App_Data/EmailSchedule.sql, then fastcgi-mono-server4 (port 9017) behind nginx (port 8017), all on 127.0.0.1.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/.run
mkdir -p "$run/tmp"
dotnet build "$root/BusinessAccessLayer" -o "$root/src/bin" -nologo -v q

if [ ! -d "$run/db/mysql" ]; then
  mariadb-install-db --datadir="$run/db" --user=root --auth-root-authentication-method=normal >"$run/db-install.log"
fi
mariadbd --datadir="$run/db" --user=root --bind-address=127.0.0.1 --port=3317 --socket="$run/mysqld.sock" \
  --pid-file="$run/mysqld.pid" --skip-name-resolve >"$run/mysqld.log" 2>&1 &
for i in $(seq 60); do mariadb-admin --socket="$run/mysqld.sock" ping >/dev/null 2>&1 && break; sleep 1; done
mariadb --socket="$run/mysqld.sock" <"$root/src/App_Data/EmailSchedule.sql"

cat >"$run/nginx.conf" <<CONF
user root;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/tmp; fastcgi_temp_path $run/tmp; proxy_temp_path $run/tmp; uwsgi_temp_path $run/tmp; scgi_temp_path $run/tmp;
  server {
    listen 127.0.0.1:8017;
    root $root/src;
    location / {
      fastcgi_pass 127.0.0.1:9017;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9017 >"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"
url=http://127.0.0.1:8017/TA_UI_EmailSchedule.aspx
for i in $(seq 120); do curl -sf -o /dev/null "$url" && break; sleep 1; done
curl -sf -o /dev/null "$url"
echo "$url"
