#!/bin/sh
# Stand-in ISP board for tests (not the real device): starts a socat pty pair and board.py on it.
#   stubs/board/start.sh          start (the program opens $BOARD_PORT, default /dev/ttyUSB0)
#   stubs/board/start.sh stop     stop what start left running
# Settings: BOARD_PORT, BOARD_TTY (default /tmp/isp-board), BOARD_PIDS (default /tmp/isp-board.pids),
# BOARD_LOG (default /tmp/isp-board.log); board.py also reads BOARD_CHIP, BOARD_UART_BOOT,
# BOARD_BOOT_OUT, BOARD_DUMP (see its header). Run the program with LD_PRELOAD=<this dir>/ptyfix.so.
dir=$(cd "$(dirname "$0")" && pwd)
port=${BOARD_PORT:-/dev/ttyUSB0}
export BOARD_TTY=${BOARD_TTY:-/tmp/isp-board}
pids=${BOARD_PIDS:-/tmp/isp-board.pids}
log=${BOARD_LOG:-/tmp/isp-board.log}

if [ "$1" = stop ]; then
    [ -f "$pids" ] || { echo "board not running ($pids missing)"; exit 0; }
    # board first, so it writes its last dump while the pty is still there
    for pid in $(tac "$pids" | awk '{print $2}'); do kill "$pid" 2>/dev/null; done
    rm -f "$pids"
    exit 0
fi

if [ -f "$pids" ]; then
    kill -0 $(awk '{print $2}' "$pids") 2>/dev/null && { echo "already running; first: $0 stop"; exit 1; }
    rm -f "$pids"
fi
[ -f "$dir/ptyfix.so" ] || gcc -shared -fPIC -o "$dir/ptyfix.so" "$dir/ptyfix.c" -ldl || exit 1
socat "pty,link=$port,raw,echo=0" "pty,link=$BOARD_TTY,raw,echo=0" >>"$log" 2>&1 &
echo "socat $!" >"$pids"
i=0
until [ -e "$port" ] && [ -e "$BOARD_TTY" ]; do
    i=$((i + 1)); [ $i -gt 50 ] && { echo "socat did not make $port / $BOARD_TTY, see $log"; exit 1; }
    sleep 0.1
done
export BOARD_DUMP=${BOARD_DUMP:-/tmp/isp-board.dump}
rm -f "$BOARD_DUMP"
python3 "$dir/board.py" >>"$log" 2>&1 &
echo "board $!" >>"$pids"
# the board's first dump tells that it has set its side raw (which drops bytes sent before)
i=0
until [ -e "$BOARD_DUMP" ]; do
    i=$((i + 1)); [ $i -gt 50 ] && { echo "board did not start, see $log"; exit 1; }
    sleep 0.1
done
echo "board up: program side $port, board side $BOARD_TTY, pids in $pids, log $log"
