#!/bin/bash
# 构建程序、stubs/ 里的替身与测试，在 Mono 与 xvfb-run 下运行测试。
set -e
cd "$(dirname "$0")"
dotnet build ScanApp.csproj -nologo -v q
BIN="$PWD/bin/Debug"
if [ -f stubs/win32/Makefile ]; then make -s -C stubs/win32 OUT="$BIN"; fi
dotnet build tests/ScanApp.Tests/ScanApp.Tests.csproj -nologo -v q
TBIN="$PWD/tests/ScanApp.Tests/bin/Debug"
if [ -f stubs/win32/Makefile ]; then make -s -C stubs/win32 OUT="$TBIN"; fi
# 从测试目录运行 xunit 控制台，使 Application.StartupPath 指向测试目录（语言文件在那里）
RUNNER="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48"
cp "$RUNNER"/* "$TBIN"/
# 与程序相同的运行环境，数据放在临时目录
export MONO_IOMAP=all
# Mono 的线程池起初只有与核数相同的工作线程：2 核时进度条与传输任务占满，图像处理任务要等约半秒，
# "finish" 就先于加入页面到来（这时 imageList 还是空的）；多给些线程
export MONO_THREADS_PER_CPU="${MONO_THREADS_PER_CPU:-4}"
export HOME="$(mktemp -d)"
export XDG_CONFIG_HOME="$HOME/.config"
export TEMP="$HOME/tmp"
mkdir -p "$TEMP"
if [ -f "$TBIN/libkernel32.so" ]; then export LD_PRELOAD="$TBIN/libkernel32.so"; fi
cd "$TBIN"
# -noshadow：不做影子复制，程序集留在测试目录，Mono 才能在它旁边找到替身 .so（如 libmapi32.so）
xvfb-run -a -s "-screen 0 1366x768x24" mono xunit.console.exe ScanApp.Tests.dll -parallel none -noshadow "$@"
