/* Stand-in for the Windows calls the programs import and this machine lacks: kernel32
 * LoadLibraryEx and FreeLibrary and User32 LoadString, which read the string table of a PE file,
 * and dwmapi DwmExtendFrameIntoClientArea, which has no glass to draw here. The build compiles
 * this file into libkernel32.so, libUser32.so and libdwmapi.so; a handle is the file's bytes, so
 * it passes from one library to the other. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { long size; unsigned char data[]; } Module;

static unsigned rd16(const Module *m, long at) { return at + 2 <= m->size ? m->data[at] | m->data[at + 1] << 8 : 0; }
static unsigned rd32(const Module *m, long at) { return rd16(m, at) | rd16(m, at + 2) << 16; }

/* Reads the named file (a backslash taken as "/") and returns it as the handle, or zero. */
void *LoadLibraryEx(const char *name, void *file, unsigned flags)
{
    char path[4096];
    snprintf(path, sizeof path, "%s", name);
    for (char *c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    rewind(f);
    Module *m = malloc(sizeof(Module) + size);
    m->size = fread(m->data, 1, size, f);
    fclose(f);
    return m;
}

/* Releases what LoadLibraryEx read. */
int FreeLibrary(void *module)
{
    free(module);
    return module != NULL;
}

/* The file offset of a relative virtual address, through the section table; -1 outside all. */
static long FileOffset(const Module *m, long sections, unsigned count, unsigned rva)
{
    for (unsigned s = 0; s < count; s++) {
        long at = sections + 40 * s;
        unsigned start = rd32(m, at + 12), size = rd32(m, at + 16);
        if (rva >= start && rva < start + size)
            return rva - start + rd32(m, at + 20);
    }
    return -1;
}

/* The data of the directory entry with this id (any entry when id is 0), or -1. */
static long Entry(const Module *m, long root, long dir, unsigned id)
{
    unsigned n = rd16(m, dir + 12) + rd16(m, dir + 14);
    for (unsigned e = 0; e < n; e++)
        if (id == 0 || rd32(m, dir + 16 + 8 * e) == id)
            return root + (rd32(m, dir + 20 + 8 * e) & 0x7fffffff);
    return -1;
}

/* Finds string id in the RT_STRING table and writes it as UTF-8, cut to the buffer. */
int LoadString(void *instance, int id, char *buffer, int max)
{
    const Module *m = instance;
    if (max > 0)
        buffer[0] = 0;
    if (!m || max <= 0)
        return 0;
    long pe = rd32(m, 0x3c), optional = pe + 24;
    unsigned count = rd16(m, pe + 6);
    long sections = optional + rd16(m, pe + 20);
    unsigned resourceRva = rd32(m, optional + (rd16(m, optional) == 0x20b ? 112 : 96) + 16);
    long root = FileOffset(m, sections, count, resourceRva);
    if (root < 0)
        return 0;
    long dir = Entry(m, root, root, 6);
    if (dir < 0 || (dir = Entry(m, root, dir, id / 16 + 1)) < 0 || (dir = Entry(m, root, dir, 0)) < 0)
        return 0;
    long at = FileOffset(m, sections, count, rd32(m, dir));
    if (at < 0)
        return 0;
    for (int skip = id % 16; skip > 0; skip--)
        at += 2 + 2 * rd16(m, at);
    unsigned length = rd16(m, at), written = 0, chars = 0;
    for (; chars < length; chars++) {
        unsigned c = rd16(m, at + 2 + 2 * chars);
        char utf8[3];
        int n = c < 0x80 ? (utf8[0] = c, 1)
              : c < 0x800 ? (utf8[0] = 0xc0 | c >> 6, utf8[1] = 0x80 | (c & 0x3f), 2)
              : (utf8[0] = 0xe0 | c >> 12, utf8[1] = 0x80 | (c >> 6 & 0x3f), utf8[2] = 0x80 | (c & 0x3f), 3);
        if (written + n > (unsigned)max - 1)
            break;
        memcpy(buffer + written, utf8, n);
        written += n;
    }
    buffer[written] = 0;
    return chars;
}

int DwmExtendFrameIntoClientArea(void *window, void *margins)
{
    return 0;
}
