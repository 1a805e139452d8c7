/* twain_32.dll 的替身：TWAIN 源管理器（DSM_Entry）与一台平板/进纸器扫描仪。
   文档是环境变量 TWAIN_PAGES 中以 ':' 分隔的 BMP 文件，每个覆盖整块玻璃 8.5 x 11.7 英寸。 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 2)
typedef struct { uint16_t MajorNum, MinorNum, Language, Country; char Info[34]; } TW_VERSION;
typedef struct {
    uint32_t Id; TW_VERSION Version; uint16_t ProtocolMajor, ProtocolMinor; uint32_t SupportedGroups;
    char Manufacturer[34], ProductFamily[34], ProductName[34];
} TW_IDENTITY;
typedef struct { uint16_t Cap, ConType; void *hContainer; } TW_CAPABILITY;
typedef struct { uint16_t ItemType; uint32_t Item; } TW_ONEVALUE;
typedef struct { void *pEvent; uint16_t TWMessage; } TW_EVENT;
typedef struct { uint16_t ShowUI, ModalUI; void *hParent; } TW_USERINTERFACE;
typedef struct { uint16_t ConditionCode, Reserved; } TW_STATUS;
typedef struct { uint16_t Count; uint32_t EOJ; } TW_PENDINGXFERS;
typedef struct {
    int16_t XWhole; uint16_t XFrac; int16_t YWhole; uint16_t YFrac; int32_t ImageWidth, ImageLength;
    int16_t SamplesPerPixel, BitsPerSample[8], BitsPerPixel; uint16_t Planar; int16_t PixelType; uint16_t Compression;
} TW_IMAGEINFO;
#pragma pack(pop)

enum { RC_SUCCESS = 0, RC_FAILURE = 1, RC_DSEVENT = 4, RC_NOTDSEVENT = 5, RC_XFERDONE = 6 };
enum { CC_SUCCESS = 0, CC_BUMMER = 1, CC_BADCAP = 6, CC_SEQERROR = 11, CC_NOMEDIA = 29 };

/* 幅面（千分之一英寸），下标为 TWSS 代码：NONE（整块玻璃）、A4、JIS B5、USLETTER、USLEGAL、A5 */
static const int sizes[6][2] = { {8500, 11700}, {8268, 11693}, {7165, 10118}, {8500, 11000}, {8500, 14000}, {5827, 8268} };

static int appid, cc, pixeltype = 2, xres = 300, yres = 300, size, xfercount = -1, feeder;
static int ready, pending, page;

/* 读入 BMP 文档（8、24、32 位，未压缩），返回 0x00RRGGBB 像素，自上而下 */
static uint32_t *load_bmp(const char *file, int *w, int *h)
{
    FILE *f = fopen(file, "rb");
    unsigned char hd[54], pal[1024];
    uint32_t *px = NULL;
    if (f && fread(hd, 1, 54, f) == 54 && hd[0] == 'B' && hd[1] == 'M') {
        int off = *(int32_t *)(hd + 10), hs = *(int32_t *)(hd + 14), bpp = *(uint16_t *)(hd + 28);
        int ht = *(int32_t *)(hd + 22), bytes = bpp / 8, stride, x, y;
        unsigned char *row;
        *w = *(int32_t *)(hd + 18);
        *h = abs(ht);
        stride = ((*w * bpp + 31) & ~31) >> 3;
        fseek(f, 14 + hs, SEEK_SET);
        if (bpp == 8) fread(pal, 4, 256, f);
        row = malloc(stride);
        px = malloc(sizeof(uint32_t) * *w * *h);
        fseek(f, off, SEEK_SET);
        for (y = 0; y < *h; y++) {
            uint32_t *dst = px + (size_t)(ht > 0 ? *h - 1 - y : y) * *w;
            if (fread(row, 1, stride, f) != (size_t)stride) break;
            for (x = 0; x < *w; x++) {
                unsigned char *p = bpp == 8 ? pal + 4 * row[x] : row + x * bytes;
                dst[x] = p[2] << 16 | p[1] << 8 | p[0];
            }
        }
        free(row);
    }
    if (f) fclose(f);
    return px;
}

/* 第 n 个文档的文件名；没有时为 NULL */
static char *document(int n, char *buf)
{
    const char *s = getenv("TWAIN_PAGES");
    while (s && *s) {
        size_t len = strcspn(s, ":");
        if (n-- == 0 && len > 0 && len < 4096) {
            memcpy(buf, s, len);
            buf[len] = 0;
            return buf;
        }
        s += len + (s[len] == ':');
    }
    return NULL;
}

static int documents(void)
{
    char buf[4096];
    int n = 0;
    while (document(n, buf)) n++;
    return n;
}

static int width(void) { return (sizes[size][0] * xres + 500) / 1000; }
static int height(void) { return (sizes[size][1] * yres + 500) / 1000; }
static int bits(void) { return pixeltype == 2 ? 24 : 8; }

