/* kernel32.dll 的替身：扫描路径用到的全局内存函数（句柄就是内存本身）。
   Mono 把 kernel32.dll 映射到自身，所以此库经 LD_PRELOAD 载入。 */
#include <stdlib.h>

void *GlobalAlloc(unsigned int flags, size_t bytes) { return calloc(1, bytes); }
void *GlobalLock(void *h) { return h; }
int GlobalUnlock(void *h) { return 0; }
void *GlobalFree(void *h) { free(h); return NULL; }
