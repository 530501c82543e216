#!/usr/bin/env bash
# Starts the mail hosts DrataRa's mail jobs use, on 127.0.0.1, from Debian's packages
# (dovecot-pop3d, exim4-daemon-light), each with its own configuration under MAIL_RUN; the
# machine's own dovecot and exim configuration is left alone. A second run restarts them cleanly.
# - SMTP (exim) on MAIL_SMTP_PORT (2525), no authentication. Mail to MAIL_USER@MAIL_DOMAIN
#   (dratara@dratara.test) goes into the program's account; all mail to other domains (what the
#   program sends) goes into the account "catchall" (MAIL_RUN/mail/catchall/Maildir).
# - POP3 (dovecot) on MAIL_POP3_PORT (1110), plain text: the account MAIL_USER, password
#   MAIL_PASSWORD (dratara / dratara). Any other name logs on too, with the same password, and
#   makes its own account (MAIL_RUN/mail/NAME/Maildir): from then on NAME@MAIL_DOMAIN is
#   delivered there, so tests can each have their own.
# The program's settings: site configuration (pgSiteConfigure) SMTP server 127.0.0.1, port
# MAIL_SMTP_PORT, no user; a mailbox (pgCreateDispatcho) with address MAIL_USER@MAIL_DOMAIN,
# server 127.0.0.1, port MAIL_POP3_PORT, POP3, account MAIL_USER, password MAIL_PASSWORD.
set -e
run=${MAIL_RUN:-/tmp/dratara-mail}
smtp=${MAIL_SMTP_PORT:-2525}; pop3=${MAIL_POP3_PORT:-1110}
user=${MAIL_USER:-dratara}; pass=${MAIL_PASSWORD:-dratara}; domain=${MAIL_DOMAIN:-dratara.test}
command -v exim4 >/dev/null && [ -x /usr/sbin/dovecot ] || { echo "mail-hosts.sh: install dovecot-pop3d and exim4-daemon-light" >&2; exit 1; }

# Stop what an earlier run started.
[ -f "$run/dovecot.conf" ] && dovecot -c "$run/dovecot.conf" stop 2>/dev/null || true
[ -f "$run/exim/exim.pid" ] && kill "$(cat "$run/exim/exim.pid")" 2>/dev/null || true
for i in $(seq 1 20); do
	ss -ltn | grep -qE "127.0.0.1:($smtp|$pop3) " || break; sleep 0.5
done

mkdir -p "$run/exim/spool" "$run/dovecot" "$run/mail/$user/Maildir"/{new,cur,tmp} "$run/mail/catchall/Maildir"/{new,cur,tmp}
# exim gives up root for a configuration of its own (-C): it runs and delivers as Debian-exim,
# and dovecot reads the mail as that user.
chown -R Debian-exim:Debian-exim "$run/mail" "$run/exim"
uid=$(id -u Debian-exim); gid=$(id -g Debian-exim)
chmod 755 "$run"

cat > "$run/dovecot.conf" <<EOF
base_dir = $run/dovecot
state_dir = $run/dovecot
log_path = $run/dovecot.log
protocols = pop3
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
first_valid_uid = $uid
mail_location = maildir:~/Maildir
pop3_uidl_format = %08Xu%08Xv
passdb {
  driver = static
  args = password=$pass
}
userdb {
  driver = static
  args = uid=$uid gid=$gid home=$run/mail/%u
}
service pop3-login {
  inet_listener pop3 {
    address = 127.0.0.1
    port = $pop3
  }
}
service imap-login {
  inet_listener imap {
    port = 0
  }
}
EOF
dovecot -c "$run/dovecot.conf"

cat > "$run/exim.conf" <<EOF
primary_hostname = $domain
domainlist local_domains = $domain
spool_directory = $run/exim/spool
log_file_path = $run/exim/%slog
pid_file_path = $run/exim/exim.pid
daemon_smtp_ports = $smtp
local_interfaces = 127.0.0.1
acl_smtp_rcpt = acl_rcpt
never_users = root
host_lookup =
keep_environment =
tls_advertise_hosts =
rfc1413_hosts =
begin acl
acl_rcpt:
  accept
begin routers
program:
  driver = accept
  domains = +local_domains
  local_parts = dsearch;$run/mail
  transport = to_program
catchall:
  driver = accept
  transport = to_catchall
begin transports
to_program:
  driver = appendfile
  directory = $run/mail/\$local_part_data/Maildir
  maildir_format
  envelope_to_add
  return_path_add
to_catchall:
  driver = appendfile
  directory = $run/mail/catchall/Maildir
  maildir_format
  envelope_to_add
  return_path_add
begin retry
* * F,1m,1m
EOF
exim4 -C "$run/exim.conf" -bd -q1m

for i in $(seq 1 20); do
	[ "$(ss -ltn | grep -cE "127.0.0.1:($smtp|$pop3) ")" = 2 ] && break; sleep 0.5
done
[ "$(ss -ltn | grep -cE "127.0.0.1:($smtp|$pop3) ")" = 2 ] || { echo "mail-hosts.sh: the hosts did not start (see $run)" >&2; exit 1; }
echo "mail hosts: SMTP 127.0.0.1:$smtp, POP3 127.0.0.1:$pop3, account $user / $pass ($user@$domain), sent mail in $run/mail/catchall/Maildir"
