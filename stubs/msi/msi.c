/* Stand-in for the Windows Installer engine (msi.dll): the Msi* functions that WiX DTF calls for custom actions,
   built into libmsi.so, which Mono loads for DTF's [DllImport("msi.dll")]. Strings cross the API as UTF-16.

   A package is a text file, one item a line (empty lines and lines starting with # are skipped):
     NAME=value                                 a property; the value runs to the end of the line, empty = not set
     feature <Name> <installed> <requested>     a feature and its states, as DTF's InstallState names:
                                                Unknown, Broken, Advertised, Absent, Local, Source, Default
   Run modes: LogEnabled and RollbackEnabled are on, Maintenance when the package sets Installed; MsiSetMode sets and
   clears any (a host marks deferred actions Scheduled, Rollback or Commit). The database answers the one query DTF
   enumerates features with: SELECT `Feature` FROM `Feature`.

   The log goes to standard output as in an MSI verbose log: property changes, feature states set, action starts, log
   text (Info, ActionData) and message boxes (FatalExit, Error, Warning, User), unless an external UI (MsiSetExternalUI)
   takes them. A message box gets a silent UI's answer: its default button. Formatting knows [n], [\c] and [PROPERTY].
   Also kernel32's FormatMessageW (mapped here by Microsoft.Deployment.WindowsInstaller.dll.config), which DTF words
   its exceptions with. */
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t WCHAR;
enum { OK = 0, ERR_INVALID_HANDLE = 6, ERR_INVALID_PARAMETER = 87, ERR_MORE_DATA = 234, ERR_NO_MORE_ITEMS = 259,
       ERR_UNKNOWN_FEATURE = 1606, ERR_BAD_QUERY_SYNTAX = 1615, ERR_OPEN_FAILED = 1619, ERR_PACKAGE_INVALID = 1620 };
#define MSI_NULL_INTEGER ((int)0x80000000)
enum { H_SESSION = 1, H_DATABASE, H_VIEW, H_RECORD };
enum { MODE_MAINTENANCE = 2, MODE_ROLLBACK_ENABLED = 3, MODE_LOG_ENABLED = 4 };

typedef struct { char *name, *value; } Property;
typedef struct { char *name; int installed, request; } Feature;
typedef struct { Property *props; int nprops; Feature *features; int nfeatures; unsigned modes; } Session;
typedef struct { int isint, ival; char *s; } Field;
typedef struct { unsigned count; Field *fields; } Record;
typedef struct { Session *session; int next; } View;

#define MAX_HANDLES 65536
static struct { int type; void *p; } handles[MAX_HANDLES];
static pthread_mutex_t handles_lock = PTHREAD_MUTEX_INITIALIZER;
static const char *state_names[] = { "Unknown", "Broken", "Advertised", "Absent", "Local", "Source", "Default" };

static int new_handle(int type, void *p)
{
    int h;
    pthread_mutex_lock(&handles_lock);
    for (h = 1; h < MAX_HANDLES && handles[h].type; h++)
        ;
    if (h < MAX_HANDLES) { handles[h].type = type; handles[h].p = p; } else h = 0;
    pthread_mutex_unlock(&handles_lock);
    return h;
}

static void *get(int h, int type)
{
    return h > 0 && h < MAX_HANDLES && handles[h].type == type ? handles[h].p : NULL;
}

static char *utf8(const WCHAR *w)
{
    size_t n = 0, i;
    char *s, *o;
    if (!w) return NULL;
    while (w[n]) n++;
    s = o = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return s;
}

/* UTF-8 to UTF-16 into buf (at most cap units); returns the length in UTF-16 units. */
static unsigned utf16(const char *s, WCHAR *buf, unsigned cap)
{
    const unsigned char *p = (const unsigned char *)s;
    unsigned n = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (n < cap) buf[n] = 0xD800 + ((c - 0x10000) >> 10);
            n++;
            c = 0xDC00 + (c & 0x3FF);
        }
        if (n < cap) buf[n] = c;
        n++;
    }
    return n;
}

