# Stand-ins for what TelviTec configures on a Windows host: the firewall and network profile
# cmdlets (PowerShell modules here, found through PSModulePath), cmd.exe, powershell and winrm
# (commands/, on PATH). They act on three state files: TELVITEC_STATE (profiles, firewall rules,
# WinRM listeners, remoting), SERVICEPROCESS_STATE (the services, see stubs/ServiceProcess) and
# REGISTRY_STATE (the registry keys, see stubs/Registry).
export PATH="$AGENT_ROOT/stubs/telvitec/commands:$PATH"
export PSModulePath="$AGENT_ROOT/stubs/telvitec${PSModulePath:+:$PSModulePath}"
export TELVITEC_STATE="${TELVITEC_STATE:-$AGENT_ROOT/.state/telvitec/host.state}"
export SERVICEPROCESS_STATE="${SERVICEPROCESS_STATE:-$AGENT_ROOT/.state/telvitec/services.state}"
export REGISTRY_STATE="${REGISTRY_STATE:-$AGENT_ROOT/.state/telvitec/registry.state}"

# Lays a host as TelviTec finds it before its first run (./agent.sh telvitec calls it).
telvitec_fresh_host() {
    mkdir -p "$(dirname "$TELVITEC_STATE")" "$(dirname "$SERVICEPROCESS_STATE")" "$(dirname "$REGISTRY_STATE")"
    cp "$AGENT_ROOT/stubs/telvitec/host.state" "$TELVITEC_STATE"
    cp "$AGENT_ROOT/stubs/telvitec/services.state" "$SERVICEPROCESS_STATE"
    cp "$AGENT_ROOT/stubs/telvitec/registry.state" "$REGISTRY_STATE"
}
