#!/usr/bin/env bash
# Builds DrataRa and starts it on this machine: MariaDB (db.sh), mono-fastcgi-server4 serving the
# site folder 002_ObdaLorDrataRa (web.config, bin/), and nginx on 127.0.0.1:$DRATARA_PORT (8080).
set -e
cd "$(dirname "$0")"
root=$PWD/002_ObdaLorDrataRa
port=${DRATARA_PORT:-8080}
run=${DRATARA_RUN:-/tmp/dratara-run}
./db.sh
dotnet build 002_ObdaLorDrataRa/ObdaLor.DrataRa.csproj -v q -nologo -clp:ErrorsOnly
mkdir -p "$run"
# The program runs diff.exe, diff3.exe and patch.exe from Accessories/Diff beside the site folder
# (wiki history, unitTest.asp): the system's GNU diffutils and patch under those names.
mkdir -p Accessories/Diff && for t in diff diff3 patch; do ln -sf "/usr/bin/$t" "Accessories/Diff/$t.exe"; done
# The site's machine-local settings live in Mono's registry under the site folder's key, as the
# program reads them (CSiteConfiguration.LoadFromReg); the connection string is a setting.
conn=${DRATARA_CONNECTION:-"Server=127.0.0.1;Database=${DRATARA_DB:-dratara};Uid=${DRATARA_DB_USER:-dratara};Pwd=${DRATARA_DB_PASSWORD:-dratara}"}
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\ObdaLor Software\\DrataRa\\$root\"); if (k.GetValue(\"sRegistryVersion\") == null) k.SetValue(\"sRegistryVersion\", \"4\"); k.SetValue(\"sConnectionString\", @\"$conn\"); k.Close();" >/dev/null
export MONO_IOMAP=all
fport=${DRATARA_FASTCGI_PORT:-9000}
pkill -f "fastcgi-mono-server4.*tcp:127.0.0.1:$fport" 2>/dev/null || true
nohup fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fport >"$run/fastcgi.log" 2>&1 &
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run; fastcgi_temp_path $run; proxy_temp_path $run; uwsgi_temp_path $run; scgi_temp_path $run;
  server {
    listen 127.0.0.1:$port;
    location / {
      root $root;
      fastcgi_pass 127.0.0.1:$fport;
      include /etc/nginx/fastcgi_params;
      # Debian's fastcgi_params pass the host without its port; the program builds its links from it.
      fastcgi_param HTTP_HOST \$host:\$server_port;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null && sleep 1 || true
nginx -c "$run/nginx.conf"
for i in $(seq 1 60); do [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/helloWorld.asp")" != 502 ] && break; sleep 1; done
# First run: an empty database gets its tables from the program's own setup page.
if ! mysql -N -e "SELECT 1 FROM \`${DRATARA_DB:-dratara}\`.Version" >/dev/null 2>&1; then
  key=$(date +%s)
  curl -s --max-time 600 "http://127.0.0.1:$port/setupUpgradeDB.asp?sUpgradeKey=$key&action=upgrade" | grep -q '^+' &&
    curl -s --max-time 600 "http://127.0.0.1:$port/setupUpgradeDB.asp?sUpgradeKey=$key&action=commit" >/dev/null ||
    echo "start.sh: setupUpgradeDB.asp did not build the tables" >&2
fi
echo "DrataRa: http://127.0.0.1:$port/default.asp"
