/* 替身：mapi32.dll 的 Simple MAPI MAPISendMail（邮件客户端），供 MailHelper 调用。
 * 每封邮件写成一个 .eml 文件（收件人、主题、附件 base64）放进环境变量 MAIL_OUTBOX 指定的目录；没有收件人时失败。 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

/* Windows 的 ULONG 为 32 位 */
typedef uint32_t ULONG;

typedef struct {
    ULONG ulReserved;
    ULONG ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    ULONG ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct {
    ULONG ulReserved;
    ULONG flFlags;
    ULONG nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct {
    ULONG ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    ULONG flFlags;
    MapiRecipDesc *lpOriginator;
    ULONG nRecipCount;
    MapiRecipDesc *lpRecips;
    ULONG nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_INVALID_RECIPS 25

#define BOUNDARY "----=_mapi32_part"

/* 收件人地址，去掉 "SMTP:" 前缀；没有时用名称 */
static const char *address(const MapiRecipDesc *r)
{
    const char *a = r->lpszAddress;
    if (a && strncmp(a, "SMTP:", 5) == 0)
        a += 5;
    if (!a || !*a)
        a = r->lpszName;
    return a && *a ? a : NULL;
}

static void base64(FILE *out, FILE *in)
{
    static const char tab[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    unsigned char b[57];
    size_t n;
    while ((n = fread(b, 1, sizeof b, in)) > 0) {
        for (size_t i = 0; i < n; i += 3) {
            unsigned v = b[i] << 16 | (i + 1 < n ? b[i + 1] << 8 : 0) | (i + 2 < n ? b[i + 2] : 0);
            fputc(tab[v >> 18 & 63], out);
            fputc(tab[v >> 12 & 63], out);
            fputc(i + 1 < n ? tab[v >> 6 & 63] : '=', out);
            fputc(i + 2 < n ? tab[v & 63] : '=', out);
        }
        fputs("\r\n", out);
    }
}

ULONG MAPISendMail(uintptr_t lhSession, uintptr_t ulUIParam, MapiMessage *msg, ULONG flFlags, ULONG ulReserved)
{
    const char *outbox = getenv("MAIL_OUTBOX");
    ULONG i, n, to = 0;
    static int count;
    char path[4096];
    FILE *out;

    for (i = 0; i < msg->nRecipCount; i++)
        if (address(&msg->lpRecips[i]))
            to++;
    if (to == 0)
        return MAPI_E_INVALID_RECIPS;
    if (!outbox)
        return MAPI_E_FAILURE;

    snprintf(path, sizeof path, "%s/%ld-%d-%d.eml", outbox, (long)time(NULL), (int)getpid(), ++count);
    out = fopen(path, "wb");
    if (!out)
        return MAPI_E_FAILURE;
    fputs("To: ", out);
    for (i = 0, n = 0; i < msg->nRecipCount; i++)
        if (address(&msg->lpRecips[i]))
            fprintf(out, "%s%s", n++ ? ", " : "", address(&msg->lpRecips[i]));
    fputs("\r\n", out);
    fprintf(out, "Subject: %s\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"" BOUNDARY "\"\r\n\r\n",
            msg->lpszSubject ? msg->lpszSubject : "");
    fprintf(out, "--" BOUNDARY "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n%s\r\n", msg->lpszNoteText ? msg->lpszNoteText : "");
    for (i = 0; i < msg->nFileCount; i++) {
        const MapiFileDesc *f = &msg->lpFiles[i];
        const char *name = strrchr(f->lpszPathName, '/') ? strrchr(f->lpszPathName, '/') + 1 : f->lpszPathName;
        FILE *in = fopen(f->lpszPathName, "rb");
        if (f->lpszFileName && *f->lpszFileName)
            name = f->lpszFileName;
        if (!in) {
            fclose(out);
            unlink(path);
            return MAPI_E_ATTACHMENT_NOT_FOUND;
        }
        fprintf(out, "--" BOUNDARY "\r\nContent-Type: application/octet-stream; name=\"%s\"\r\n"
                     "Content-Transfer-Encoding: base64\r\nContent-Disposition: attachment; filename=\"%s\"\r\n\r\n", name, name);
        base64(out, in);
        fclose(in);
    }
    fputs("--" BOUNDARY "--\r\n", out);
    return fclose(out) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
