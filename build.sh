#!/bin/bash
# Builds the three programs and the stand-ins into one run folder, run/; "./build.sh test" then
# runs the tests (they need a display: xvfb-run -a ./build.sh test).
set -e
cd "$(dirname "$0")"
dotnet build CSMenu.slnx
mkdir -p run/graphics/cached_icons obj
cp -r 002_CSMenu/graphics 002_CSMenu/settings_files stubs/sample run/
gcc -shared -fPIC -o run/libkernel32.so stubs/native/winapi.c
cp run/libkernel32.so run/libUser32.so
cp run/libkernel32.so run/libdwmapi.so
x86_64-w64-mingw32-windres --preprocessor=cpp -i stubs/sample/Windows/SYSTEM32/shell32.rc -O res -o obj/shell32.res
echo 'class Shell32 {}' > obj/Shell32.cs
mcs -nologo -target:library -win32res:obj/shell32.res -out:run/sample/Windows/SYSTEM32/SHELL32.DLL obj/Shell32.cs
if [ "$1" = test ]; then
    dotnet build tests/CSMenu.Tests/CSMenu.Tests.csproj
    cp -r run/. "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/. tests/CSMenu.Tests/bin/
    cd tests/CSMenu.Tests/bin
    PATH="$PWD/../../../stubs/bin:$PATH" SystemRoot="$PWD/sample/Windows" mono xunit.console.exe CSMenu.Tests.dll -parallel none -noappdomain
fi
