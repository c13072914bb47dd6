#!/usr/bin/env bash
# Makes a test CA and a server and a client certificate signed by it, and installs them in the
# CurrentUser certificate stores that the service reads (appsettings.json Kestrel:Certificates:Default):
#   CA              -> CurrentUser/Root (trusted, so the client accepts the server's TLS certificate)
#   server (+ key)  -> CurrentUser/My   (subject DPManagerService: Kestrel's TLS certificate, signs the session tokens)
#   client (+ key)  -> CurrentUser/My   (the client certificate the service checks against the store by thumbprint)
# The PEM/PFX files stay in the output folder (default /tmp/dpmanager-test-certs); client.pfx is what a client presents.
# Certificates of the same subjects installed by an earlier run are replaced.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-${TMPDIR:-/tmp}/dpmanager-test-certs}
mkdir -p "$out"
cd "$out"

openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -keyout ca.key -out ca.crt \
  -subj "/CN=DPManager Test CA" \
  -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null

make_cert() { # name subject extensions
  openssl req -newkey rsa:2048 -nodes -sha256 -keyout "$1.key" -out "$1.csr" -subj "$2" 2>/dev/null
  printf "%b" "$3" > "$1.ext"
  openssl x509 -req -sha256 -days 825 -in "$1.csr" -CA ca.crt -CAkey ca.key -CAcreateserial \
    -extfile "$1.ext" -out "$1.crt" 2>/dev/null
  openssl pkcs12 -export -inkey "$1.key" -in "$1.crt" -out "$1.pfx" -passout pass:
}
make_cert server "/CN=DPManagerService" \
  "basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\nsubjectAltName=DNS:localhost,IP:127.0.0.1\n"
make_cert client "/CN=DPManagerClient" \
  "basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature\nextendedKeyUsage=clientAuth\n"

dotnet run "$here/installcert.cs" -- Root "$out/ca.crt" My "$out/server.pfx" My "$out/client.pfx"
