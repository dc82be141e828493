# Stand-in for the Hyper-V host (sourced by agent.sh): puts the Hyper-V and CimCmdlets
# stand-in modules first on PSModulePath and names the state folder that holds the host's VMs,
# disks and drive folders (HYPERV_STATE; the host's drive C: is $HYPERV_STATE/C$, reached as
# \\host\C$ through stubs/winpath).
export HYPERV_STATE="${HYPERV_STATE:-$AGENT_ROOT/.state/hyperv}"
export WINPATH_UNC_ROOT="${WINPATH_UNC_ROOT:-$HYPERV_STATE}"
mkdir -p "$HYPERV_STATE/C\$"
case ":${PSModulePath:-}:" in
    *":$AGENT_ROOT/stubs/hyperv:"*) ;;
    *) export PSModulePath="$AGENT_ROOT/stubs/hyperv${PSModulePath:+:$PSModulePath}" ;;
esac
