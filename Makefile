# Builds the stand-ins in stubs/, the library, the example and the tests; runs them under Mono.
STUBS = stubs/bin/DispatchQueue.dll stubs/bin/libkernel32.so stubs/bin/libGdi32.so stubs/bin/BingSvc.exe
EXAMPLE_DIR = example/bin/Debug/net48
TESTS_DIR = tests/bin/Debug/net48
# Mono keeps HKCU in ~/.mono/registry and LocalApplicationData in ~/.local/share, HKLM under
# MONO_REGISTRY_PATH: each run gets a fresh HOME that holds them all.
RUN = export HOME=$$(mktemp -d) && export MONO_REGISTRY_PATH=$$HOME/.mono/machine && MONO_IOMAP=all xvfb-run -a mono

.PHONY: build test run clean

build: $(STUBS)
	dotnet build example
	dotnet build tests
	cp $(STUBS) $(EXAMPLE_DIR)
	cp $(STUBS) $(TESTS_DIR)

test: build
	$(RUN) $(TESTS_DIR)/xunit.console.exe $(TESTS_DIR)/BGAHelperLib.Tests.dll -noshadow -appdomains denied

run: build
	$(RUN) $(EXAMPLE_DIR)/Example.exe

stubs/bin/DispatchQueue.dll: stubs/DispatchQueue.c stubs/utf16.h
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $<

stubs/bin/libkernel32.so: stubs/kernel32.c stubs/utf16.h
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $< -ldl

stubs/bin/libGdi32.so: stubs/Gdi32.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $< -l:libgdiplus.so.0

stubs/bin/BingSvc.exe: stubs/BingSvc.c
	mkdir -p stubs/bin
	gcc -o $@ $<

clean:
	rm -rf stubs/bin src/bin src/obj example/bin example/obj tests/bin tests/obj
