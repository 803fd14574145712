/* Stand-in for Windows' user32: the input calls KTOI makes, answered through X11.
 * SendInput and MessageBeep append one line each to the file named by USER32_STUB_LOG
 * (standard error when it is unset); mouse moves also move the X pointer. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XRes.h>

static Display *display;

static Display *getdisplay(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

static FILE *openlog(void)
{
    const char *name = getenv("USER32_STUB_LOG");
    if (name && *name)
        return fopen(name, "a");
    return stderr;
}

static void closelog(FILE *f)
{
    if (f && f != stderr)
        fclose(f);
    else if (f)
        fflush(f);
}

static void movepointer(int32_t dx, int32_t dy, uint32_t flags)
{
    Display *d = getdisplay();
    if (!d)
        return;
    Window root = DefaultRootWindow(d);
    if (flags & 0x8000) {
        int w = DisplayWidth(d, DefaultScreen(d));
        int h = DisplayHeight(d, DefaultScreen(d));
        XWarpPointer(d, None, root, 0, 0, 0, 0, (int)((int64_t)dx * w / 65536), (int)((int64_t)dy * h / 65536));
    } else {
        XWarpPointer(d, None, None, 0, 0, 0, 0, dx, dy);
    }
    XFlush(d);
}

/* Windows' INPUT record: the union follows the type at the alignment of its pointer field. */
typedef struct {
    int32_t dx, dy;
    uint32_t mouseData, dwFlags, time;
    uintptr_t dwExtraInfo;
} MOUSEINPUT;

typedef struct {
    uint16_t wVk, wScan;
    uint32_t dwFlags, time;
    uintptr_t dwExtraInfo;
} KEYBDINPUT;

typedef struct {
    uint32_t type;
    union {
        MOUSEINPUT mi;
        KEYBDINPUT ki;
    } u;
} INPUT;

unsigned int SendInput(unsigned int count, const unsigned char *inputs, int size)
{
    FILE *log = openlog();
    for (unsigned int i = 0; i < count; i++) {
        INPUT in;
        memcpy(&in, inputs + (size_t)i * size, sizeof in);
        if (in.type == 0) {
            if (log)
                fprintf(log, "mouse dx=%d dy=%d data=%d flags=0x%x\n", in.u.mi.dx, in.u.mi.dy, (int32_t)in.u.mi.mouseData, in.u.mi.dwFlags);
            if (in.u.mi.dwFlags & 0x0001)
                movepointer(in.u.mi.dx, in.u.mi.dy, in.u.mi.dwFlags);
        } else if (in.type == 1) {
            if (log)
                fprintf(log, "key vk=0x%x scan=%u flags=0x%x\n", in.u.ki.wVk, in.u.ki.wScan, in.u.ki.dwFlags);
        }
    }
    closelog(log);
    return count;
}

int MessageBeep(unsigned int type)
{
    FILE *log = openlog();
    if (log)
        fprintf(log, "beep %u\n", type);
    closelog(log);
    return 1;
}

static int hasname(Display *d, Window w)
{
    char *name = NULL;
    if (XFetchName(d, w, &name) && name) {
        XFree(name);
        return 1;
    }
    return 0;
}

/* The focused window, or the nearest of its parents that has a name (the program's own window
 * rather than one of its inner windows). */
void *GetForegroundWindow(void)
{
    Display *d = getdisplay();
    Window focus, root, parent, *children;
    unsigned int n;
    int revert;
    if (!d)
        return NULL;
    XGetInputFocus(d, &focus, &revert);
    if (focus == None || focus == PointerRoot)
        return NULL;
    for (Window w = focus; w != None;) {
        if (hasname(d, w))
            return (void *)(uintptr_t)w;
        if (!XQueryTree(d, w, &root, &parent, &children, &n))
            break;
        if (children)
            XFree(children);
        if (parent == root)
            break;
        w = parent;
    }
    return (void *)(uintptr_t)focus;
}

unsigned int GetWindowThreadProcessId(void *hwnd, unsigned int *pid)
{
    Display *d = getdisplay();
    XResClientIdSpec spec;
    long count = 0;
    XResClientIdValue *values = NULL;
    *pid = 0;
    if (!d || !hwnd)
        return 0;
    spec.client = (XID)(uintptr_t)hwnd;
    spec.mask = XRES_CLIENT_ID_PID_MASK;
    if (XResQueryClientIds(d, 1, &spec, &count, &values) == Success) {
        for (long i = 0; i < count; i++) {
            pid_t p = XResGetClientPid(&values[i]);
            if (p > 0)
                *pid = (unsigned int)p;
        }
        XResClientIdsDestroy(count, values);
    }
    return *pid ? 1 : 0;
}

int GetWindowText(void *hwnd, char *buffer, int max)
{
    Display *d = getdisplay();
    char *name = NULL;
    if (max <= 0)
        return 0;
    buffer[0] = 0;
    if (!d || !hwnd)
        return 0;
    if (XFetchName(d, (Window)(uintptr_t)hwnd, &name) && name) {
        strncpy(buffer, name, max - 1);
        buffer[max - 1] = 0;
        XFree(name);
    }
    return (int)strlen(buffer);
}