/* Copies a string out the way Msi* functions do: *cch is the buffer size in, the string length out. */
static unsigned put(const char *s, WCHAR *buf, unsigned *cch)
{
    unsigned n = utf16(s, NULL, 0), cap = buf ? *cch : 0;
    if (cap) { utf16(s, buf, cap - 1); buf[n < cap ? n : cap - 1] = 0; }
    *cch = n;
    return buf && n >= cap ? ERR_MORE_DATA : OK;
}

static void log_line(const char *format, ...)
{
    struct timeval tv;
    struct tm tm;
    va_list args;
    gettimeofday(&tv, NULL);
    localtime_r(&tv.tv_sec, &tm);
    printf("MSI (s) (%02X:%02X) [%02d:%02d:%02d:%03d]: ", getpid() & 0xFF, (int)syscall(SYS_gettid) & 0xFF,
           tm.tm_hour, tm.tm_min, tm.tm_sec, (int)(tv.tv_usec / 1000));
    va_start(args, format);
    vprintf(format, args);
    va_end(args);
    putchar('\n');
    fflush(stdout);
}

static Property *find_property(Session *s, const char *name)
{
    for (int i = 0; i < s->nprops; i++)
        if (!strcmp(s->props[i].name, name)) return &s->props[i];
    return NULL;
}

static const char *property(Session *s, const char *name)
{
    Property *p = find_property(s, name);
    return p ? p->value : "";
}

static void set_property(Session *s, const char *name, const char *value, int log)
{
    Property *p = find_property(s, name);
    if (!value || !*value) {
        if (!p) return;
        if (log) log_line("PROPERTY CHANGE: Deleting %s property. Its current value is '%s'.", name, p->value);
        free(p->name);
        free(p->value);
        *p = s->props[--s->nprops];
    } else if (p) {
        if (!strcmp(p->value, value)) return;
        if (log) log_line("PROPERTY CHANGE: Modifying %s property. Its current value is '%s'. Its new value: '%s'.", name, p->value, value);
        free(p->value);
        p->value = strdup(value);
    } else {
        if (log) log_line("PROPERTY CHANGE: Adding %s property. Its value is '%s'.", name, value);
        s->props = realloc(s->props, (s->nprops + 1) * sizeof *s->props);
        s->props[s->nprops].name = strdup(name);
        s->props[s->nprops++].value = strdup(value);
    }
}

static Feature *find_feature(Session *s, const char *name)
{
    for (int i = 0; i < s->nfeatures; i++)
        if (!strcmp(s->features[i].name, name)) return &s->features[i];
    return NULL;
}

static int parse_state(const char *name)
{
    for (int i = 0; i < 7; i++)
        if (!strcmp(state_names[i], name)) return i - 1;
    return -99;
}

static const char *state_name(int state)
{
    return state >= -1 && state <= 5 ? state_names[state + 1] : "?";
}

unsigned MsiOpenPackageEx(const WCHAR *path, unsigned options, int *handle)
{
    char *file = utf8(path), line[65536], name[256], installed[32], requested[32], *eq;
    FILE *f = fopen(file, "r");
    Session *s;
    int n = 0, bad = 0;
    (void)options;
    *handle = 0;
    if (!f) { free(file); return ERR_OPEN_FAILED; }
    s = calloc(1, sizeof *s);
    while (!bad && fgets(line, sizeof line, f)) {
        n++;
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        if (!strncmp(line, "feature ", 8)) {
            Feature *ft;
            bad = sscanf(line + 8, "%255s %31s %31s", name, installed, requested) != 3
                  || parse_state(installed) == -99 || parse_state(requested) == -99;
            if (bad) break;
            s->features = realloc(s->features, (s->nfeatures + 1) * sizeof *s->features);
            ft = &s->features[s->nfeatures++];
            ft->name = strdup(name);
            ft->installed = parse_state(installed);
            ft->request = parse_state(requested);
        } else if ((eq = strchr(line, '=')) && eq > line) {
            *eq = 0;
            set_property(s, line, eq + 1, 0);
        } else bad = 1;
    }
    fclose(f);
    if (bad) {
        fprintf(stderr, "%s:%d: neither NAME=value nor feature <Name> <installed> <requested>\n", file, n);
        free(file);
        return ERR_PACKAGE_INVALID;
    }
    free(file);
    s->modes = 1u << MODE_LOG_ENABLED | 1u << MODE_ROLLBACK_ENABLED | (*property(s, "Installed") ? 1u << MODE_MAINTENANCE : 0);
    *handle = new_handle(H_SESSION, s);
    return OK;
}

