#!/usr/bin/env bash
# Sets this machine up for the server stand-in (stubs/OrangeServer): points the SDK's host names at
# this machine and makes a local certificate authority, trusted by the system, with a certificate
# for those names. Run as root; safe to run twice.
set -euo pipefail
cd "$(dirname "$0")"
names="dev.lh.example alpha.lh.example real.lh.example us.lh.example alpha.renewal.example renewal.example"

command -v openssl >/dev/null && command -v update-ca-certificates >/dev/null ||
  { apt-get update && apt-get install -y openssl ca-certificates; }

for name in $names; do
  grep -qE "^127\.0\.0\.1[[:space:]]+$name\$" /etc/hosts || echo "127.0.0.1 $name" >> /etc/hosts
done

mkdir -p certs
if [ ! -f certs/server.pem ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=CaldaNix stand-in CA" \
    -keyout certs/ca.key -out certs/ca.pem 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=alpha.lh.example" \
    -keyout certs/server.key -out certs/server.csr 2>/dev/null
  echo "subjectAltName=$(printf 'DNS:%s,' $names | sed 's/,$//')" > certs/server.ext
  openssl x509 -req -in certs/server.csr -CA certs/ca.pem -CAkey certs/ca.key -CAcreateserial \
    -days 825 -extfile certs/server.ext -out certs/server.pem 2>/dev/null
fi
cp certs/ca.pem /usr/local/share/ca-certificates/caldanix-stand-in.crt
update-ca-certificates >/dev/null 2>&1
