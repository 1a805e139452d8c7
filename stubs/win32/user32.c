/* user32.dll 的替身：PostMessage 把消息放进 Mono 窗口的消息队列（Mono 自己的 XplatUI.PostMessage；
   X11 ClientMessage 每项只带 32 位，装不下 64 位进程里作 lParam 的指针）；FindWindow 找不到窗口。 */
#include <stddef.h>
#include <stdint.h>

/* Mono 运行时（mono 程序导出）的嵌入接口 */
void *mono_image_loaded(const char *name);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);

int PostMessage(void *hwnd, unsigned int msg, uintptr_t wparam, intptr_t lparam)
{
    void *xplatui = mono_class_from_name(mono_image_loaded("System.Windows.Forms"), "System.Windows.Forms", "XplatUI");
    void *args[] = { &hwnd, &msg, &wparam, &lparam };
    mono_runtime_invoke(mono_class_get_method_from_name(xplatui, "PostMessage", 4), NULL, args, NULL);
    return 1;
}

void *FindWindow(const char *cls, const char *title) { return 0; }
