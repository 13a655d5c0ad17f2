#!/usr/bin/env bash
# Builds the suite, lays out the Web Forms applications under run/www and serves them on
# http://127.0.0.1:$PORT (default 8080) through nginx and mono-fastcgi-server4.
#   ./start.sh        build, lay out and start;   ./start.sh stop   stop the servers (and the mail server).
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD RUN=${RUN:-$PWD/run} PORT=${PORT:-8080} FCGI=${FCGI:-9080} SMTP=${SMTP:-2525}
stop() {
  [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
  [ -f "$RUN/smtp.pid" ] && kill "$(cat "$RUN/smtp.pid")" 2>/dev/null && rm -f "$RUN/smtp.pid" || true
  pkill -f "fastcgi-mono-server4.exe.*$FCGI" 2>/dev/null || true
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
[ "${1:-}" = --no-build ] || dotnet build Lorrerex.slnx -nologo -v:q -clp:NoSummary
stop
mkdir -p "$RUN/tmp" "$RUN/www" "$RUN/data"

# app <virtual dir> <part folder>=<sub dir> …: the views of each part under the application's folder (laid over
# the last layout, so files the application wrote there, such as claim forms, stay), and the assemblies of every
# part in a fresh bin/.
app() {
  local dir="$RUN/www/$1"; shift
  rm -rf "$dir/bin"; mkdir -p "$dir/bin"
  for map in "$@"; do
    local part=${map%%=*} sub=${map#*=}
    [ -f "$ROOT/$part/$part.csproj" ] || continue
    (cd "$ROOT/$part/src" && find . -type f \( -name '*.aspx' -o -name '*.ascx' -o -iname '*.master' -o -name '*.asax' \
        -o -name '*.asmx' -o -name '*.ashx' -o -name '*.svc' -o -name '*.config' -o -name '*.css' -o -name '*.js' \
        -o -name '*.html' -o -name '*.gif' -o -name '*.png' -o -name '*.jpg' -o -iname '*.xml' -o -name '*.xls' -o -name '*.xlsx' \) -print0 |
      while IFS= read -r -d '' f; do mkdir -p "$dir/$sub/$(dirname "$f")"; cp "$f" "$dir/$sub/$f"; done)
  done
  # the assemblies of the net48 parts only (a .NET 10 part's would break the page compiler's references)
  for p in "$ROOT"/*/*.csproj "$ROOT"/stubs/*/*.csproj; do
    grep -qE '<TargetFramework>net[0-9]+\.' "$p" || find "$(dirname "$p")/bin/Debug" -maxdepth 1 -name '*.dll' -print0 2>/dev/null | xargs -0 -r cp -n -t "$dir/bin"
  done
  # each part's own assembly last, over any older copy another part's bin holds
  for p in "$ROOT"/*/*.csproj "$ROOT"/stubs/*/*.csproj; do
    local a; a=$(sed -n 's:.*<AssemblyName>\(.*\)</AssemblyName>.*:\1:p' "$p"); a=${a:-$(basename "$p" .csproj)}
    [ -f "$dir/bin/$a.dll" ] && cp -f "$(dirname "$p")/bin/Debug/$a.dll" "$dir/bin/" 2>/dev/null || true
  done
  rm -f "$dir/bin/"*Tests*.dll
}
app eSolution 028_LorrerexeSolution=. 034_LorrerexeSolutioneLeave=eLeave 031_LorrerexeSolutionControls=Controls 005_LorrerexeSolutioneClaim=eClaim.New \
  033_LorrerexeSolutioneCrew=eCrew 035_LorrerexeSolutionePaySlip=ePaySlip
app Solution 048_LorrerexSolutionWeb=. 049_LorrerexSolutionWebBase=. 017_LorrerexSolutionClaimWeb=Claim 046_LorrerexSolutionTimeSheetWeb=TimeSheet \
  012_LorrerexSolutionCasualLabourWeb=CasualLabour
# eClaim reads its claim templates at Server.MapPath("") + "/../XML", and mono maps "" to the application root.
ln -sfn eSolution/eClaim.New/XML "$RUN/www/XML"
# Its pages sit in eClaim.New/ itself, so the folders they read at "../<folder>" (quick setup list, claim settings, report
# templates) are linked beside it, and its upload folder (Doc) made there.
ln -sfn eClaim.New/QuickSetup "$RUN/www/eSolution/QuickSetup"; ln -sfn eClaim.New/Settings "$RUN/www/eSolution/Settings"
mkdir -p "$RUN/www/eSolution/Report" "$RUN/www/eSolution/Doc"; ln -sfn ../eClaim.New/Report/Template "$RUN/www/eSolution/Report/Template"
# Script libraries from npm (host/package.json) under each application's ~/js, where the pages and controls link
# them: jQuery 1.12 with jquery-migrate 1.4 in one jquery.min.js (the code calls .live, which migrate gives back).
[ host/node_modules/.package-lock.json -nt host/package-lock.json ] || npm ci --prefix host --no-audit --no-fund
n=host/node_modules
for js in "$RUN/www/Solution/js" "$RUN/www/eSolution/js"; do
  mkdir -p "$js/jquery-ui" "$js/jQGrid" "$js/inputmask4/js" "$js/multiselect" "$js/jTokenInput/css" "$js/fancybox"
  cat $n/jquery/dist/jquery.min.js $n/jquery-migrate/dist/jquery-migrate.min.js > "$js/jquery.min.js"
  cp $n/jquery-ui/dist/jquery-ui.min.js "$js/jquery-ui/"
  cp -r $n/jquery-ui/dist/themes/base/jquery-ui.min.css $n/jquery-ui/dist/themes/base/images $n/jquery-ui/dist/themes/ui-lightness "$js/jquery-ui/"
  cp -r $n/jqgrid/plugins $n/jqgrid/css "$js/jQGrid/"; mkdir -p "$js/jQGrid/i18n"   # without its Node wrapper lines (//@add)
  sed '/^\/\/@add/,/^\/\/@add/d' $n/jqgrid/js/jquery.jqGrid.src.js > "$js/jQGrid/jquery.jqGrid.src.js"
  sed '/^\/\/@add/,/^\/\/@add/d' $n/jqgrid/js/i18n/grid.locale-en.js > "$js/jQGrid/i18n/grid.locale-en.js"
  cp $n/inputmask/dist/inputmask/*.js "$js/inputmask4/js/"
  cp $n/jquery-ui-multiselect-widget/src/jquery.multiselect.js $n/jquery-ui-multiselect-widget/src/jquery.multiselect.filter.js \
    $n/jquery-ui-multiselect-widget/*.css "$js/multiselect/"
  sed '/^module.exports/d' $n/jshashtable/jshashtable.js > "$js/multiselect/jshashtable.js"   # its Node export line
  cp $n/jquery-tokeninput/src/jquery.tokeninput.js "$js/jTokenInput/"; cp $n/jquery-tokeninput/styles/token-input.css "$js/jTokenInput/css/"
  cp $n/fancybox/dist/js/jquery.fancybox.js $n/fancybox/dist/img/* "$js/fancybox/"
  sed 's#\.\./img/##' $n/fancybox/dist/css/jquery.fancybox.css > "$js/fancybox/jquery.fancybox.css"
  cp $n/jquery-numeric/jquery.numeric.js $n/jquery.maskedinput/src/jquery.maskedinput.js $n/jquery.scrollto/jquery.scrollTo.js "$js/"
  cp stubs/jquery.easy-confirm-dialog/jquery.easy-confirm-dialog.js "$js/"   # the stand-in for the confirm plug-in 052's UiDialog links
done
mkdir -p "$RUN/www/eSolution/eClaim.New/JS"; cp $n/jquery.cookie/jquery.cookie.js "$RUN/www/eSolution/eClaim.New/JS/"   # eClaim links it from its own JS folder
# eClaim's travel and approval-flow pages (their markup links it) block and unblock the page with jQuery BlockUI.
cp $n/block-ui/jquery.blockUI.js "$RUN/www/eSolution/js/"
cp $n/block-ui/jquery.blockUI.js "$RUN/www/Solution/js/"   # CasualLabour's Migrate unblocks the page after each step

# 049 Import keeps the uploaded file in ~/Upload/Temp while it reads it.
mkdir -p "$RUN/www/Solution/Upload/Temp"
# Claim's Import Transaction, Claim Import and Adjust Entitlement Import keep the upload in ~/Claim/Template/Import.
mkdir -p "$RUN/www/Solution/Claim/Template/Import"
# TimeSheet's Duty Upload and Shift Import keep the upload in ~/TimeSheet/Upload/Temp while they read it.
mkdir -p "$RUN/www/Solution/TimeSheet/Upload/Temp"
# The System module's mail templates live in ~/Template/Mail (049 Mail Template Setup lists it, SMTP Setup saves TestMail.xml there).
mkdir -p "$RUN/www/Solution/Template/Mail"
# eLeave keeps attachments (a leave's, a certificate's) in ~/eLeave/Upload, where its screens link them.
mkdir -p "$RUN/www/eSolution/eLeave/Upload"

# 051 Service, its own application (WCF services and the import error log, ~/Log).
app Service 051_Service=.
mkdir -p "$RUN/www/Service/Log"   # the import error logs (051 ErrorLog.aspx lists them)

# The data: one SQLite file per application, made from the shipped schema when missing. eSolution opens
# its company's file where its settings put it (AdvDBRoot\Company\<company>\<company>.add, both spellings).
find "$RUN/www" -name web.config -exec sed -i -e "s#@DATA@#$RUN/data#g" -e "s#@SMTP@#$SMTP#g" {} +
co=$(sed -n 's/.*key="DefaultCompany" value="\([^"]*\)".*/\1/p' 028_LorrerexeSolution/src/web.config)
if [ ! -f "$RUN/data/Company/$co/$co.add" ]; then
  mkdir -p "$RUN/data/Company/$co" && sqlite3 "$RUN/data/Company/$co/$co.add" < host/eSolution.sql && ln -sf "$co.add" "$RUN/data/Company/$co/$co.ADD"
fi
# eSolution also opens its AdvDBRoot folder itself, for the company list (MCOMPANY): the stand-in reads free.add there.
[ -f "$RUN/data/free.add" ] || sqlite3 "$RUN/data/free.add" < host/free.sql
# Solution opens AdvDBRoot\Company\<company>\<company>.ADD (the claim library .add) with AdvDBRoot = the data folder's Solution/.
# Each company of the sign-in list (AdvDatabase) gets its own file.
for co in $(sed -n 's/.*key="AdvDatabase" value="\([^"]*\)".*/\1/p' 048_LorrerexSolutionWeb/src/web.config | tr ',' ' '); do
if [ ! -f "$RUN/data/Solution/Company/$co/$co.ADD" ]; then
  mkdir -p "$RUN/data/Solution/Company/$co" && sqlite3 "$RUN/data/Solution/Company/$co/$co.ADD" < host/Solution.sql && ln -sf "$co.ADD" "$RUN/data/Solution/Company/$co/$co.add"
fi
done

# The mail server both applications send to (Debian's python3-aiosmtpd) on 127.0.0.1:$SMTP: each mail it takes is a
# file in the maildir $RUN/mail/new (made by the server); it takes lines of any length, as the mails' HTML comes in long
# lines. The shipped settings name 127.0.0.1 (E_SETUP2.SMTP_ADD and web.config's mailSettings in eSolution, CFG_PARAM
# smtp_add in Solution); the port is written here, into the System smtp_port of each data file, and eSolution's
# address, which its mails' links start with, into E_SETUP2.DOMAIN.
for f in "$RUN"/data/Company/*/*.add; do sqlite3 "$f" "UPDATE E_SETUP0 SET VALUE = '$SMTP' WHERE CATEGORY = 'System' AND PARAM = 'smtp_port'; UPDATE E_SETUP2 SET DOMAIN = 'http://127.0.0.1:$PORT'"; done
for f in "$RUN"/data/Solution/Company/*/*.ADD; do sqlite3 "$f" "UPDATE CFG_PARAM SET VALUE1 = '$SMTP' WHERE MODULE = 'System' AND CODE = 'smtp_port'"; done
nohup /usr/bin/python3 -c 'import sys, aiosmtpd.smtp, aiosmtpd.main; aiosmtpd.smtp.SMTP.line_length_limit = 1 << 20; aiosmtpd.main.main(sys.argv[1:])' \
  -n -l "127.0.0.1:$SMTP" -c aiosmtpd.handlers.Mailbox "$RUN/mail" > "$RUN/smtp.log" 2>&1 &
echo $! > "$RUN/smtp.pid"

sed -e "s#@RUN@#$RUN#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI@#$FCGI#g" host/nginx.conf > "$RUN/nginx.conf"
export MONO_IOMAP=all LORREREX_DATA="$RUN/data"
nohup fastcgi-mono-server4 /applications=/eSolution:"$RUN/www/eSolution",/Solution:"$RUN/www/Solution",/Service:"$RUN/www/Service" \
  /socket=tcp:127.0.0.1:$FCGI > "$RUN/fastcgi.log" 2>&1 &
nginx -c "$RUN/nginx.conf"
echo "Serving http://127.0.0.1:$PORT/eSolution/ and http://127.0.0.1:$PORT/Solution/ (./start.sh stop to end)"
