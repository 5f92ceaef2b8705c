# Model45 with Debian's Mono: "make test" builds and runs the tests, "make start" starts Model45
# on a fresh copy of the sample model folder, with the stand-ins of stubs/ (README.md).
export MONO_IOMAP = all
export PATH := $(CURDIR)/stubs:$(PATH)
BIN = src/bin/Debug

build:
	xbuild /nologo /v:minimal tests/Model45.Tests.csproj

test: build
	nunit-console -nologo -noshadow -xml=tests/bin/TestResult.xml tests/bin/Debug/Model45.Tests.dll

# CropDss.Fle beside Model45.exe gets [MENU] = the copy and [DSSAT] = stubs/DSSAT.
start: build
	m=$$(mktemp -d) && cp -r tests/sample/. $$m && \
	awk -v m=$$m -v d=$(CURDIR)/stubs/DSSAT 'p == "[MENU]" { $$0 = "PATH=" m } p == "[DSSAT]" { $$0 = "PATH=" d } { print; p = $$0 }' src/CropDss.Fle > $(BIN)/CropDss.Fle && \
	echo "Model folder: $$m" && mono $(BIN)/Model45.exe
