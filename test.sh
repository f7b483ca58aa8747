#!/bin/bash
# Builds every project and runs every test against a throwaway MariaDB on 127.0.0.1.
cd "$(dirname "$0")"

missing=""
command -v mono >/dev/null || missing="$missing mono-complete"
command -v mariadbd >/dev/null || missing="$missing mariadb-server"
if [ -n "$missing" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi

work=$(mktemp -d)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mariadb-install-db --no-defaults --user=root --datadir="$work/data" --skip-test-db >"$work/install.log" 2>&1 || { cat "$work/install.log"; exit 1; }
mariadbd --no-defaults --user=root --datadir="$work/data" --socket="$work/mysql.sock" \
    --bind-address=127.0.0.1 --port="$port" --pid-file="$work/mysql.pid" >"$work/server.log" 2>&1 &
server=$!
for i in $(seq 60); do
    mariadb-admin --no-defaults --socket="$work/mysql.sock" -uroot ping >/dev/null 2>&1 && break
    sleep 1
done

export MELRETRO_TEST_PORT="$port" MELRETRO_TEST_USER=explorer MELRETRO_TEST_PASSWORD="explorer-$RANDOM$RANDOM"
mariadb --no-defaults --socket="$work/mysql.sock" -uroot -e "
    DELETE FROM mysql.global_priv WHERE User = '';
    FLUSH PRIVILEGES;
    CREATE USER '$MELRETRO_TEST_USER'@'%' IDENTIFIED BY '$MELRETRO_TEST_PASSWORD';
    GRANT ALL PRIVILEGES ON *.* TO '$MELRETRO_TEST_USER'@'%';" || { cat "$work/server.log"; kill "$server"; exit 1; }

# The program's profile folder (LocalApplicationData under Mono) goes to the temporary folder too.
export XDG_DATA_HOME="$work/profile"
dotnet test Melretro.sln
status=$?

kill "$server"
wait "$server" 2>/dev/null
rm -rf "$work"
exit $status
