#!/usr/bin/env bash
# Starts an LDAP server for DrataRa's LDAP log-on: Debian's slapd (packages slapd and ldap-utils)
# on 127.0.0.1:$LDAP_PORT (3389), with its own data folder $LDAP_DIR (/tmp/dratara-ldap), one
# organisation (o=example: a base with no comma, since the program reads a comma in the LDAP URL
# setting as the start of another URL) and one person in it:
#   uid=lena,ou=people,o=example  (cn "Lena Ldap", mail lena@example.org, password $LDAP_PASSWORD)
# A second run stops the server it started before and starts it anew on fresh data.
# The program's settings (pgSiteConfigure, Authentication, LDAP) that point at it:
#   iAuthType 2, sLDAPCustomURL LDAP://127.0.0.1:3389/o=example,
#   sLDAPCustomUserTemplate uid=^USER,ou=people,o=example, sLDAPCustomValidateFilter (uid=^USER),
#   sLDAPCustomNameAttribute cn, sLDAPCustomTelephoneAttribute telephoneNumber, sLDAPCustomEmailAttribute mail.
set -e
port=${LDAP_PORT:-3389}
dir=${LDAP_DIR:-/tmp/dratara-ldap}
password=${LDAP_PASSWORD:-LdapPass1}
base="o=example"
if [ -f "$dir/slapd.pid" ]; then
	pid=$(cat "$dir/slapd.pid")
	kill "$pid" 2>/dev/null || true
	for i in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
fi
rm -rf "$dir"
mkdir -p "$dir/data"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/nis.schema
include /etc/ldap/schema/inetorgperson.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $dir/slapd.pid
argsfile $dir/slapd.args
database mdb
maxsize 10485760
suffix "$base"
rootdn "cn=admin,$base"
rootpw $(slappasswd -s "admin-$password")
directory $dir/data
access to attrs=userPassword by self read by anonymous auth by * none
access to * by users read by * none
CONF
cat > "$dir/people.ldif" <<LDIF
dn: $base
objectClass: organization
o: example

dn: ou=people,$base
objectClass: organizationalUnit
ou: people

dn: uid=lena,ou=people,$base
objectClass: inetOrgPerson
uid: lena
cn: Lena Ldap
sn: Ldap
mail: lena@example.org
telephoneNumber: 555-0100
userPassword: $(slappasswd -s "$password")
LDIF
slapadd -q -f "$dir/slapd.conf" -l "$dir/people.ldif"
slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/"
for i in $(seq 1 50); do
	ldapsearch -x -H "ldap://127.0.0.1:$port/" -D "uid=lena,ou=people,$base" -w "$password" -b "$base" "(uid=lena)" cn >/dev/null 2>&1 && break
	sleep 0.2
done
ldapsearch -x -H "ldap://127.0.0.1:$port/" -D "uid=lena,ou=people,$base" -w "$password" -b "$base" "(uid=lena)" cn >/dev/null
echo "LDAP: ldap://127.0.0.1:$port/$base (uid=lena, password $password)"
