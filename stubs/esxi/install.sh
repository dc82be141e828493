#!/usr/bin/env bash
# Stand-in for an ESXi host: Debian's openssh-server on 127.0.0.1:22 with an account that signs
# in by password and by keyboard-interactive, and vim-cmd (beside this file) on its PATH, over
# the datastores in /vmfs/volumes. Run as root; safe to run again.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
source "$here/setup.sh"
if ! command -v sshd >/dev/null && [ ! -x /usr/sbin/sshd ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null
fi
id "$ESXI_USER" >/dev/null 2>&1 || useradd -m -s /bin/bash "$ESXI_USER"
echo "$ESXI_USER:$ESXI_PASSWORD" | chpasswd
install -m 755 "$here/vim-cmd" /usr/local/bin/vim-cmd
mkdir -p /vmfs/volumes/ds1
chown -R "$ESXI_USER:" /vmfs/volumes
cat > /etc/ssh/sshd_config.d/esxi.conf <<CONF
ListenAddress 127.0.0.1:22
PasswordAuthentication yes
KbdInteractiveAuthentication yes
UsePAM yes
CONF
mkdir -p /run/sshd
[ -f /etc/ssh/ssh_host_ed25519_key ] || ssh-keygen -A
if [ -f /run/sshd.pid ] && kill -0 "$(cat /run/sshd.pid)" 2>/dev/null; then
    kill -HUP "$(cat /run/sshd.pid)"
else
    /usr/sbin/sshd
fi
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/22) 2>/dev/null && break; sleep 0.1; done
