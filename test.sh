#!/bin/bash
# Builds every project and runs every test against two throwaway MariaDB servers on 127.0.0.1, the
# second one without the INNODB_TRX table.
cd "$(dirname "$0")"

missing=""
command -v mono >/dev/null || missing="$missing mono-complete"
command -v mariadbd >/dev/null || missing="$missing mariadb-server"
if [ -n "$missing" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi

work=$(mktemp -d)
free_port() {
    python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'
}
export MELRETRO_TEST_USER=explorer MELRETRO_TEST_PASSWORD="explorer-$RANDOM$RANDOM"
servers=""
# start_server NAME PORT [SERVER OPTION...]
start_server() {
    local name=$1 port=$2
    shift 2
    mariadb-install-db --no-defaults --user=root --datadir="$work/$name" --skip-test-db >"$work/$name.install.log" 2>&1 || { cat "$work/$name.install.log"; return 1; }
    mariadbd --no-defaults --user=root --datadir="$work/$name" --socket="$work/$name.sock" \
        --bind-address=127.0.0.1 --port="$port" --pid-file="$work/$name.pid" "$@" >"$work/$name.log" 2>&1 &
    servers="$servers $!"
    for i in $(seq 60); do
        mariadb-admin --no-defaults --socket="$work/$name.sock" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb --no-defaults --socket="$work/$name.sock" -uroot -e "
        DELETE FROM mysql.global_priv WHERE User = '';
        FLUSH PRIVILEGES;
        CREATE USER '$MELRETRO_TEST_USER'@'%' IDENTIFIED BY '$MELRETRO_TEST_PASSWORD';
        GRANT ALL PRIVILEGES ON *.* TO '$MELRETRO_TEST_USER'@'%';" || { cat "$work/$name.log"; return 1; }
}

export MELRETRO_TEST_PORT=$(free_port)
export MELRETRO_TEST_PORT_WITHOUT_INNODB_TRX=$(free_port)
if start_server data "$MELRETRO_TEST_PORT" && start_server without-innodb-trx "$MELRETRO_TEST_PORT_WITHOUT_INNODB_TRX" --innodb-trx=OFF; then
    # The program's profile folder (LocalApplicationData under Mono) goes to the temporary folder too.
    export XDG_DATA_HOME="$work/profile"
    dotnet test Melretro.sln
    status=$?
else
    status=1
fi

kill $servers
for server in $servers; do
    wait "$server" 2>/dev/null
done
rm -rf "$work"
exit $status