unsigned MsiGetProperty(int h, const WCHAR *name, WCHAR *buf, unsigned *cch)
{
    Session *s = get(h, H_SESSION);
    char *n = utf8(name);
    unsigned r = s ? put(property(s, n), buf, cch) : ERR_INVALID_HANDLE;
    free(n);
    return r;
}

unsigned MsiSetProperty(int h, const WCHAR *name, const WCHAR *value)
{
    Session *s = get(h, H_SESSION);
    char *n = utf8(name), *v = utf8(value);
    if (s) set_property(s, n, v, 1);
    free(n);
    free(v);
    return s ? OK : ERR_INVALID_HANDLE;
}

int MsiGetMode(int h, unsigned mode)
{
    Session *s = get(h, H_SESSION);
    return s && mode < 32 && (s->modes >> mode & 1);
}

unsigned MsiSetMode(int h, unsigned mode, int state)
{
    Session *s = get(h, H_SESSION);
    if (!s) return ERR_INVALID_HANDLE;
    if (mode >= 32) return ERR_INVALID_PARAMETER;
    s->modes = state ? s->modes | 1u << mode : s->modes & ~(1u << mode);
    return OK;
}

unsigned MsiGetFeatureState(int h, const WCHAR *feature, int *installed, int *action)
{
    Session *s = get(h, H_SESSION);
    char *n = utf8(feature);
    Feature *f = s ? find_feature(s, n) : NULL;
    free(n);
    if (!f) return s ? ERR_UNKNOWN_FEATURE : ERR_INVALID_HANDLE;
    *installed = f->installed;
    *action = f->request;
    return OK;
}

unsigned MsiSetFeatureState(int h, const WCHAR *feature, int state)
{
    Session *s = get(h, H_SESSION);
    char *n = utf8(feature);
    Feature *f = s ? find_feature(s, n) : NULL;
    free(n);
    if (!f) return s ? ERR_UNKNOWN_FEATURE : ERR_INVALID_HANDLE;
    if (state < 1 || state > 5) return ERR_INVALID_PARAMETER;
    f->request = state;
    log_line("Feature: %s; Installed: %s;   Request: %s;   Action: %s", f->name, state_name(f->installed),
             state_name(state), state_name(state));
    return OK;
}

int MsiGetActiveDatabase(int h)
{
    Session *s = get(h, H_SESSION);
    return s ? new_handle(H_DATABASE, s) : 0;
}

unsigned MsiDatabaseOpenView(int db, const WCHAR *query, int *view)
{
    Session *s = get(db, H_DATABASE);
    char *q = utf8(query);
    int known = !strcmp(q, "SELECT `Feature` FROM `Feature`");
    View *v;
    free(q);
    *view = 0;
    if (!s) return ERR_INVALID_HANDLE;
    if (!known) return ERR_BAD_QUERY_SYNTAX;
    v = calloc(1, sizeof *v);
    v->session = s;
    *view = new_handle(H_VIEW, v);
    return OK;
}

unsigned MsiViewExecute(int h, int record)
{
    View *v = get(h, H_VIEW);
    (void)record;
    if (!v) return ERR_INVALID_HANDLE;
    v->next = 0;
    return OK;
}

int MsiCreateRecord(unsigned count)
{
    Record *r = calloc(1, sizeof *r);
    r->count = count;
    r->fields = calloc(count + 1, sizeof *r->fields);
    return new_handle(H_RECORD, r);
}

static Field *field(int h, unsigned i)
{
    Record *r = get(h, H_RECORD);
    return r && i <= r->count ? &r->fields[i] : NULL;
}

static void clear(Field *f)
{
    free(f->s);
    f->s = NULL;
    f->isint = 0;
}

unsigned MsiRecordSetString(int h, unsigned i, const WCHAR *value)
{
    Field *f = field(h, i);
    if (!f) return ERR_INVALID_PARAMETER;
    clear(f);
    f->s = utf8(value);
    if (f->s && !*f->s) clear(f);
    return OK;
}

