#!/bin/bash
# 在 Mono 下启动 ScanApp；没有显示器时用 xvfb-run。
# 还没构建时先构建，再构建 stubs/ 里的替身，设好 Windows 上才有的运行环境。
set -e
cd "$(dirname "$0")"
BIN="$PWD/bin/Debug"
# 只在还没构建时构建：构建会用 App.config 覆盖 ScanApp.exe.config，冲掉语言菜单的选择
[ -f "$BIN/ScanApp.exe" ] || dotnet build ScanApp.csproj -nologo -v q >/dev/null
if [ -f stubs/win32/Makefile ]; then make -s -C stubs/win32 OUT="$BIN"; fi
export MONO_IOMAP=all
# Mono 的线程池起初只有与核数相同的工作线程：2 核时进度条与传输任务占满，图像处理任务要等约半秒，
# "finish" 就先于加入页面到来（这时 imageList 还是空的）；多给些线程
export MONO_THREADS_PER_CPU="${MONO_THREADS_PER_CPU:-4}"
export TEMP="${TEMP:-/tmp}"
# 邮件替身（libmapi32.so）把邮件写成 .eml 放到这里
export MAIL_OUTBOX="${MAIL_OUTBOX:-$TEMP/outbox}"
mkdir -p "$MAIL_OUTBOX"
if [ -f "$BIN/libkernel32.so" ]; then export LD_PRELOAD="$BIN/libkernel32.so${LD_PRELOAD:+:$LD_PRELOAD}"; fi
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1366x768x24" mono "$BIN/ScanApp.exe" "$@"
fi
exec mono "$BIN/ScanApp.exe" "$@"
