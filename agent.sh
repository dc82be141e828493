#!/usr/bin/env bash
# Builds the solution with its stand-ins and runs a program or the tests (see README).
#   ./agent.sh test            build everything and run the tests
#   ./agent.sh telvitec        run the host-setup tool on a freshly laid stand-in host
#   ./agent.sh console ...     run the backup console stand-in (listen, or send the agent a request)
#   ./agent.sh service         run the agent service (port 9078) on the stand-in host until SIGTERM or Ctrl+C
# Each stand-in folder may hold a setup.sh: it is sourced here, builds what the stand-in needs
# and exports the settings the programs and tests read.
set -e
cd "$(dirname "$0")"
export AGENT_ROOT="$PWD"
for setup in stubs/*/setup.sh; do
    [ -f "$setup" ] && source "$setup"
done
cmd="${1:-test}"
shift || true
case "$cmd" in
    test)
        dotnet build VMAgent.sln -v q -nologo
        LD_PRELOAD="$WINPATH_LIB" dotnet test VMAgent.sln --no-build "$@" ;;
    telvitec)
        telvitec_fresh_host
        dotnet build TelviTec -v q -nologo
        LD_PRELOAD="$WINPATH_LIB" dotnet TelviTec/bin/Debug/net10.0/TelviTec.dll "$@" ;;
    console)
        dotnet run --project stubs/Console -- "$@" ;;
    service)
        dotnet build UtilService -v q -nologo
        LD_PRELOAD="$WINPATH_LIB" exec dotnet UtilService/bin/Debug/net10.0/UtilService.dll "$@" ;;
    *)
        echo "usage: $0 test|telvitec|console|service" >&2; exit 2 ;;
esac