unsigned MsiViewFetch(int h, int *record)
{
    View *v = get(h, H_VIEW);
    *record = 0;
    if (!v) return ERR_INVALID_HANDLE;
    if (v->next >= v->session->nfeatures) return ERR_NO_MORE_ITEMS;
    *record = MsiCreateRecord(1);
    field(*record, 1)->s = strdup(v->session->features[v->next++].name);
    return OK;
}

unsigned MsiRecordSetInteger(int h, unsigned i, int value)
{
    Field *f = field(h, i);
    if (!f) return ERR_INVALID_PARAMETER;
    clear(f);
    f->isint = value != MSI_NULL_INTEGER;
    f->ival = value;
    return OK;
}

static const char *text(Field *f, char *tmp)
{
    if (f->isint) { sprintf(tmp, "%d", f->ival); return tmp; }
    return f->s ? f->s : "";
}

unsigned MsiRecordGetString(int h, unsigned i, WCHAR *buf, unsigned *cch)
{
    Field *f = field(h, i);
    char tmp[16];
    return f ? put(text(f, tmp), buf, cch) : ERR_INVALID_PARAMETER;
}

int MsiRecordGetInteger(int h, unsigned i)
{
    Field *f = field(h, i);
    char *end;
    long v;
    if (!f || (!f->isint && !f->s)) return MSI_NULL_INTEGER;
    if (f->isint) return f->ival;
    v = strtol(f->s, &end, 10);
    return *end ? MSI_NULL_INTEGER : (int)v;
}

int MsiRecordIsNull(int h, unsigned i)
{
    Field *f = field(h, i);
    return !f || (!f->isint && !f->s);
}

unsigned MsiRecordGetFieldCount(int h)
{
    Record *r = get(h, H_RECORD);
    return r ? r->count : (unsigned)-1;
}

typedef struct { char *p; size_t n, cap; } Buffer;

static void add(Buffer *b, const char *s, size_t len)
{
    if (b->n + len + 1 > b->cap) b->p = realloc(b->p, b->cap = (b->n + len + 1) * 2);
    memcpy(b->p + b->n, s, len);
    b->p[b->n += len] = 0;
}

static void add_string(Buffer *b, const char *s)
{
    add(b, s, strlen(s));
}

