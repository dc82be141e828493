/* Stand-in for Windows networking (mpr.dll) and advapi32.dll's RevertToSelf, built by setup.sh as
 * libmpr.so and libadvapi32.so so that NetConnClr's imports resolve on Linux. Connections are kept
 * in a table of this process, by remote name; no server is contacted. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR; /* Windows' UTF-16 unit, as .NET passes it */
typedef struct {
    uint32_t dwScope, dwType, dwDisplayType, dwUsage;
    WCHAR *lpLocalName, *lpRemoteName, *lpComment, *lpProvider;
} NETRESOURCEW;

#define ERROR_BAD_NET_NAME 67
#define ERROR_NOT_CONNECTED 2250

static WCHAR **table;
static size_t count, cap;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static WCHAR upper(WCHAR c) { return c >= 'a' && c <= 'z' ? c - 32 : c; }

static long find(const WCHAR *name)
{
    for (size_t i = 0; i < count; i++) {
        const WCHAR *a = table[i], *b = name;
        while (*a && upper(*a) == upper(*b)) a++, b++;
        if (upper(*a) == upper(*b)) return (long)i;
    }
    return -1;
}

/* \\server\share, optionally followed by \path; server and share are not empty. */
static int is_unc(const WCHAR *s)
{
    if (s[0] != '\\' || s[1] != '\\') return 0;
    const WCHAR *p = s + 2;
    while (*p && *p != '\\') p++;
    return p > s + 2 && *p == '\\' && p[1] && p[1] != '\\';
}

uint32_t WNetAddConnection2W(NETRESOURCEW *res, const WCHAR *password, const WCHAR *user, uint32_t flags)
{
    const WCHAR *name = res ? res->lpRemoteName : NULL;
    if (!name || !is_unc(name)) return ERROR_BAD_NET_NAME;
    pthread_mutex_lock(&lock);
    if (find(name) < 0) {
        size_t n = 0;
        while (name[n]) n++;
        if (count == cap) table = realloc(table, (cap = cap ? cap * 2 : 8) * sizeof *table);
        table[count] = memcpy(malloc((n + 1) * sizeof(WCHAR)), name, (n + 1) * sizeof(WCHAR));
        count++;
    }
    pthread_mutex_unlock(&lock);
    return 0;
}

uint32_t WNetCancelConnection2W(const WCHAR *name, uint32_t flags, int force)
{
    uint32_t ret = ERROR_NOT_CONNECTED;
    pthread_mutex_lock(&lock);
    long i = name ? find(name) : -1;
    if (i >= 0) {
        free(table[i]);
        table[i] = table[--count];
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int RevertToSelf(void) { return 1; }