/* 扫描当前页：返回按 GlobalAlloc 方式分配的紧凑 DIB（自下而上） */
static void *scan(void)
{
    char buf[4096];
    int w = width(), h = height(), b = bits(), stride = ((w * b + 31) & ~31) >> 3, ncol = b == 8 ? 256 : 0;
    int dw = 0, dh = 0, x, y, i;
    uint32_t *doc = load_bmp(document(feeder ? page : 0, buf) ? buf : "", &dw, &dh);
    unsigned char *dib = calloc(1, 40 + ncol * 4 + (size_t)stride * h);
    int32_t *hd = (int32_t *)dib;
    hd[0] = 40; hd[1] = w; hd[2] = h;
    *(uint16_t *)(dib + 12) = 1; *(uint16_t *)(dib + 14) = b;
    hd[5] = stride * h; hd[6] = xres * 10000 / 254; hd[7] = yres * 10000 / 254; hd[8] = ncol;
    for (i = 0; i < ncol; i++)
        dib[40 + 4 * i] = dib[41 + 4 * i] = dib[42 + 4 * i] = i;
    for (y = 0; y < h; y++) {
        unsigned char *row = dib + 40 + ncol * 4 + (size_t)(h - 1 - y) * stride;
        /* 最近邻：玻璃上的英寸位置换算为文档像素 */
        int sy = (int)((y + 0.5) / yres * dh / 11.7);
        for (x = 0; x < w; x++) {
            int sx = (int)((x + 0.5) / xres * dw / 8.5);
            uint32_t c = doc && sx < dw && sy < dh ? doc[(size_t)sy * dw + sx] : 0xffffff;
            int r = c >> 16 & 255, g = c >> 8 & 255, bl = c & 255;
            if (b == 24) { row[3 * x] = bl; row[3 * x + 1] = g; row[3 * x + 2] = r; }
            else row[x] = (299 * r + 587 * g + 114 * bl + 500) / 1000;
        }
    }
    free(doc);
    return dib;
}

static int fail(int code) { cc = code; return RC_FAILURE; }

static void set_cap(TW_CAPABILITY *cap)
{
    TW_ONEVALUE *v = cap->hContainer;
    switch (cap->Cap) {
    case 0x0101: pixeltype = v->Item; break;                       /* ICAP_PIXELTYPE */
    case 0x1118: xres = (int16_t)v->Item; break;                    /* ICAP_XRESOLUTION（FIX32 整数部分） */
    case 0x1119: yres = (int16_t)v->Item; break;                    /* ICAP_YRESOLUTION */
    case 0x1122: size = v->Item < 6 ? v->Item : 0; break;          /* ICAP_SUPPORTEDSIZES */
    case 0x0001: xfercount = (int16_t)v->Item; break;               /* CAP_XFERCOUNT */
    case 0x1002: feeder = v->Item != 0; break;                      /* CAP_FEEDERENABLED */
    }
}

uint16_t DSM_Entry(TW_IDENTITY *origin, TW_IDENTITY *dest, uint32_t dg, uint16_t dat, uint16_t msg, void *data)
{
    switch (dg << 16 | dat) {
    case 0x10004: /* DAT_PARENT：MSG_OPENDSM / MSG_CLOSEDSM */
        if (msg == 0x301) origin->Id = ++appid;
        return RC_SUCCESS;
    case 0x10003: /* DAT_IDENTITY：MSG_OPENDS（打开唯一的扫描仪）/ MSG_CLOSEDS */
        if (msg == 0x401) {
            TW_IDENTITY *id = data;
            memset(id, 0, sizeof *id);
            id->Id = 1;
            id->ProtocolMajor = 2;
            id->SupportedGroups = 3;
            strcpy(id->Manufacturer, "Melvenor");
            strcpy(id->ProductName, "Stand-in Scanner");
            pixeltype = 2; xres = yres = 300; size = 0; xfercount = -1; feeder = 0; ready = pending = 0;
        }
        return RC_SUCCESS;
    case 0x10001: /* DAT_CAPABILITY：MSG_SET */
        if (msg != 6) return fail(CC_BADCAP);
        set_cap(data);
        return RC_SUCCESS;
    case 0x10009: /* DAT_USERINTERFACE：MSG_ENABLEDS / MSG_DISABLEDS */
        if (msg == 0x502) {
            pending = feeder ? documents() : 1;
            if (xfercount > 0 && xfercount < pending) pending = xfercount;
            if (pending == 0) return fail(CC_NOMEDIA);
            page = 0;
            ready = 1;
        } else
            ready = pending = 0;
        return RC_SUCCESS;
    case 0x10002: { /* DAT_EVENT：MSG_PROCESSEVENT，启用后的下一个消息报告 MSG_XFERREADY */
        TW_EVENT *ev = data;
        ev->TWMessage = 0;
        if (!ready) return RC_NOTDSEVENT;
        ready = 0;
        ev->TWMessage = 0x101;
        return RC_DSEVENT;
    }
    case 0x10008: /* DAT_STATUS：MSG_GET */
        ((TW_STATUS *)data)->ConditionCode = cc;
        cc = CC_SUCCESS;
        return RC_SUCCESS;
    case 0x20101: { /* DAT_IMAGEINFO：MSG_GET */
        TW_IMAGEINFO *ii = data;
        if (!pending || ready) return fail(CC_SEQERROR);
        memset(ii, 0, sizeof *ii);
        ii->XWhole = xres; ii->YWhole = yres;
        ii->ImageWidth = width(); ii->ImageLength = height();
        ii->SamplesPerPixel = pixeltype == 2 ? 3 : 1;
        for (int i = 0; i < ii->SamplesPerPixel; i++) ii->BitsPerSample[i] = 8;
        ii->BitsPerPixel = bits();
        ii->PixelType = pixeltype;
        return RC_SUCCESS;
    }
    case 0x20104: /* DAT_IMAGENATIVEXFER：MSG_GET */
        if (!pending || ready) return fail(CC_SEQERROR);
        *(void **)data = scan();
        return RC_XFERDONE;
    case 0x10005: /* DAT_PENDINGXFERS：MSG_ENDXFER / MSG_RESET */
        if (msg == 0x701 && pending) { pending--; page++; }
        else pending = 0;
        ((TW_PENDINGXFERS *)data)->Count = pending;
        return RC_SUCCESS;
    }
    return fail(CC_BUMMER);
}
