/*
 * Stand-in for PathRelativePathTo from shlwapi.dll, the Windows shell path library, which is not on
 * this machine. Only the function FileSystem.GetRelativePath calls, for '/' paths, with the
 * DllImport's marshalling here: UTF-16 strings and a 260-character output buffer.
 */
#include <string.h>
#include <uchar.h>

#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define MAX_PATH 260
#define MAX_PARTS 128

/* Splits path into its components; an absolute path starts with an empty one (the root). */
static int split(const char16_t *path, size_t len, const char16_t **parts, size_t *lens)
{
    int n = 0;
    size_t start = 0;
    for (size_t i = 0; i <= len; i++) {
        if (i == len || path[i] == '/') {
            if ((i > start || (start == 0 && i == 0 && len > 0)) && n < MAX_PARTS) {
                parts[n] = path + start;
                lens[n] = i - start;
                n++;
            }
            start = i + 1;
        }
    }
    return n;
}

static size_t length(const char16_t *text)
{
    size_t len = 0;
    while (text[len]) {
        len++;
    }
    return len;
}

static int append(char16_t *out, size_t *used, const char16_t *text, size_t len)
{
    if (*used + len >= MAX_PATH) {
        return 0;
    }
    memcpy(out + *used, text, len * sizeof(char16_t));
    *used += len;
    out[*used] = 0;
    return 1;
}

int PathRelativePathTo(char16_t *out, const char16_t *from, int fromAttr, const char16_t *to, int toAttr)
{
    const char16_t *fromParts[MAX_PARTS], *toParts[MAX_PARTS];
    size_t fromLens[MAX_PARTS], toLens[MAX_PARTS];
    size_t fromLen = length(from);
    (void)toAttr;

    /* A file's base is its parent folder. */
    if (!(fromAttr & FILE_ATTRIBUTE_DIRECTORY)) {
        while (fromLen > 0 && from[fromLen - 1] != '/') {
            fromLen--;
        }
        fromLen = fromLen > 0 ? fromLen - 1 : 0;
    }
    int fromCount = split(from, fromLen, fromParts, fromLens);
    int toCount = split(to, length(to), toParts, toLens);

    int common = 0;
    while (common < fromCount && common < toCount && fromLens[common] == toLens[common]
           && memcmp(fromParts[common], toParts[common], fromLens[common] * sizeof(char16_t)) == 0) {
        common++;
    }
    if (common == 0) {
        return 0;
    }

    size_t used = 0;
    out[0] = 0;
    if (common == fromCount && !append(out, &used, u"./", 2)) {
        return 0;
    }
    for (int i = common; i < fromCount; i++) {
        if (!append(out, &used, u"../", 3)) {
            return 0;
        }
    }
    for (int i = common; i < toCount; i++) {
        if ((i > common && !append(out, &used, u"/", 1)) || !append(out, &used, toParts[i], toLens[i])) {
            return 0;
        }
    }
    return 1;
}
