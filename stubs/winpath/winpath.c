/* Stand-in for Windows path semantics (an LD_PRELOAD library for the agent's processes).
 * The code builds every path with '\\'; .NET on Linux hands such a path to libc as one file
 * name, prefixed with the working folder. Each libc call below that .NET's System.Native makes
 * with a path gets it rewritten first:
 *   - '\\' becomes '/';
 *   - "<cwd>/\\x" (a rooted Windows path that .NET made relative) becomes "\\x", so
 *     "\\var\\lib\\x" is "/var/lib/x";
 *   - a UNC path "\\\\server\\share\\rest" (or "\\\\?\\UNC\\server\\share\\rest") becomes
 *     "$WINPATH_UNC_ROOT/share/rest", and "C:\\rest" (or "\\\\?\\C:\\rest") becomes
 *     "$WINPATH_UNC_ROOT/C$/rest": the host's drive C: and its share C$ are one folder;
 *   - mkdir creates missing parents (.NET sees a backslash path as one component and only
 *     makes the last one).
 * Paths without a backslash pass through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <dirent.h>
#include <sys/stat.h>
#include <sys/statfs.h>
#include <sys/types.h>
#include <sys/inotify.h>

#define BUF 8192

static void *next(const char *name)
{
    void *f = dlsym(RTLD_NEXT, name);
    if (!f) f = dlvsym(RTLD_NEXT, name, "GLIBC_2.17");
    if (!f) f = dlvsym(RTLD_NEXT, name, "GLIBC_2.2.5");
    return f;
}
#define REAL(ret, name, ...) static ret (*real)(__VA_ARGS__); if (!real) real = next(name)

static int drive(const char *s)
{
    return ((s[0] | 32) >= 'a' && (s[0] | 32) <= 'z') && s[1] == ':' && (s[2] == '\\' || s[2] == 0);
}

/* Returns p itself when it holds no backslash, else the rewritten path in buf. */
static const char *map(const char *p, char *buf)
{
    if (!p || !strchr(p, '\\')) return p;
    const char *s = p;
    char cwd[PATH_MAX];
    size_t n;
    /* .NET made a Windows-rooted path relative: "<cwd>/\x" or "<cwd>/C:\x". */
    if (p[0] == '/' && getcwd(cwd, sizeof cwd) && (n = strlen(cwd)) > 0) {
        size_t k = n == 1 ? 1 : n + 1;
        if (strncmp(p, cwd, n) == 0 && (n == 1 || p[n] == '/') && (p[k] == '\\' || drive(p + k)))
            s = p + k;
    }
    int unc = 0;
    if (strncmp(s, "\\\\?\\", 4) == 0) {            /* \\?\C:\x, \\?\UNC\server\share\x */
        s += 4;
        if (strncasecmp(s, "UNC\\", 4) == 0) { s += 4; unc = 1; }
    } else if (s[0] == '\\' && s[1] == '\\') {      /* \\server\share\x */
        s += 2;
        unc = 1;
    }
    const char *root = getenv("WINPATH_UNC_ROOT");
    size_t o = 0;
    if (root && *root && unc) {
        o = snprintf(buf, BUF, "%s", root);
        s = strpbrk(s, "\\/");
        if (!s) s = "";
    } else if (root && *root && drive(s)) {         /* X:\x is the host drive folder X$ */
        o = snprintf(buf, BUF, "%s/%c$", root, s[0] & ~32);
        s += 2;
    } else if (unc) {
        o = snprintf(buf, BUF, "//");
    }
    if (o >= BUF) o = BUF - 1;
    for (; *s && o < BUF - 1; s++) buf[o++] = *s == '\\' ? '/' : *s;
    buf[o] = 0;
    return buf;
}

int open64(const char *path, int flags, ...)
{
    REAL(int, "open64", const char *, int, ...);
    mode_t mode = 0;
    if (flags & (O_CREAT | __O_TMPFILE)) { va_list a; va_start(a, flags); mode = va_arg(a, int); va_end(a); }
    char b[BUF];
    return real(map(path, b), flags, mode);
}

int open(const char *path, int flags, ...)
{
    REAL(int, "open", const char *, int, ...);
    mode_t mode = 0;
    if (flags & (O_CREAT | __O_TMPFILE)) { va_list a; va_start(a, flags); mode = va_arg(a, int); va_end(a); }
    char b[BUF];
    return real(map(path, b), flags, mode);
}

int access(const char *path, int m)
{
    REAL(int, "access", const char *, int);
    char b[BUF];
    return real(map(path, b), m);
}

int chdir(const char *path)
{
    REAL(int, "chdir", const char *);
    char b[BUF];
    return real(map(path, b));
}

int chmod(const char *path, mode_t m)
{
    REAL(int, "chmod", const char *, mode_t);
    char b[BUF];
    return real(map(path, b), m);
}

int mkfifo(const char *path, mode_t m)
{
    REAL(int, "mkfifo", const char *, mode_t);
    char b[BUF];
    return real(map(path, b), m);
}

DIR *opendir(const char *path)
{
    REAL(DIR *, "opendir", const char *);
    char b[BUF];
    return real(map(path, b));
}

long pathconf(const char *path, int n)
{
    REAL(long, "pathconf", const char *, int);
    char b[BUF];
    return real(map(path, b), n);
}

ssize_t readlink(const char *path, char *out, size_t n)
{
    REAL(ssize_t, "readlink", const char *, char *, size_t);
    char b[BUF];
    return real(map(path, b), out, n);
}

