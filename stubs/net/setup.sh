# Sourced by agent.sh: builds the Windows networking stand-in (winnet.c) under the names
# NetConnClr imports (mpr, advapi32) and puts it on the library path of the programs and tests.
net_dir="$AGENT_ROOT/stubs/net"
if [ ! -f "$net_dir/libmpr.so" ] || [ "$net_dir/winnet.c" -nt "$net_dir/libmpr.so" ]; then
    gcc -shared -fPIC -O2 -Wall -o "$net_dir/libmpr.so" "$net_dir/winnet.c" -lpthread
    ln -sf libmpr.so "$net_dir/libadvapi32.so"
fi
export LD_LIBRARY_PATH="$net_dir${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
