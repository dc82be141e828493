# Stand-in for Windows path semantics (sourced by agent.sh): builds the LD_PRELOAD library when
# its source is newer and exports its path as WINPATH_LIB. agent.sh sets LD_PRELOAD=$WINPATH_LIB
# only on the commands that run the agent's code (the tests, the service, TelviTec).
# WINPATH_UNC_ROOT (set by stubs/hyperv) is the folder that \\server\share paths lead to.
WINPATH_LIB="$AGENT_ROOT/stubs/winpath/libwinpath.so"
if [ ! -f "$WINPATH_LIB" ] || [ "$AGENT_ROOT/stubs/winpath/winpath.c" -nt "$WINPATH_LIB" ]; then
    gcc -shared -fPIC -O2 -Wall -o "$WINPATH_LIB" "$AGENT_ROOT/stubs/winpath/winpath.c" -ldl
fi
export WINPATH_LIB