char *realpath(const char *path, char *out)
{
    REAL(char *, "realpath", const char *, char *);
    char b[BUF];
    return real(map(path, b), out);
}

int rmdir(const char *path)
{
    REAL(int, "rmdir", const char *);
    char b[BUF];
    return real(map(path, b));
}

int unlink(const char *path)
{
    REAL(int, "unlink", const char *);
    char b[BUF];
    return real(map(path, b));
}

int statfs64(const char *path, struct statfs64 *st)
{
    REAL(int, "statfs64", const char *, struct statfs64 *);
    char b[BUF];
    return real(map(path, b), st);
}

int statfs(const char *path, struct statfs *st)
{
    REAL(int, "statfs", const char *, struct statfs *);
    char b[BUF];
    return real(map(path, b), st);
}

int stat(const char *path, struct stat *st)
{
    REAL(int, "stat", const char *, struct stat *);
    char b[BUF];
    return real(map(path, b), st);
}

int lstat(const char *path, struct stat *st)
{
    REAL(int, "lstat", const char *, struct stat *);
    char b[BUF];
    return real(map(path, b), st);
}

int stat64(const char *path, struct stat64 *st)
{
    REAL(int, "stat64", const char *, struct stat64 *);
    char b[BUF];
    return real(map(path, b), st);
}

int lstat64(const char *path, struct stat64 *st)
{
    REAL(int, "lstat64", const char *, struct stat64 *);
    char b[BUF];
    return real(map(path, b), st);
}

int truncate64(const char *path, off64_t n)
{
    REAL(int, "truncate64", const char *, off64_t);
    char b[BUF];
    return real(map(path, b), n);
}

/* The stat family as older glibc exports it (System.Native links these on some machines). */
int __xstat64(int ver, const char *path, struct stat64 *st)
{
    REAL(int, "__xstat64", int, const char *, struct stat64 *);
    char b[BUF];
    return real(ver, map(path, b), st);
}

int __lxstat64(int ver, const char *path, struct stat64 *st)
{
    REAL(int, "__lxstat64", int, const char *, struct stat64 *);
    char b[BUF];
    return real(ver, map(path, b), st);
}

int __xstat(int ver, const char *path, struct stat *st)
{
    REAL(int, "__xstat", int, const char *, struct stat *);
    char b[BUF];
    return real(ver, map(path, b), st);
}

int __lxstat(int ver, const char *path, struct stat *st)
{
    REAL(int, "__lxstat", int, const char *, struct stat *);
    char b[BUF];
    return real(ver, map(path, b), st);
}

int __xmknod(int ver, const char *path, mode_t m, dev_t *dev)
{
    REAL(int, "__xmknod", int, const char *, mode_t, dev_t *);
    char b[BUF];
    return real(ver, map(path, b), m, dev);
}

int mkdir(const char *path, mode_t m)
{
    REAL(int, "mkdir", const char *, mode_t);
    char b[BUF];
    const char *p = map(path, b);
    if (p == path) return real(path, m);
    /* Make each missing parent of the rewritten path, then the folder itself. */
    for (char *s = b + 1; *s; s++) {
        if (*s != '/') continue;
        *s = 0;
        if (real(b, 0777) != 0 && errno != EEXIST) { *s = '/'; break; }
        *s = '/';
    }
    return real(b, m);
}

int rename(const char *from, const char *to)
{
    REAL(int, "rename", const char *, const char *);
    char b1[BUF], b2[BUF];
    return real(map(from, b1), map(to, b2));
}

int link(const char *from, const char *to)
{
    REAL(int, "link", const char *, const char *);
    char b1[BUF], b2[BUF];
    return real(map(from, b1), map(to, b2));
}

int symlink(const char *target, const char *path)
{
    REAL(int, "symlink", const char *, const char *);
    char b1[BUF], b2[BUF];
    return real(map(target, b1), map(path, b2));
}

int utimensat(int dirfd, const char *path, const struct timespec t[2], int flags)
{
    REAL(int, "utimensat", int, const char *, const struct timespec *, int);
    char b[BUF];
    return real(dirfd, map(path, b), t, flags);
}

int inotify_add_watch(int fd, const char *path, uint32_t mask)
{
    REAL(int, "inotify_add_watch", int, const char *, uint32_t);
    char b[BUF];
    return real(fd, map(path, b), mask);
}

int execve(const char *path, char *const argv[], char *const envp[])
{
    REAL(int, "execve", const char *, char *const *, char *const *);
    char b[BUF];
    return real(map(path, b), argv, envp);
}

/* Templates: the generated name is copied back into the caller's template. */
static void copy_back(char *tmpl, const char *mapped, size_t tail)
{
    size_t n = strlen(tmpl), m = strlen(mapped);
    if (tail <= n && tail <= m) memcpy(tmpl + n - tail, mapped + m - tail, tail);
}

char *mkdtemp(char *tmpl)
{
    REAL(char *, "mkdtemp", char *);
    char b[BUF];
    const char *p = map(tmpl, b);
    if (p == tmpl) return real(tmpl);
    if (!real(b)) return NULL;
    copy_back(tmpl, b, 6);
    return tmpl;
}

int mkstemps64(char *tmpl, int suffix)
{
    REAL(int, "mkstemps64", char *, int);
    char b[BUF];
    const char *p = map(tmpl, b);
    if (p == tmpl) return real(tmpl, suffix);
    int fd = real(b, suffix);
    if (fd >= 0) copy_back(tmpl, b, 6 + suffix);
    return fd;
}