/* The record's text as MsiFormatRecord makes it: field 0 is the template, without one "1: a 2: b ". */
static char *format(Session *s, Record *r)
{
    Buffer b = { NULL, 0, 0 };
    char tmp[16], name[256];
    const char *p = r->fields[0].s, *end;
    add(&b, "", 0);
    if (!p) {
        for (unsigned i = 1; i <= r->count; i++) {
            sprintf(tmp, "%u: ", i);
            add_string(&b, tmp);
            add_string(&b, text(&r->fields[i], tmp));
            add(&b, " ", 1);
        }
        return b.p;
    }
    while (*p) {
        size_t len;
        if (p[0] == '[' && p[1] == '\\' && p[2] && p[3] == ']') { add(&b, p + 2, 1); p += 4; continue; }
        if (*p != '[' || !(end = strchr(p + 1, ']'))) { add(&b, p++, 1); continue; }
        len = end - p - 1;
        if (len && len < sizeof name && strspn(p + 1, "0123456789") == len) {
            unsigned i = atoi(p + 1);
            if (i >= 1 && i <= r->count) add_string(&b, text(&r->fields[i], tmp));
        } else if (s && len && len < sizeof name && strchr("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_", p[1])
                   && strspn(p + 1, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_0123456789.") == len) {
            memcpy(name, p + 1, len);
            name[len] = 0;
            add_string(&b, property(s, name));
        } else {
            add(&b, p, len + 2);
        }
        p = end + 1;
    }
    return b.p;
}

unsigned MsiFormatRecord(int h, int record, WCHAR *buf, unsigned *cch)
{
    Record *r = get(record, H_RECORD);
    char *s;
    unsigned result;
    if (!r) return ERR_INVALID_HANDLE;
    s = format(get(h, H_SESSION), r);
    result = put(s, buf, cch);
    free(s);
    return result;
}

/* An external UI (Installer.SetExternalUI) gets the messages its filter asks for, as Windows Installer hands them. */
typedef int (*UiHandler)(void *context, unsigned type, const WCHAR *message);
static UiHandler ui_handler;
static unsigned ui_filter;
static void *ui_context;

UiHandler MsiSetExternalUI(UiHandler handler, unsigned filter, void *context)
{
    UiHandler previous = ui_handler;
    ui_handler = handler;
    ui_filter = filter;
    ui_context = context;
    return previous;
}

int MsiProcessMessage(int h, unsigned type, int record)
{
    static const char *boxes[] = { "Fatal error", "Error", "Warning", "User" };
    static const int answers[6][3] = { { 1, 1, 1 }, { 1, 2, 2 }, { 3, 4, 5 }, { 6, 7, 2 }, { 6, 7, 7 }, { 4, 2, 2 } };
    Session *s = get(h, H_SESSION);
    Record *r = get(record, H_RECORD);
    unsigned kind = type >> 24, buttons = type & 0xF, button = type >> 8 & 0xF;
    char *message, tmp[16], tmp2[16];
    if (!s || !r) return -1;
    message = format(s, r);
    if (ui_handler && (ui_filter & 1u << kind)) {
        unsigned n = utf16(message, NULL, 0);
        WCHAR *w = calloc(n + 1, sizeof(WCHAR));
        int answer;
        utf16(message, w, n);
        answer = ui_handler(ui_context, type, w);
        free(w);
        if (answer) {
            free(message);
            return answer;
        }
    }
    if (kind <= 3) {
        log_line("%s: %s", boxes[kind], message);
    } else if (kind == 4 || kind == 9) {
        printf("%s\n", message);
    } else if (kind == 8 && r->count >= 2) {
        time_t now = time(NULL);
        struct tm tm;
        localtime_r(&now, &tm);
        printf("Action %02d:%02d:%02d: %s. %s\n", tm.tm_hour, tm.tm_min, tm.tm_sec, text(&r->fields[1], tmp),
               text(&r->fields[2], tmp2));
    }
    fflush(stdout);
    free(message);
    return kind <= 3 ? answers[buttons <= 5 ? buttons : 0][button <= 2 ? button : 0] : 1;
}

/* The system messages of the errors above. */
unsigned FormatMessageW(unsigned flags, void *source, unsigned id, unsigned language, WCHAR *buf, unsigned size, void *args)
{
    static const struct { unsigned id; const char *text; } messages[] = {
        { ERR_INVALID_HANDLE, "The handle is invalid." },
        { ERR_INVALID_PARAMETER, "The parameter is incorrect." },
        { ERR_UNKNOWN_FEATURE, "Feature ID not registered." },
        { ERR_BAD_QUERY_SYNTAX, "SQL query syntax invalid or unsupported." },
        { ERR_OPEN_FAILED, "This installation package could not be opened. Verify that the package exists and that you can access it." },
        { ERR_PACKAGE_INVALID, "This installation package could not be opened. Verify that this is a valid package." },
    };
    (void)flags; (void)source; (void)language; (void)args;
    for (unsigned i = 0; i < sizeof messages / sizeof *messages; i++)
        if (messages[i].id == id && size) return put(messages[i].text, buf, &size) == OK ? size : 0;
    return 0;
}

int MsiGetLastErrorRecord(void)
{
    return 0;
}

unsigned MsiCloseHandle(int h)
{
    void *p;
    int type;
    if (h == 0) return OK;
    pthread_mutex_lock(&handles_lock);
    type = h > 0 && h < MAX_HANDLES ? handles[h].type : 0;
    p = type ? handles[h].p : NULL;
    if (type) handles[h].type = 0;
    pthread_mutex_unlock(&handles_lock);
    if (!type) return ERR_INVALID_HANDLE;
    if (type == H_RECORD) {
        Record *r = p;
        for (unsigned i = 0; i <= r->count; i++) free(r->fields[i].s);
        free(r->fields);
        free(r);
    } else if (type == H_VIEW) {
        free(p);
    }
    return OK;
}
