/*
 * Stand-in for PathRelativePathTo from shlwapi.dll, the Windows shell path library, which is not on
 * this machine. Only the function FileSystem.GetRelativePath calls, for '/' paths, with the
 * DllImport's marshalling here: UTF-8 strings and a 260-byte output buffer.
 */
#include <string.h>

#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define MAX_PATH 260
#define MAX_PARTS 128

/* Splits path into its components; an absolute path starts with an empty one (the root). */
static int split(const char *path, size_t len, const char **parts, size_t *lens)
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

static int append(char *out, size_t *used, const char *text, size_t len)
{
    if (*used + len >= MAX_PATH) {
        return 0;
    }
    memcpy(out + *used, text, len);
    *used += len;
    out[*used] = '\0';
    return 1;
}

int PathRelativePathTo(char *out, const char *from, int fromAttr, const char *to, int toAttr)
{
    const char *fromParts[MAX_PARTS], *toParts[MAX_PARTS];
    size_t fromLens[MAX_PARTS], toLens[MAX_PARTS];
    size_t fromLen = strlen(from);
    (void)toAttr;

    /* A file's base is its parent folder. */
    if (!(fromAttr & FILE_ATTRIBUTE_DIRECTORY)) {
        const char *slash = strrchr(from, '/');
        fromLen = slash ? (size_t)(slash - from) : 0;
    }
    int fromCount = split(from, fromLen, fromParts, fromLens);
    int toCount = split(to, strlen(to), toParts, toLens);

    int common = 0;
    while (common < fromCount && common < toCount && fromLens[common] == toLens[common]
           && strncmp(fromParts[common], toParts[common], fromLens[common]) == 0) {
        common++;
    }
    if (common == 0) {
        return 0;
    }

    size_t used = 0;
    out[0] = '\0';
    if (common == fromCount && !append(out, &used, "./", 2)) {
        return 0;
    }
    for (int i = common; i < fromCount; i++) {
        if (!append(out, &used, "../", 3)) {
            return 0;
        }
    }
    for (int i = common; i < toCount; i++) {
        if ((i > common && !append(out, &used, "/", 1)) || !append(out, &used, toParts[i], toLens[i])) {
            return 0;
        }
    }
    return 1;
}
