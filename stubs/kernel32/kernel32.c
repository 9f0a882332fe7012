/*
 * Stand-in for Windows' kernel32 profile calls, which Linux does not have.
 * clsIni P/Invokes GetPrivateProfileStringA and WritePrivateProfileStringA from
 * "kernel32"; the build compiles this file into libkernel32.so beside the
 * 001_Clients library, where Mono finds it. Same meaning as on Windows for the
 * calls clsIni makes: an INI text file of [Section] and key=value lines,
 * names compared without case, '\' in the path taken as a folder separator.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 4096
#define MAX_LINE 1024

static void unix_path(const char *in, char *out, size_t n)
{
    size_t i;
    for (i = 0; in[i] && i < n - 1; i++)
        out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = '\0';
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = '\0';
    return s;
}

/* Reads the file's lines into lines[]; returns their count (0 when no file). */
static int read_lines(const char *file, char lines[][MAX_LINE])
{
    char path[4096];
    FILE *f;
    int n = 0;
    unix_path(file, path, sizeof path);
    f = fopen(path, "r");
    if (!f) return 0;
    while (n < MAX_LINES && fgets(lines[n], MAX_LINE, f)) {
        lines[n][strcspn(lines[n], "\r\n")] = '\0';
        n++;
    }
    fclose(f);
    return n;
}

/* Section name of a "[name]" line into out, or 0 when the line is no section. */
static int section_of(const char *line, char *out)
{
    char buf[MAX_LINE], *s, *e;
    strcpy(buf, line);
    s = trim(buf);
    if (*s != '[' || !(e = strchr(s, ']'))) return 0;
    *e = '\0';
    strcpy(out, trim(s + 1));
    return 1;
}

/* Index of the '=' in a "key=value" line whose key is key, or -1. */
static int key_at(const char *line, const char *key)
{
    char buf[MAX_LINE], *eq;
    strcpy(buf, line);
    eq = strchr(buf, '=');
    if (!eq) return -1;
    *eq = '\0';
    return strcasecmp(trim(buf), key) == 0 ? (int)(eq - buf) : -1;
}

int GetPrivateProfileStringA(const char *section, const char *key, const char *def,
                             char *ret, int size, const char *file)
{
    static char lines[MAX_LINES][MAX_LINE];
    char name[MAX_LINE], value[MAX_LINE];
    int n = read_lines(file, lines), i, in = 0, at;
    const char *found = def ? def : "";
    size_t len;
    if (size <= 0) return 0;
    for (i = 0; i < n; i++) {
        if (section_of(lines[i], name)) { in = strcasecmp(name, section) == 0; continue; }
        if (in && (at = key_at(lines[i], key)) >= 0) {
            strcpy(value, lines[i] + at + 1);
            found = trim(value);
            break;
        }
    }
    len = strlen(found);
    if (len > (size_t)size - 1) len = size - 1;
    memcpy(ret, found, len);
    ret[len] = '\0';
    return (int)len;
}

int WritePrivateProfileStringA(const char *section, const char *key, const char *value,
                               const char *file)
{
    static char lines[MAX_LINES][MAX_LINE];
    char name[MAX_LINE], path[4096];
    int n = read_lines(file, lines), i, in = 0, sec = -1, last = -1, hit = -1;
    FILE *f;
    for (i = 0; i < n; i++) {
        if (section_of(lines[i], name)) {
            in = strcasecmp(name, section) == 0;
            if (in) sec = last = i;
            continue;
        }
        if (in) {
            if (lines[i][0]) last = i;
            if (hit < 0 && key_at(lines[i], key) >= 0) hit = i;
        }
    }
    unix_path(file, path, sizeof path);
    f = fopen(path, "w");
    if (!f) return 0;
    for (i = 0; i < n; i++) {
        if (i == hit) { fprintf(f, "%s=%s\r\n", key, value); continue; }
        fprintf(f, "%s\r\n", lines[i]);
        if (hit < 0 && i == last) fprintf(f, "%s=%s\r\n", key, value);
    }
    if (sec < 0) fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    fclose(f);
    return 1;
}
