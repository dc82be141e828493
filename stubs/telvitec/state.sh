# Shared by the cmd.exe, powershell and winrm stand-ins (commands/): reads and changes the host state.
# TELVITEC_STATE holds "remoting True" once remoting is enabled and one line per WinRM listener,
# "listener Transport Address Port Enabled"; SERVICEPROCESS_STATE holds "Name Status" lines.

service_status() { awk -v n="${1,,}" 'tolower($1) == n { print $2 }' "$SERVICEPROCESS_STATE" 2>/dev/null; }

# Starts WinRM when it is stopped; fails when the service is not installed.
start_winrm() {
    case "$(service_status WinRM)" in
        "") echo "The WinRM service is not installed on this computer." >&2; return 1 ;;
        Stopped) sed -i '/^winrm /I s/ .*/ Running/' "$SERVICEPROCESS_STATE" ;;
    esac
}

winrm_running() { [ "$(service_status WinRM)" = Running ]; }

listeners() { grep '^listener ' "$TELVITEC_STATE" 2>/dev/null; }

# True when the service runs and an enabled listener takes requests.
listening() { winrm_running && listeners | grep -q ' True$'; }
