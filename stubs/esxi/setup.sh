# Stand-in for an ESXi host (see install.sh): the settings the tests read to reach it.
export ESXI_HOST="${ESXI_HOST:-127.0.0.1}"
export ESXI_USER="${ESXI_USER:-esxiadmin}"
export ESXI_PASSWORD="${ESXI_PASSWORD:-Esxi.Stand-in1}"
