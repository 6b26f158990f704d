/* Stand-in for Windows itself (user32, kernel32, gdi32, dwmapi, shell32, shcore, ole32, combase,
 * CoreMessaging and the shell's COM classes) for the program running under Mono on Linux.
 * It holds a plain desktop: a table of other programs' top-level windows read from
 * $WIN32_STANDIN_DIR/windows, changed by commands appended to $WIN32_STANDIN_DIR/control, written
 * to $WIN32_STANDIN_DIR/state after every change (formats: README.md). WinEvent hooks are
 * delivered out of context on the registering thread's message loop; shell-hook messages,
 * PostMessage and WM_HOTKEY reach the program's own (Mono, X11) windows as X11 ClientMessages of
 * Mono's _SWF_PostMessageAtom. Calls on the program's own windows are answered from X11. */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
#define ALIAS(name, target) API __typeof__(target) name __attribute__((alias(#target)));
typedef uint16_t WCHAR;
typedef int32_t HRESULT;
typedef int BOOL;
typedef intptr_t H;
typedef struct { int32_t l, t, r, b; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { H hwnd; uint32_t message; intptr_t wParam, lParam; uint32_t time; int32_t x, y; uint32_t priv; } MSG;

enum { S_OK = 0, S_FALSE = 1 };
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define E_UNEXPECTED ((HRESULT)0x8000FFFF)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_ACCESSDENIED ((HRESULT)0x80070005)
#define E_NOT_SUPPORTED ((HRESULT)0x80070032)
#define ELEMENT_NOT_FOUND ((HRESULT)0x8002802B)
#define CLASS_NOT_REG ((HRESULT)0x80040154)
#define DWM_E_COMPOSITIONDISABLED ((HRESULT)0x80263001)
#define WS_VISIBLE 0x10000000u
#define WS_MINIMIZE 0x20000000u
#define WS_MAXIMIZE 0x01000000u
#define WS_CHILD 0x40000000u
#define WS_CAPTION 0x00C00000u
#define WS_THICKFRAME 0x00040000u
#define WS_MINIMIZEBOX 0x00020000u
#define WS_MAXIMIZEBOX 0x00010000u
#define WS_EX_TOPMOST 0x8u
#define WS_EX_TOOLWINDOW 0x80u
#define MONITOR ((H)0x10001)
#define FRAME 8
#define CAPTION 31

/* ---- the desktop ---------------------------------------------------------------------------- */
typedef struct { char name[64]; H v; } Prop;
typedef struct { GUID fmt; uint32_t pid; uint16_t vt; int64_t raw; char *str; } PStore;
typedef struct Win {
  H h, parent; uint32_t pid, tid; int x11; char path[512], cls[256], title[512];
  RECT r, normal; uint32_t style, exstyle; int vis, min, max, desk, pinned, hung, flash, alpha;
  Prop props[32]; int nprops; PStore ps[16]; int nps;
} Win;
#define MAXW 1024
static Win *z[MAXW]; static int nz;          /* table windows, z-order, [0] = top */
static Win *side[MAXW]; static int nside;    /* records for the program's own X11 windows */
static H fg, capture, taskbar[MAXW]; static int ntask, curdesk;
static H taskActive, thumbsrc; static char wallpaper[1024]; static uint32_t bgcolor; static int wallpos;
static char dir[1024]; static int loaded;
static pthread_mutex_t mu = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
#define LOCK pthread_mutex_lock(&mu)
#define UNLOCK pthread_mutex_unlock(&mu)
static void writestate(void);
static Win *known(H h);
static void raise_ev(uint32_t ev, Win *w);
static void shellmsg(int code, H h);

static uint32_t now_ms(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000); }
static uint32_t tid_self(void) { return (uint32_t)syscall(SYS_gettid); }

/* UTF-16 <-> UTF-8 */
static void to8(const WCHAR *s, char *o, size_t n) {
  size_t k = 0;
  for (; s && *s && k + 4 < n; s++) {
    uint32_t c = *s;
    if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
    if (c < 0x80) o[k++] = c;
    else if (c < 0x800) { o[k++] = 0xC0 | c >> 6; o[k++] = 0x80 | (c & 63); }
    else if (c < 0x10000) { o[k++] = 0xE0 | c >> 12; o[k++] = 0x80 | (c >> 6 & 63); o[k++] = 0x80 | (c & 63); }
    else { o[k++] = 0xF0 | c >> 18; o[k++] = 0x80 | (c >> 12 & 63); o[k++] = 0x80 | (c >> 6 & 63); o[k++] = 0x80 | (c & 63); }
  }
  o[k] = 0;
}
static int to16(const char *s, WCHAR *o, int cap) { /* returns length written (without NUL) */
  const unsigned char *p = (const unsigned char *)s; int k = 0;
  while (*p) {  /* as many characters as fit before the NUL (a surrogate pair whole or not at all) */
    uint32_t c = *p; int len = 1;
    if (c >= 0xF0) { c = (c & 7) << 18 | (p[1] & 63) << 12 | (p[2] & 63) << 6 | (p[3] & 63); len = 4; }
    else if (c >= 0xE0) { c = (c & 15) << 12 | (p[1] & 63) << 6 | (p[2] & 63); len = 3; }
    else if (c >= 0xC0) { c = (c & 31) << 6 | (p[1] & 63); len = 2; }
    if (k + (c >= 0x10000 ? 2 : 1) >= cap) break;
    p += len;
    if (c >= 0x10000) { c -= 0x10000; o[k++] = 0xD800 + (c >> 10); o[k++] = 0xDC00 + (c & 0x3FF); }
    else o[k++] = c;
  }
  if (cap > 0) o[k] = 0;
  return k;
}
static WCHAR *dup16(const char *s) { size_t n = strlen(s) + 1; WCHAR *o = malloc(n * 2 + 2); to16(s, o, n + 1); return o; }
static void guidstr(const GUID *g, char *o) {
  sprintf(o, "%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X", g->d1, g->d2, g->d3, g->d4[0], g->d4[1], g->d4[2], g->d4[3], g->d4[4], g->d4[5], g->d4[6], g->d4[7]);
}
static int is(const GUID *g, const char *s) { char b[40]; if (!g) return 0; guidstr(g, b); return !strcasecmp(b, s); }
static GUID deskguid(int n) { GUID g = {0}; g.d1 = (uint32_t)n + 1; return g; }

static Win *find(H h) { for (int i = 0; i < nz; i++) if (z[i]->h == h) return z[i]; return NULL; }
static int zi(Win *w) { for (int i = 0; i < nz; i++) if (z[i] == w) return i; return -1; }
static int ondesk(Win *w) { return w->pinned || w->desk == curdesk; }
static int onbar(Win *w) { return w->vis && !(w->exstyle & WS_EX_TOOLWINDOW); }
static int rectchg(RECT a, RECT b) { return memcmp(&a, &b, sizeof a) != 0; }

/* ---- X11: the program's own windows --------------------------------------------------------- */
static Display *dpy; static int xtried, xerr, xdepth;
static XErrorHandler prevh;
static int onerr(Display *d, XErrorEvent *e) { if (d == dpy) { xerr = 1; return 0; } return prevh ? prevh(d, e) : 0; }
static int xopen(void) {
  if (!xtried) { xtried = 1; dpy = XOpenDisplay(NULL); }
  return dpy != NULL;
}
/* The error handler is the process's, Mono's too: prevh is never onerr (put back by another), which would loop on Mono's errors. */
static void xbegin(void) { if (!xdepth++) { xerr = 0; XErrorHandler h = XSetErrorHandler(onerr); if (h != onerr) prevh = h; } }
static int xend(void) { XSync(dpy, False); int ok = !xerr; if (!--xdepth) XSetErrorHandler(prevh); return ok; }
static Window xparent(Window w) {
  Window root, parent, *kids = NULL; unsigned n;
  if (!XQueryTree(dpy, w, &root, &parent, &kids, &n)) return 0;
  if (kids) XFree(kids);
  return parent;
}
/* A Mono handle is its control's client window; the control's whole window is its parent. */
static int isx(H h) {
  if (h <= 0 || h > 0x7fffffff || find(h) || !xopen()) return 0;
  XWindowAttributes a; xbegin(); int ok = XGetWindowAttributes(dpy, (Window)h, &a); ok = xend() && ok;
  return ok;
}
static Window xwhole(H h) { Window p = xparent((Window)h); return p && p != DefaultRootWindow(dpy) ? p : (Window)h; }
static int xtop(H h) { Window w = xwhole(h); return xparent(w) == DefaultRootWindow(dpy); }
static int xrect(H h, RECT *r) {
  XWindowAttributes a; Window child; int x, y; Window w = xwhole(h);
  xbegin();
  int ok = XGetWindowAttributes(dpy, w, &a) && XTranslateCoordinates(dpy, w, DefaultRootWindow(dpy), 0, 0, &x, &y, &child);
  if (!xend() || !ok) return 0;
  *r = (RECT){x, y, x + a.width, y + a.height};
  return 1;
}
static int xviewable(H h) { XWindowAttributes a; xbegin(); int ok = XGetWindowAttributes(dpy, (Window)h, &a); return xend() && ok && a.map_state == IsViewable; }
static int xtops(H *list) { /* the program's own shown top-level windows, front first */
  Window root, parent, *kids = NULL; unsigned k = 0; int n = 0;
  xbegin(); XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &kids, &k); xend();
  for (int i = (int)k - 1; i >= 0 && n < MAXW; i--) {
    Window r2, p2, *kids2 = NULL; unsigned k2 = 0;
    xbegin(); int ok = XQueryTree(dpy, kids[i], &r2, &p2, &kids2, &k2); ok = xend() && ok;
    if (ok && k2 == 1 && xviewable(kids[i])) list[n++] = kids2[0];
    if (kids2) XFree(kids2);
  }
  if (kids) XFree(kids);
  return n;
}
static void xpost(H h, uint32_t msg, intptr_t wp, intptr_t lp) {
  XEvent e; memset(&e, 0, sizeof e);
  e.xclient.type = ClientMessage; e.xclient.window = (Window)h; e.xclient.format = 32;
  e.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
  e.xclient.data.l[0] = h; e.xclient.data.l[1] = msg; e.xclient.data.l[2] = wp; e.xclient.data.l[3] = lp;
  xbegin(); XSendEvent(dpy, (Window)h, False, NoEventMask, &e); xend();
}
static Win *sidefor(H h) { /* styles, props, pins and desktop of an own window */
  for (int i = 0; i < nside; i++) if (side[i]->h == h) return side[i];
  if (nside >= MAXW) { free(side[0]); memmove(side, side + 1, --nside * sizeof *side); }
  Win *w = calloc(1, sizeof *w); w->h = h; w->x11 = 1; w->pid = getpid(); w->tid = getpid(); w->desk = curdesk;
  side[nside++] = w; return w;
}
static Win *any(H h) { Win *w = known(h); return w ? w : isx(h) ? sidefor(h) : NULL; }
static int screen(RECT *r) {
  if (xopen()) { *r = (RECT){0, 0, DisplayWidth(dpy, DefaultScreen(dpy)), DisplayHeight(dpy, DefaultScreen(dpy))}; return 1; }
  *r = (RECT){0, 0, 1920, 1080}; return 0;
}

/* ---- files: windows, control, state --------------------------------------------------------- */
static char *field(char **p) { /* next tab-separated field */
  char *s = *p; if (!s) return NULL;
  char *t = strchr(s, '\t'); if (t) { *t = 0; *p = t + 1; } else *p = NULL;
  return s;
}
static void setid(Win *w, const char *id);
static Win *parsewin(char *line, int *wantfg) {
  char *p = line, *f; Win *w = calloc(1, sizeof *w); *wantfg = 0;
  w->h = strtoll(field(&p), NULL, 0);
  w->style = 0x00CF0000u; w->vis = 1; w->alpha = 255;
  if ((f = field(&p))) w->pid = strtoul(f, NULL, 0);
  if ((f = field(&p))) w->tid = strtoul(f, NULL, 0);
  if ((f = field(&p))) { int x, y, cx, cy; if (sscanf(f, "%d,%d,%d,%d", &x, &y, &cx, &cy) == 4) w->r = (RECT){x, y, x + cx, y + cy}; }
  if ((f = field(&p)) && *f && *f != '-') w->style = strtoul(f, NULL, 0);
  if ((f = field(&p)) && *f && *f != '-') w->exstyle = strtoul(f, NULL, 0);
  if ((f = field(&p)) && *f != '-') {
    w->vis = strchr(f, 'v') != NULL; w->min = strchr(f, 'i') != NULL; w->max = strchr(f, 'z') != NULL;
    w->pinned = strchr(f, 'p') != NULL; w->hung = strchr(f, 'h') != NULL;
    *wantfg = strchr(f, 'f') != NULL;
  }
  if ((f = field(&p))) w->desk = atoi(f);
  if ((f = field(&p))) snprintf(w->cls, sizeof w->cls, "%s", f);
  if ((f = field(&p))) snprintf(w->path, sizeof w->path, "%s", f);
  if ((f = field(&p)) && *f && strcmp(f, "-")) setid(w, f);
  if ((f = field(&p))) snprintf(w->title, sizeof w->title, "%s", f);
  w->normal = w->r;
  if (!w->h) { free(w); return NULL; }
  return w;
}
static void insertz(Win *w, int at) { memmove(z + at + 1, z + at, (nz - at) * sizeof *z); z[at] = w; nz++; }
static void removez(Win *w) { int i = zi(w); if (i >= 0) memmove(z + i, z + i + 1, (--nz - i) * sizeof *z); }
static void totop(Win *w) { /* top of its band: topmost windows stay above the others */
  removez(w); int i = 0;
  if (!(w->exstyle & WS_EX_TOPMOST)) while (i < nz && (z[i]->exstyle & WS_EX_TOPMOST)) i++;
  insertz(w, i);
}
static void barremove(H h) { for (int i = 0; i < ntask; i++) if (taskbar[i] == h) { memmove(taskbar + i, taskbar + i + 1, (--ntask - i) * sizeof *taskbar); return; } }
static void baradd(H h) { barremove(h); if (ntask < MAXW) taskbar[ntask++] = h; }

static void readwindows(void) {
  char path[1100]; snprintf(path, sizeof path, "%s/windows", dir);
  FILE *f = fopen(path, "r"); if (!f) return;
  char line[4096];
  while (fgets(line, sizeof line, f) && nz < MAXW) {
    line[strcspn(line, "\r\n")] = 0;
    if (!*line || *line == '#') continue;
    int f; Win *w = parsewin(line, &f);
    if (w) { z[nz++] = w; if (onbar(w)) baradd(w->h); if (f) fg = w->h; }
  }
  fclose(f);
}
static void flags(Win *w, char *o) {
  if (w->vis) *o++ = 'v';
  if (w->min) *o++ = 'i';
  if (w->max) *o++ = 'z';
  if (w->h == fg) *o++ = 'f';
  if (w->pinned) *o++ = 'p';
  if (w->hung) *o++ = 'h';
  if (w->flash) *o++ = 'w';
  *o = 0;
}
static const char *appid(Win *w) {
  for (int i = 0; i < w->nps; i++)
    if (is(&w->ps[i].fmt, "9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3") && w->ps[i].pid == 5 && w->ps[i].str) return w->ps[i].str;
  return "";
}
/* Taskbar buttons, as UI Automation reads them: each taskbar window (class Shell_TrayWnd or
 * Shell_SecondaryTrayWnd) has a child window per button, one per app id (for a window without one:
 * its process image) among the taskbar list's visible, non-tool windows on the current desktop, in
 * list order. Records are kept for good, so the AutomationId strings they point at stay valid. */
#define BTN0 ((H)0x80000000)
static Win *btns[256]; static int nbtns;
static Win *btn(H h) { intptr_t i = h - BTN0; return h >= BTN0 && i < nbtns && btns[i]->vis ? btns[i] : NULL; }
static Win *known(H h) { Win *w = find(h); return w ? w : btn(h); }
static int istray(Win *w) { return w && (!strcmp(w->cls, "Shell_TrayWnd") || !strcmp(w->cls, "Shell_SecondaryTrayWnd")); }
static const char *barid(Win *w) { return *appid(w) ? appid(w) : w->path; }
static Win *listed(int i) { Win *w = find(taskbar[i]); return w && onbar(w) && ondesk(w) ? w : NULL; }
static int buttons(Win *tray, H *list) { /* the tray's buttons now, in order */
  int n = 0;
  for (int k = 0; k < nbtns; k++) if (btns[k]->parent == tray->h) btns[k]->vis = 0;
  for (int i = 0; i < ntask; i++) {
    Win *w = listed(i), *o, *b = NULL; int first = 1, count = 0;
    for (int j = 0; w && j < ntask; j++) if ((o = listed(j)) && !strcmp(barid(o), barid(w))) { first &= j >= i; count++; }
    if (!w || !first) continue;
    for (int k = 0; k < nbtns && !b; k++) if (btns[k]->parent == tray->h && !strcmp(btns[k]->path, barid(w))) b = btns[k];
    if (!b && nbtns < 256) {
      char id[600]; b = btns[nbtns] = calloc(1, sizeof *b); b->h = BTN0 + nbtns++; b->parent = tray->h; b->style = WS_CHILD;
      snprintf(b->path, sizeof b->path, "%s", barid(w)); snprintf(b->cls, sizeof b->cls, "Taskbar.TaskListButtonAutomationPeer");
      snprintf(id, sizeof id, "Appid: %s", b->path); b->props[0] = (Prop){"AutomationId", (H)(intptr_t)dup16(id)}; b->nprops = 1;
    }
    if (!b) continue;
    b->vis = 1; snprintf(b->title, sizeof b->title, "%.480s - %d running window%s", w->title, count, count == 1 ? "" : "s");
    list[n++] = b->h;
  }
  return n;
}
/* The registry's VirtualDesktops key, as Windows keeps it (CurrentVirtualDesktop and VirtualDesktopIDs,
   16-byte desktop ids), in the file where Mono's registry reads it for HKEY_CURRENT_USER. A desktop
   exists once a window or a switch has named it. */
static void base64(const unsigned char *in, int n, char *out) {
  static const char *digits = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
  for (int i = 0; i < n; i += 3) {
    unsigned v = in[i] << 16 | (i + 1 < n ? in[i + 1] << 8 : 0) | (i + 2 < n ? in[i + 2] : 0);
    *out++ = digits[v >> 18 & 63]; *out++ = digits[v >> 12 & 63];
    *out++ = i + 1 < n ? digits[v >> 6 & 63] : '='; *out++ = i + 2 < n ? digits[v & 63] : '=';
  }
  *out = 0;
}
static void writedesktops(void) {
  static int ndesks, lastcur = -1;
  int n = ndesks > curdesk ? ndesks : curdesk + 1;
  for (int i = 0; i < nz; i++) if (z[i]->desk >= n && z[i]->desk < 64) n = z[i]->desk + 1;
  const char *home = getenv("HOME");
  if ((n == ndesks && curdesk == lastcur) || curdesk >= 64 || !home || !*home) return;
  ndesks = n; lastcur = curdesk;
  char path[1200], tmp[1300], cur[32], ids[4 * 16 * 64 / 3 + 8];
  int len = snprintf(path, sizeof path, "%s/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/explorer/virtualdesktops", home);
  for (int i = 1; i <= len; i++) if (path[i] == '/' || !path[i]) { char c = path[i]; path[i] = 0; mkdir(path, 0755); path[i] = c; }
  GUID all[64]; for (int i = 0; i < n; i++) all[i] = deskguid(i);
  base64((unsigned char *)&all[curdesk], 16, cur); base64((unsigned char *)all, 16 * n, ids);
  snprintf(tmp, sizeof tmp, "%s/values.xml.tmp", path);
  FILE *f = fopen(tmp, "w"); if (!f) return;
  fprintf(f, "<values>\n<value name=\"CurrentVirtualDesktop\"\ntype=\"bytearray\">%s</value>\n"
             "<value name=\"VirtualDesktopIDs\"\ntype=\"bytearray\">%s</value>\n</values>\n", cur, ids);
  fclose(f); snprintf(path + len, sizeof path - len, "/values.xml"); rename(tmp, path);
}
static void writestate(void) {
  if (!*dir) return;
  char tmp[1100], path[1100]; snprintf(tmp, sizeof tmp, "%s/state.tmp", dir); snprintf(path, sizeof path, "%s/state", dir);
  FILE *f = fopen(tmp, "w"); if (!f) return;
  fprintf(f, "desktop\t%d\nforeground\t0x%llx\n", curdesk, (long long)fg);
  for (int i = 0; i < nz; i++) {
    Win *w = z[i]; char fl[16]; flags(w, fl); RECT r = w->min ? w->normal : w->r;
    fprintf(f, "window\t0x%llx\t%u\t%u\t%d,%d,%d,%d\t0x%x\t0x%x\t%s\t%d\t%s\t%s\t%s\t%s\n", (long long)w->h, w->pid, w->tid,
            r.l, r.t, r.r - r.l, r.b - r.t, w->style, w->exstyle, *fl ? fl : "-", w->desk, w->cls, w->path, *appid(w) ? appid(w) : "-", w->title);
  }
  fprintf(f, "taskbar");
  for (int i = 0; i < ntask; i++) fprintf(f, "\t0x%llx", (long long)taskbar[i]);
  fprintf(f, "\ntaskbar-active\t0x%llx\nwallpaper\t%s\nthumbnail\t0x%llx\n", (long long)taskActive, wallpaper, (long long)thumbsrc);
  for (int t = 0; t < nz; t++) {
    H b[MAXW]; int n = istray(z[t]) ? buttons(z[t], b) : 0;
    for (int i = 0; i < n; i++) fprintf(f, "button\t0x%llx\t0x%llx\t%s\t%s\n", (long long)z[t]->h, (long long)b[i], btn(b[i])->path, btn(b[i])->title);
  }
  fclose(f); rename(tmp, path);
  writedesktops();
}

/* ---- the desktop's own behaviour ------------------------------------------------------------ */
static void switchdesk(int n);
static Win *nextactive(Win *except) {
  for (int i = 0; i < nz; i++) if (z[i] != except && z[i]->vis && !z[i]->min && ondesk(z[i])) return z[i];
  return NULL;
}
static void setfg(H h) {
  if (fg == h) return;
  fg = h; Win *w = find(h);
  if (w) { raise_ev(3, w); shellmsg(4, h); }
}
static void activate(Win *w) {
  if (!ondesk(w)) switchdesk(w->desk);
  totop(w); setfg(w->h);
}
static void leavefg(Win *w) { if (fg == w->h) { Win *n = nextactive(w); fg = 0; if (n) setfg(n->h); } }
/* The window goes to desktop d, as in Task View: cloaked there, or uncloaked when d is the current desktop; the foreground moves on. */
static void todesk(Win *w, int d) { w->desk = d; if (!w->pinned) raise_ev(w->desk == curdesk ? 0x8018 : 0x8017, w); if (!ondesk(w)) leavefg(w); }
static void showcmd(Win *w, int cmd) {
  RECT before = w->r; int wasmin = w->min, wasvis = w->vis;
  switch (cmd) {
    case 0: w->vis = 0; break;                                        /* SW_HIDE */
    case 2: case 6: case 7: case 11: w->vis = 1; w->min = 1; break;   /* minimize */
    case 3: w->vis = 1; w->min = 0; w->max = 1; break;                /* SW_SHOWMAXIMIZED */
    case 1: case 4: case 9: w->vis = 1; w->min = 0; if (cmd != 9 || !wasmin) w->max = 0; break; /* restore */
    case 5: case 8: case 10: w->vis = 1; break;                       /* show as it is */
  }
  if (w->min) w->r = (RECT){-32000, -32000, -32000 + 160, -32000 + 28};
  else if (w->max) screen(&w->r);
  else w->r = w->normal;
  if (wasvis != w->vis) { raise_ev(w->vis ? 0x8002 : 0x8003, w); if (w->vis && onbar(w)) baradd(w->h); }
  if (!wasmin && w->min) raise_ev(0x16, w);
  if (wasmin && !w->min) raise_ev(0x17, w);
  if (rectchg(before, w->r)) raise_ev(0x800B, w);
  if (!w->vis || w->min) leavefg(w);
  else if (cmd == 1 || cmd == 3 || cmd == 9 || (cmd == 5 && ondesk(w))) activate(w);  /* SW_SHOW switches no desktop */
}
static void destroy(Win *w) {
  if (w->vis) raise_ev(0x8003, w);
  raise_ev(0x8001, w); shellmsg(2, w->h);
  removez(w); barremove(w->h); leavefg(w);
  for (int i = 0; i < w->nps; i++) free(w->ps[i].str);
  free(w);
}
static void switchdesk(int n) {
  if (n == curdesk) return;
  int old = curdesk; curdesk = n;
  for (int i = 0; i < nz; i++) {
    Win *w = z[i]; if (w->pinned) continue;
    if (w->desk == old) raise_ev(0x8017, w);
    else if (w->desk == n) raise_ev(0x8018, w);
  }
  Win *f = find(fg);
  if (!f || !ondesk(f)) { Win *nw = nextactive(NULL); fg = 0; if (nw) setfg(nw->h); }
}
static void opened(Win *w, int wantfg) {
  Win *old = find(w->h); if (old) destroy(old);
  insertz(w, 0); totop(w);
  raise_ev(0x8000, w);
  if (w->vis) { raise_ev(0x8002, w); if (onbar(w)) { baradd(w->h); shellmsg(1, w->h); } }
  if (wantfg && w->vis && !w->min) activate(w);
}
/* The monitor's DPI. A change gives each of the program's top-level windows WM_DPICHANGED: the DPI
   in both words of wParam, lParam the window's rectangle with its size scaled to the new DPI (kept
   below 2 GB, as a ClientMessage carries 32 bits a field). */
static uint32_t dpi = 96;
static RECT *dpirects;
static void setdpi(int to) {
  if (to <= 0 || (uint32_t)to == dpi) return;
  uint32_t from = dpi; dpi = to;
  if (!xopen()) return;
  if (!dpirects) dpirects = mmap(NULL, MAXW * sizeof *dpirects, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
  H list[MAXW]; int n = dpirects == MAP_FAILED ? 0 : xtops(list);
  for (int i = 0; i < n; i++) {
    RECT r; if (!xrect(list[i], &r)) continue;
    dpirects[i] = (RECT){r.l, r.t, r.l + (r.r - r.l) * to / (int)from, r.t + (r.b - r.t) * to / (int)from};
    xpost(list[i], 0x02E0, to | to << 16, (intptr_t)&dpirects[i]);
  }
  XFlush(dpy);
}
static H shellhooks[64]; static int nshell;
static void control(char *line) {
  char *p = line, *cmd = field(&p), *a;
  if (cmd && !strcmp(cmd, "quit") && xopen()) { /* WM_QUIT to the program's shell hook window (not to other programs' windows): its message loop ends */
    for (int i = 0; i < nshell; i++) xpost(shellhooks[i], 0x0012, 0, 0);
    XFlush(dpy); return;
  }
  if (!cmd || !*cmd || *cmd == '#' || !p) return;
  if (!strcmp(cmd, "open")) { int f; Win *w = parsewin(p, &f); if (w) opened(w, f); return; }
  a = field(&p);
  if (!strcmp(cmd, "desktop")) { switchdesk(atoi(a)); return; }
  if (!strcmp(cmd, "dpi")) { setdpi(atoi(a)); return; }
  Win *w = find(strtoll(a, NULL, 0));
  if (!w) return;
  if (!strcmp(cmd, "close")) destroy(w);
  else if (!strcmp(cmd, "todesktop") && p) todesk(w, atoi(p));
  else if (!strcmp(cmd, "title")) { snprintf(w->title, sizeof w->title, "%s", p ? p : ""); raise_ev(0x800C, w); if (onbar(w)) shellmsg(6, w->h); }
  else if (!strcmp(cmd, "activate")) { if (w->min) showcmd(w, 9); else activate(w); }
  else if (!strcmp(cmd, "move") && p) {
    int x, y, cx, cy;
    if (sscanf(p, "%d,%d,%d,%d", &x, &y, &cx, &cy) == 4) {
      w->normal = (RECT){x, y, x + cx, y + cy};
      if (!w->min) { RECT b = w->r; w->r = w->normal; w->max = 0; if (rectchg(b, w->r)) raise_ev(0x800B, w); }
    }
  }
  else if (!strcmp(cmd, "minimize")) showcmd(w, 6);
  else if (!strcmp(cmd, "restore")) showcmd(w, 9);
  else if (!strcmp(cmd, "maximize")) showcmd(w, 3);
}

/* ---- hooks and per-thread queues ------------------------------------------------------------ */
typedef void (*WINEVENTPROC)(H hook, uint32_t ev, H hwnd, intptr_t obj, intptr_t child, uint32_t tid, uint32_t time);
typedef struct { int used; uint32_t min, max, pid, tid, flags, owner; WINEVENTPROC proc; } Hook;
static Hook hooks[256];
typedef struct Item { struct Item *next; int isev; MSG m; WINEVENTPROC proc; H hook; uint32_t ev, etid; } Item;
typedef struct Q { struct Q *next; uint32_t tid; Item *head, *tail; pthread_cond_t cv; } Q;
static Q *queues;
static Q *queue(uint32_t tid) {
  for (Q *q = queues; q; q = q->next) if (q->tid == tid) return q;
  Q *q = calloc(1, sizeof *q); q->tid = tid; pthread_cond_init(&q->cv, NULL); q->next = queues; queues = q;
  return q;
}
static void push(Q *q, Item *it) { if (q->tail) q->tail->next = it; else q->head = it; q->tail = it; pthread_cond_broadcast(&q->cv); }
static void raise_ev(uint32_t ev, Win *w) {
  for (int i = 0; i < 256; i++) {
    Hook *k = &hooks[i];
    if (!k->used || ev < k->min || ev > k->max || (k->pid && k->pid != w->pid) || (k->tid && k->tid != w->tid)) continue;
    if ((k->flags & 2) && w->pid == (uint32_t)getpid()) continue;           /* WINEVENT_SKIPOWNPROCESS */
    Item *it = calloc(1, sizeof *it);
    it->isev = 1; it->proc = k->proc; it->hook = i + 1; it->ev = ev; it->m.hwnd = w->h; it->etid = w->tid; it->m.time = now_ms();
    push(queue(k->owner), it);
  }
}
static uint32_t shellmsgid(void);
static void shellmsg(int code, H h) {
  if (!nshell || !xopen()) return;
  uint32_t m = shellmsgid();
  for (int i = 0; i < nshell; i++) xpost(shellhooks[i], m, code, h);
  XFlush(dpy);
}
/* Runs the thread's pending WinEvent callbacks, then takes a message; NULL if none. Locked. */
static Item *take(Q *q, H hwnd, uint32_t lo, uint32_t hi, int remove) {
  for (Item *it; (it = q->head) && it->isev;) {
    q->head = it->next; if (!q->head) q->tail = NULL;
    UNLOCK; it->proc(it->hook, it->ev, it->m.hwnd, 0, 0, it->etid, it->m.time); LOCK;
    free(it);
  }
  for (Item **pp = &q->head, *prev = NULL; *pp; prev = *pp, pp = &(*pp)->next) {
    Item *it = *pp;
    if (it->isev) continue;
    if (hwnd && it->m.hwnd != hwnd) continue;
    if ((lo || hi) && (it->m.message < lo || it->m.message > hi)) continue;
    if (remove) { *pp = it->next; if (q->tail == it) q->tail = prev; }
    return it;
  }
  return NULL;
}
static void ensure(void);
static void postq(uint32_t tid, H h, uint32_t msg, intptr_t wp, intptr_t lp) {
  Item *it = calloc(1, sizeof *it);
  it->m = (MSG){h, msg, wp, lp, now_ms(), 0, 0, 0};
  push(queue(tid), it);
}
/* Mono waits at exit for background threads to come back from native code: an idle GetMessage
 * returns WM_NULL (which every message loop ignores) every 100 ms, and MsgWaitForMultipleObjects
 * wakes as often, so that a pumping thread can be stopped. */
static int idle(Q *q) {
  struct timespec t; clock_gettime(CLOCK_REALTIME, &t);
  t.tv_nsec += 100000000; if (t.tv_nsec >= 1000000000) { t.tv_sec++; t.tv_nsec -= 1000000000; }
  return pthread_cond_timedwait(&q->cv, &mu, &t) != 0;
}
API int GetMessageW(MSG *m, H hwnd, uint32_t lo, uint32_t hi) {
  ensure(); LOCK; Q *q = queue(tid_self()); Item *it;
  while (!(it = take(q, hwnd, lo, hi, 1)))
    if (idle(q) && !(it = take(q, hwnd, lo, hi, 1))) { *m = (MSG){0, 0, 0, 0, now_ms(), 0, 0, 0}; UNLOCK; return 1; }
  *m = it->m; free(it); UNLOCK;
  return m->message != 0x12;  /* WM_QUIT */
}
API BOOL PeekMessageW(MSG *m, H hwnd, uint32_t lo, uint32_t hi, uint32_t flags) {
  ensure(); LOCK; Q *q = queue(tid_self()); Item *it = take(q, hwnd, lo, hi, flags & 1);
  if (it) { *m = it->m; if (flags & 1) free(it); }
  UNLOCK; return it != NULL;
}
API BOOL PostThreadMessageW(uint32_t tid, uint32_t msg, intptr_t wp, intptr_t lp) { LOCK; postq(tid, 0, msg, wp, lp); UNLOCK; return 1; }
API BOOL TranslateMessage(const MSG *m) { (void)m; return 0; }
API intptr_t DispatchMessageW(const MSG *m) { (void)m; return 0; }
API uint32_t MsgWaitForMultipleObjects(uint32_t n, H *handles, BOOL all, uint32_t ms, uint32_t mask);
API H SetWinEventHook(uint32_t min, uint32_t max, H hmod, WINEVENTPROC proc, uint32_t pid, uint32_t tid, uint32_t flags) {
  (void)hmod; ensure(); LOCK;
  for (int i = 0; i < 256; i++)
    if (!hooks[i].used) { hooks[i] = (Hook){1, min, max, pid, tid, flags, tid_self(), proc}; UNLOCK; return i + 1; }
  UNLOCK; return 0;
}
API BOOL UnhookWinEvent(H hook) {
  LOCK; int ok = hook > 0 && hook <= 256 && hooks[hook - 1].used;
  if (ok) hooks[hook - 1].used = 0;
  for (Q *q = queues; q; q = q->next)  /* drop deliveries still queued for it */
    for (Item **pp = &q->head, *prev = NULL; *pp;) {
      Item *it = *pp;
      if (it->isev && it->hook == hook) { *pp = it->next; if (q->tail == it) q->tail = prev; free(it); }
      else { prev = it; pp = &it->next; }
    }
  UNLOCK; return ok;
}
static char msgnames[256][128]; static int nmsgnames;
API uint32_t RegisterWindowMessageW(const WCHAR *name) {
  char s[128]; to8(name, s, sizeof s); LOCK;
  int i = 0; while (i < nmsgnames && strcasecmp(msgnames[i], s)) i++;
  if (i == nmsgnames && nmsgnames < 256) snprintf(msgnames[nmsgnames++], 128, "%s", s);
  UNLOCK; return 0xC000 + i;
}
static uint32_t shellmsgid(void) { static const WCHAR n[] = {'S','H','E','L','L','H','O','O','K',0}; return RegisterWindowMessageW(n); }
API BOOL RegisterShellHookWindow(H h) { LOCK; int ok = nshell < 64 && isx(h); if (ok) shellhooks[nshell++] = h; UNLOCK; return ok; }

/* ---- the control watcher and hot keys ------------------------------------------------------- */
typedef struct { H hwnd; int id; uint32_t mods, vk; KeyCode code; unsigned xmods; } HotKey;
static HotKey hot[64]; static int nhot;
static void *watch(void *arg) {
  (void)arg; char path[1100]; snprintf(path, sizeof path, "%s/control", dir);
  long off = 0; char buf[8192]; size_t have = 0;
  for (;;) {
    FILE *f = fopen(path, "r");
    if (f) {
      fseek(f, off, SEEK_SET);
      size_t n = fread(buf + have, 1, sizeof buf - 1 - have, f); fclose(f);
      off += n; have += n; buf[have] = 0;
      char *start = buf, *nl; int changed = 0;
      while ((nl = strchr(start, '\n'))) { *nl = 0; if (nl > start && nl[-1] == '\r') nl[-1] = 0; LOCK; control(start); UNLOCK; changed = 1; start = nl + 1; }
      have -= start - buf; memmove(buf, start, have);
      if (changed) { LOCK; writestate(); UNLOCK; }
    }
    LOCK;
    while (dpy && XPending(dpy)) {
      XEvent e; XNextEvent(dpy, &e);
      if (e.type != KeyPress) continue;
      for (int i = 0; i < nhot; i++)
        if (hot[i].code == e.xkey.keycode && hot[i].xmods == (e.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)))
          xpost(hot[i].hwnd, 0x0312, hot[i].id, (intptr_t)(hot[i].vk << 16 | (hot[i].mods & 15)));
      XFlush(dpy);
    }
    UNLOCK;
    usleep(20000);
  }
  return NULL;
}
static void ensure(void) {
  if (loaded) return;
  LOCK;
  const char *d = getenv("WIN32_STANDIN_DIR");
  if (!loaded && d && *d) {
    loaded = 1; snprintf(dir, sizeof dir, "%s", d);
    readwindows(); writestate();
    pthread_t t; pthread_create(&t, NULL, watch, NULL); pthread_detach(t);
  }
  UNLOCK;
}
static KeySym vksym(uint32_t vk) {
  if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
  if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
  if (vk >= 0x70 && vk <= 0x7B) return XK_F1 + (vk - 0x70);
  if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
  switch (vk) {
    case 0x08: return XK_BackSpace; case 0x09: return XK_Tab; case 0x0D: return XK_Return; case 0x1B: return XK_Escape;
    case 0x20: return XK_space; case 0x21: return XK_Prior; case 0x22: return XK_Next; case 0x23: return XK_End; case 0x24: return XK_Home;
    case 0x25: return XK_Left; case 0x26: return XK_Up; case 0x27: return XK_Right; case 0x28: return XK_Down;
    case 0x2D: return XK_Insert; case 0x2E: return XK_Delete; case 0x10: case 0xA0: return XK_Shift_L; case 0xA1: return XK_Shift_R;
    case 0x11: case 0xA2: return XK_Control_L; case 0xA3: return XK_Control_R; case 0x12: case 0xA4: return XK_Alt_L; case 0xA5: return XK_Alt_R;
    case 0x5B: return XK_Super_L; case 0x5C: return XK_Super_R; case 0xC0: return XK_grave;
  }
  return NoSymbol;
}
API BOOL RegisterHotKey(H hwnd, int id, uint32_t mods, uint32_t vk) {
  LOCK; int ok = 0;
  if (xopen() && nhot < 64) {
    KeyCode code = XKeysymToKeycode(dpy, vksym(vk));
    unsigned xm = (mods & 1 ? Mod1Mask : 0) | (mods & 2 ? ControlMask : 0) | (mods & 4 ? ShiftMask : 0) | (mods & 8 ? Mod4Mask : 0);
    if (code) {
      xbegin();
      for (unsigned extra = 0; extra < 4; extra++)  /* also with Caps Lock / Num Lock on */
        XGrabKey(dpy, code, xm | (extra & 1 ? LockMask : 0) | (extra & 2 ? Mod2Mask : 0), DefaultRootWindow(dpy), True, GrabModeAsync, GrabModeAsync);
      ok = xend();
      if (ok) hot[nhot++] = (HotKey){hwnd, id, mods, vk, code, xm};
    }
  }
  UNLOCK; return ok;
}
API BOOL UnregisterHotKey(H hwnd, int id) {
  LOCK;
  for (int i = 0; i < nhot; i++)
    if (hot[i].hwnd == hwnd && hot[i].id == id) {
      xbegin();
      for (unsigned extra = 0; extra < 4; extra++)
        XUngrabKey(dpy, hot[i].code, hot[i].xmods | (extra & 1 ? LockMask : 0) | (extra & 2 ? Mod2Mask : 0), DefaultRootWindow(dpy));
      xend(); hot[i] = hot[--nhot]; UNLOCK; return 1;
    }
  UNLOCK; return 0;
}

/* ---- user32: windows ------------------------------------------------------------------------ */
typedef BOOL (*ENUMPROC)(H h, intptr_t lp);
API BOOL IsWindow(H h) { ensure(); LOCK; int ok = known(h) || isx(h); UNLOCK; return ok; }
API BOOL IsWindowVisible(H h) { ensure(); LOCK; Win *w = known(h); int v = w ? w->vis : isx(h) && xviewable(h); UNLOCK; return v; }
API BOOL IsIconic(H h) { LOCK; Win *w = find(h); int v = w && w->min; UNLOCK; return v; }
API BOOL IsZoomed(H h) { LOCK; Win *w = find(h); int v = w && w->max; UNLOCK; return v; }
API BOOL IsHungAppWindow(H h) { LOCK; Win *w = find(h); int v = w && w->hung; UNLOCK; return v; }
API BOOL EnumWindows(ENUMPROC proc, intptr_t lp) {
  ensure(); H list[2 * MAXW]; int n = 0; LOCK;
  if (xopen()) n = xtops(list); /* the program's own top-level windows first */
  for (int i = 0; i < nz; i++) list[n++] = z[i]->h;
  UNLOCK;
  for (int i = 0; i < n; i++) if (!proc(list[i], lp)) return 0;
  return 1;
}
static int xchildren(Window w, H *list, int n) { /* Mono handles below an own window, depth first */
  Window root, parent, *kids = NULL; unsigned k = 0;
  xbegin(); int ok = XQueryTree(dpy, w, &root, &parent, &kids, &k); ok = xend() && ok;
  for (unsigned i = 0; ok && i < k && n < MAXW; i++) {
    Window r2, p2, *inner = NULL; unsigned k2 = 0;
    xbegin(); int ok2 = XQueryTree(dpy, kids[i], &r2, &p2, &inner, &k2); ok2 = xend() && ok2;
    if (ok2 && k2 >= 1) { list[n++] = inner[0]; n = xchildren(inner[0], list, n); }
    if (inner) XFree(inner);
  }
  if (kids) XFree(kids);
  return n;
}
API BOOL EnumChildWindows(H parent, ENUMPROC proc, intptr_t lp) {
  H list[MAXW]; int n = 0; LOCK;
  if (isx(parent)) n = xchildren((Window)parent, list, 0);
  else if (istray(find(parent))) n = buttons(find(parent), list);
  UNLOCK;
  for (int i = 0; i < n; i++) if (!proc(list[i], lp)) break;
  return n > 0;
}
API BOOL GetWindowRect(H h, RECT *r) {
  ensure(); LOCK; Win *w = find(h); int ok = w != NULL;
  if (w) *r = w->r; else ok = isx(h) && xrect(h, r);
  UNLOCK; return ok;
}
static RECT client(Win *w) { /* client area of a table window, in screen coordinates */
  int f = w->style & (WS_THICKFRAME | WS_CAPTION) ? FRAME : 0, c = w->style & WS_CAPTION ? CAPTION - FRAME : 0;
  RECT r = {w->r.l + f, w->r.t + f + c, w->r.r - f, w->r.b - f};
  if (r.r < r.l) r.r = r.l;
  if (r.b < r.t) r.b = r.t;
  return r;
}
static int mapxy(H h, POINT *p, int sign) {
  Win *w = find(h);
  if (w) { RECT c = client(w); p->x += sign * c.l; p->y += sign * c.t; return 1; }
  if (!isx(h)) return 0;
  Window child, a = sign > 0 ? (Window)h : DefaultRootWindow(dpy), b = sign > 0 ? DefaultRootWindow(dpy) : (Window)h;
  int x, y; xbegin(); int ok = XTranslateCoordinates(dpy, a, b, p->x, p->y, &x, &y, &child); ok = xend() && ok;
  if (ok) *p = (POINT){x, y};
  return ok;
}
API BOOL ClientToScreen(H h, POINT *p) { LOCK; int ok = mapxy(h, p, 1); UNLOCK; return ok; }
API int GetWindowTextW(H h, WCHAR *buf, int n) {
  char t[512] = ""; LOCK; Win *w = known(h);
  if (w) snprintf(t, sizeof t, "%s", w->title);
  else if (isx(h)) { char *name = NULL; xbegin(); XFetchName(dpy, xwhole(h), &name); xend(); if (name) { snprintf(t, sizeof t, "%s", name); XFree(name); } }
  UNLOCK; return n > 0 ? to16(t, buf, n) : 0;
}
API int GetWindowTextLengthW(H h) { WCHAR b[1024]; return GetWindowTextW(h, b, 1024); }
API int GetClassNameW(H h, WCHAR *buf, int n) {
  char t[256] = ""; LOCK; Win *w = known(h);
  if (w) snprintf(t, sizeof t, "%s", w->cls);
  else if (isx(h)) { XClassHint c = {0}; xbegin(); XGetClassHint(dpy, xwhole(h), &c); xend(); if (c.res_class) snprintf(t, sizeof t, "%s", c.res_class); if (c.res_name) XFree(c.res_name); if (c.res_class) XFree(c.res_class); }
  UNLOCK; return n > 0 ? to16(t, buf, n) : 0;
}
static uint32_t style(Win *w) { return (w->style & ~(WS_VISIBLE | WS_MINIMIZE | WS_MAXIMIZE)) | (w->vis ? WS_VISIBLE : 0) | (w->min ? WS_MINIMIZE : 0) | (w->max ? WS_MAXIMIZE : 0); }
API intptr_t GetWindowLongPtrW(H h, int idx) {
  LOCK; intptr_t v = 0; Win *w = known(h);
  if (!w && isx(h)) {
    w = sidefor(h);
    w->vis = xviewable(h); w->style = (w->style & ~WS_CHILD) | (xtop(h) ? 0 : WS_CHILD);
  }
  if (w && idx == -16) v = (int32_t)style(w);
  else if (w && idx == -20) v = (int32_t)w->exstyle;
  UNLOCK; return v;
}
API int32_t GetWindowLongW(H h, int idx) { return (int32_t)GetWindowLongPtrW(h, idx); }
API intptr_t GetClassLongPtrW(H h, int idx) { (void)h; (void)idx; return 0; } /* no class icons here */
API uint32_t GetWindowThreadProcessId(H h, uint32_t *pid) {
  ensure(); LOCK; Win *w = find(h); uint32_t tid = 0, p = 0;
  if (w) { tid = w->tid; p = w->pid; } else if (isx(h)) { tid = p = getpid(); }
  UNLOCK; if (pid) *pid = p; return tid;
}
API H GetForegroundWindow(void) { ensure(); return fg; }
API BOOL SetForegroundWindow(H h) {
  ensure(); LOCK; Win *w = find(h); int ok = 1;
  if (w) activate(w);
  else if ((ok = isx(h))) { xbegin(); XRaiseWindow(dpy, xwhole(h)); xend(); fg = h; }
  if (w) writestate();
  UNLOCK; return ok;
}
API BOOL AttachThreadInput(uint32_t a, uint32_t b, BOOL on) { (void)a; (void)b; (void)on; return 1; }
API H GetCapture(void) { return capture; }
API H SetCapture(H h) { H old = capture; capture = h; return old; }
API BOOL ReleaseCapture(void) { capture = 0; return 1; }
typedef struct { uint32_t cb, flags; H active, focus, capture, menuowner, movesize, caret; RECT rc; } GUITHREADINFO;
API BOOL GetGUIThreadInfo(uint32_t tid, GUITHREADINFO *g) {
  LOCK; Win *w = find(fg);
  uint32_t cb = g->cb; memset(g, 0, sizeof *g); g->cb = cb;
  if (!tid || (w ? w->tid == tid : fg && tid == (uint32_t)getpid())) { g->active = g->focus = fg; g->capture = capture; }
  UNLOCK; return 1;
}
API BOOL ShowWindow(H h, int cmd) {
  ensure(); LOCK; Win *w = find(h); int was = 0;
  if (w) { was = w->vis; showcmd(w, cmd); writestate(); }
  else if (isx(h)) { was = xviewable(h); xbegin(); if (cmd == 0) XUnmapWindow(dpy, xwhole(h)); else if (cmd != 2 && cmd != 6 && cmd != 7 && cmd != 11) XMapWindow(dpy, xwhole(h)); xend(); }
  UNLOCK; return was;
}
API BOOL ShowWindowAsync(H h, int cmd) { ShowWindow(h, cmd); return 1; }
API BOOL SetWindowPos(H h, H after, int x, int y, int cx, int cy, uint32_t flags) {
  ensure(); LOCK; Win *w = find(h); int ok = 1;
  if (w) {
    RECT before = w->r;
    RECT *t = w->min ? NULL : w->max ? &w->r : &w->normal;
    if (t && !(flags & 1)) { t->r = t->l + cx; t->b = t->t + cy; }
    if (t && !(flags & 2)) { int dx = x - t->l, dy = y - t->t; t->l += dx; t->r += dx; t->t += dy; t->b += dy; }
    if (!w->min && !w->max) w->r = w->normal;
    if (!(flags & 4)) {
      int i0 = zi(w);
      if (after == -1) { w->exstyle |= WS_EX_TOPMOST; totop(w); }
      else if (after == -2) { w->exstyle &= ~WS_EX_TOPMOST; totop(w); }
      else if (after == 0) totop(w);
      else if (after == 1) { removez(w); insertz(w, nz); }
      else { Win *a = find(after); if (a && a != w) { removez(w); insertz(w, zi(a) + 1); } }
      if (zi(w) != i0) raise_ev(0x8004, w);
    }
    if ((flags & 0x40) && !w->vis) showcmd(w, 8);
    if ((flags & 0x80) && w->vis) showcmd(w, 0);
    if (rectchg(before, w->r)) raise_ev(0x800B, w);
    if (!(flags & 0x10) && w->vis && !w->min) setfg(w->h);
    writestate();
  } else if ((ok = isx(h))) {
    Window whole = xwhole(h); xbegin();
    if (!(flags & 2) && !(flags & 1)) XMoveResizeWindow(dpy, whole, x, y, cx > 0 ? cx : 1, cy > 0 ? cy : 1);
    else if (!(flags & 2)) XMoveWindow(dpy, whole, x, y);
    else if (!(flags & 1)) XResizeWindow(dpy, whole, cx > 0 ? cx : 1, cy > 0 ? cy : 1);
    if (!(flags & 4) && (after == 0 || after == -1)) XRaiseWindow(dpy, whole);
    if (!(flags & 4) && after == 1) XLowerWindow(dpy, whole);
    if (flags & 0x40) XMapWindow(dpy, whole);
    if (flags & 0x80) XUnmapWindow(dpy, whole);
    ok = xend();
  }
  UNLOCK; return ok;
}
typedef struct { uint32_t length, flags, showCmd; POINT minpos, maxpos; RECT normal; } WINDOWPLACEMENT;
API BOOL GetWindowPlacement(H h, WINDOWPLACEMENT *p) {
  LOCK; Win *w = find(h); RECT r; int ok = 1;
  if (w) { p->flags = 0; p->showCmd = w->min ? 2 : w->max ? 3 : w->vis ? 1 : 0; p->normal = w->normal; }
  else if ((ok = isx(h) && xrect(h, &r))) { p->flags = 0; p->showCmd = xviewable(h) ? 1 : 0; p->normal = r; }
  if (ok) { p->minpos = (POINT){-1, -1}; p->maxpos = (POINT){-1, -1}; }
  UNLOCK; return ok;
}
API BOOL SetWindowPlacement(H h, const WINDOWPLACEMENT *p) {
  LOCK; Win *w = find(h); int ok = w != NULL;
  if (w) { w->normal = p->normal; if (!w->min && !w->max) w->r = w->normal; showcmd(w, (int)p->showCmd); writestate(); }
  else if (isx(h)) { RECT r = p->normal; UNLOCK; return SetWindowPos(h, 0, r.l, r.t, r.r - r.l, r.b - r.t, 0x14); }
  UNLOCK; return ok;
}
API H GetWindow(H h, uint32_t cmd) {
  LOCK; Win *w = find(h); H r = 0; int i = w ? zi(w) : -1;
  if (cmd == 0 && nz) r = z[0]->h;
  else if (cmd == 1 && nz) r = z[nz - 1]->h;
  else if (cmd == 2 && i >= 0 && i + 1 < nz) r = z[i + 1]->h;
  else if (cmd == 3 && i > 0) r = z[i - 1]->h;
  UNLOCK; return r;
}
API H GetDesktopWindow(void) { return xopen() ? (H)DefaultRootWindow(dpy) : 0; }
static int match(const char *have, const WCHAR *want) { char w8[512]; if (!want) return 1; to8(want, w8, sizeof w8); return !strcmp(have, w8); }
API H FindWindowExW(H parent, H after, const WCHAR *cls, const WCHAR *title) {
  ensure(); LOCK; H r = 0;
  if (!parent || parent == GetDesktopWindow()) {
    Win *a = find(after); int i = a ? zi(a) + 1 : 0;
    for (; i < nz && !r; i++) if (match(z[i]->cls, cls) && match(z[i]->title, title)) r = z[i]->h;
  }
  UNLOCK; return r;
}
/* Props */
API BOOL SetPropW(H h, const WCHAR *name, H v) {
  char n[64]; to8(name, n, sizeof n); LOCK; Win *w = any(h); int ok = w != NULL;
  if (w) {
    int i = 0; while (i < w->nprops && strcmp(w->props[i].name, n)) i++;
    if (i == w->nprops && i < 32) w->nprops++;
    if (i < 32) { snprintf(w->props[i].name, 64, "%s", n); w->props[i].v = v; } else ok = 0;
  }
  UNLOCK; return ok;
}
static H prop(H h, const WCHAR *name, int remove) {
  char n[64]; to8(name, n, sizeof n); LOCK; Win *w = any(h); H v = 0;
  for (int i = 0; w && i < w->nprops; i++)
    if (!strcmp(w->props[i].name, n)) { v = w->props[i].v; if (remove) w->props[i] = w->props[--w->nprops]; break; }
  UNLOCK; return v;
}
API H GetPropW(H h, const WCHAR *name) { return prop(h, name, 0); }
API H RemovePropW(H h, const WCHAR *name) { return prop(h, name, 1); }

/* Messages sent to other programs' windows get what their default window procedure answers. */
static intptr_t defproc(Win *w, uint32_t msg, intptr_t wp, intptr_t lp) {
  switch (msg) {
    case 0x0D: { WCHAR *b = (WCHAR *)lp; return wp > 0 && b ? to16(w->title, b, (int)wp) : 0; } /* WM_GETTEXT */
    case 0x0E: { WCHAR b[1024]; return to16(w->title, b, 1024); }                              /* WM_GETTEXTLENGTH */
    case 0x10: destroy(w); writestate(); return 0;                                              /* WM_CLOSE */
    case 0x112:                                                                                 /* WM_SYSCOMMAND */
      switch (wp & 0xFFF0) {
        case 0xF060: destroy(w); break;
        case 0xF020: showcmd(w, 6); break;
        case 0xF030: showcmd(w, 3); break;
        case 0xF120: showcmd(w, 9); break;
      }
      writestate(); return 0;
    case 0x84: {                                                                                /* WM_NCHITTEST */
      int x = (int16_t)(lp & 0xFFFF), y = (int16_t)(lp >> 16 & 0xFFFF); RECT r = w->r;
      if (x < r.l || x >= r.r || y < r.t || y >= r.b) return 0;
      int f = w->style & WS_THICKFRAME ? FRAME : 0;
      int left = x < r.l + f, right = x >= r.r - f, top = y < r.t + f, bottom = y >= r.b - f;
      if (top) return left ? 13 : right ? 14 : 12;
      if (bottom) return left ? 16 : right ? 17 : 15;
      if (left) return 10;
      if (right) return 11;
      if ((w->style & WS_CAPTION) == WS_CAPTION && y < r.t + CAPTION) {
        int bx = r.r - f - x;
        if (bx < 46) return 20;
        if (bx < 92 && (w->style & WS_MAXIMIZEBOX)) return 9;
        if (bx < 138 && (w->style & WS_MINIMIZEBOX)) return 8;
        if (x < r.l + f + 24) return 3;
        return 2;
      }
      return 1;
    }
    case 0x33F: {                                                                               /* WM_GETTITLEBARINFOEX */
      struct { uint32_t cb; RECT bar; uint32_t state[6]; RECT rc[6]; } *t = (void *)lp;
      if (!t || t->cb != sizeof *t) return 0;
      int f = w->style & WS_THICKFRAME ? FRAME : 0, boxes = w->style & (WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
      memset(&t->bar, 0, sizeof *t - 4);
      t->bar = (RECT){w->r.l + f, w->r.t + f, w->r.r - f, w->r.t + CAPTION};
      RECT b = {w->r.r - f - 46, w->r.t + f, w->r.r - f, w->r.t + CAPTION};  /* as WM_NCHITTEST: close, maximize, minimize */
      for (int i = 5; i >= 2; i--) if (i != 4) { t->rc[i] = b; b.l -= 46; b.r -= 46; }
      t->state[4] = 0x8000;                                                    /* help: hidden */
      if (!boxes) t->state[2] = t->state[3] = 0x8000;
      if (boxes && !(w->style & WS_MINIMIZEBOX)) t->state[2] = 1;              /* shown greyed (unavailable) */
      if (boxes && !(w->style & WS_MAXIMIZEBOX)) t->state[3] = 1;
      if ((w->style & WS_CAPTION) != WS_CAPTION || !w->vis) for (int i = 0; i < 6; i++) t->state[i] |= 0x8000;
      return 0;
    }
  }
  return 0;
}
static BOOL post(H h, uint32_t msg, intptr_t wp, intptr_t lp, intptr_t *result) {
  ensure(); LOCK; Win *w = find(h); int ok = 1; intptr_t r = 0;
  if (!h) postq(tid_self(), 0, msg, wp, lp);
  else if (w) r = defproc(w, msg, wp, lp);
  else if ((ok = isx(h))) { xpost(h, msg, wp, lp); XFlush(dpy); }
  UNLOCK; if (result) *result = r; return ok;
}
API BOOL PostMessageW(H h, uint32_t msg, intptr_t wp, intptr_t lp) { return post(h, msg, wp, lp, NULL); }
API intptr_t SendMessageW(H h, uint32_t msg, intptr_t wp, intptr_t lp) { intptr_t r = 0; post(h, msg, wp, lp, &r); return r; }
API intptr_t SendMessageTimeoutW(H h, uint32_t msg, intptr_t wp, intptr_t lp, uint32_t flags, uint32_t ms, intptr_t *result) {
  (void)flags; (void)ms; LOCK; Win *w = find(h); int hung = w && w->hung; UNLOCK;
  if (hung) { if (result) *result = 0; errno = 1460; return 0; } /* ERROR_TIMEOUT */
  return post(h, msg, wp, lp, result);
}
typedef struct { uint32_t cb; H h; uint32_t flags, count, timeout; } FLASHWINFO;
API BOOL FlashWindowEx(const FLASHWINFO *f) {
  LOCK; Win *w = find(f->h); int was = w && w->flash;
  if (w) { w->flash = f->flags != 0; writestate(); }
  UNLOCK; return was;
}
API BOOL PrintWindow(H h, void *hdc, uint32_t flags) { (void)hdc; (void)flags; return IsWindow(h); } /* no pixels here */
API BOOL DestroyIcon(void *icon) { (void)icon; return 1; } /* icons are Mono's own handles */
API BOOL SetLayeredWindowAttributes(H h, uint32_t key, uint8_t alpha, uint32_t flags) {
  (void)key; LOCK; Win *w = find(h); int ok = 1;
  if (w) { ok = (w->exstyle & 0x80000) != 0; if (ok && (flags & 2)) w->alpha = alpha; }
  else if ((ok = isx(h)) && (flags & 2)) {
    unsigned long v = (unsigned long)alpha * 0x01010101ul;
    xbegin(); XChangeProperty(dpy, xwhole(h), XInternAtom(dpy, "_NET_WM_WINDOW_OPACITY", False), XA_CARDINAL, 32, PropModeReplace, (unsigned char *)&v, 1); ok = xend();
  }
  UNLOCK; return ok;
}

/* ---- input ---------------------------------------------------------------------------------- */
static int pointer(POINT *p, unsigned *mask) {
  Window r, c; int rx, ry, wx, wy; unsigned m;
  if (!xopen() || !XQueryPointer(dpy, DefaultRootWindow(dpy), &r, &c, &rx, &ry, &wx, &wy, &m)) return 0;
  if (p) *p = (POINT){rx, ry};
  if (mask) *mask = m;
  return 1;
}
API BOOL GetCursorPos(POINT *p) { LOCK; int ok = pointer(p, NULL); UNLOCK; return ok; }
API BOOL IsWindowArranged(H h) { (void)h; return 0; } /* no snap layout arranges windows here */
API int16_t GetAsyncKeyState(int vk) {
  LOCK; int down = 0; unsigned m;
  if (vk >= 1 && vk <= 6 && vk != 3) { if (pointer(NULL, &m)) down = m & (vk == 1 ? Button1Mask : vk == 2 ? Button3Mask : vk == 4 ? Button2Mask : vk == 5 ? Button4Mask : Button5Mask); }
  else if (xopen()) {
    char keys[32]; XQueryKeymap(dpy, keys);
    KeySym s = vksym(vk); KeyCode c = s ? XKeysymToKeycode(dpy, s) : 0, c2 = 0;
    if (vk >= 0x10 && vk <= 0x12) c2 = XKeysymToKeycode(dpy, vk == 0x10 ? XK_Shift_R : vk == 0x11 ? XK_Control_R : XK_Alt_R);
    down = (c && (keys[c / 8] >> (c % 8) & 1)) || (c2 && (keys[c2 / 8] >> (c2 % 8) & 1));
  }
  UNLOCK; return down ? (int16_t)0x8000 : 0;
}

/* ---- monitors, metrics, DPI ----------------------------------------------------------------- */
static int touches(RECT a, RECT b) { return a.l < b.r && b.l < a.r && a.t < b.b && b.t < a.b; }
API H MonitorFromRect(const RECT *r, uint32_t flags) { RECT s; screen(&s); return touches(*r, s) || flags ? MONITOR : 0; }
API H MonitorFromPoint(POINT p, uint32_t flags) { RECT r = {p.x, p.y, p.x + 1, p.y + 1}; return MonitorFromRect(&r, flags); }
API H MonitorFromWindow(H h, uint32_t flags) { RECT r; return GetWindowRect(h, &r) ? MonitorFromRect(&r, flags) : flags ? MONITOR : 0; }
typedef struct { uint32_t cb; RECT mon, work; uint32_t flags; WCHAR device[32]; } MONITORINFOEXW;
API BOOL GetMonitorInfoW(H m, MONITORINFOEXW *i) {
  if (m != MONITOR) return 0;
  screen(&i->mon); i->work = i->mon; i->flags = 1;
  if (i->cb >= sizeof *i) to16("\\\\.\\DISPLAY1", i->device, 32);
  return 1;
}
API int GetSystemMetrics(int i) {
  RECT s; screen(&s);
  switch (i) {
    case 0: case 16: case 78: return s.r - s.l;     /* SM_CXSCREEN, SM_CXFULLSCREEN, SM_CXVIRTUALSCREEN */
    case 1: case 79: return s.b - s.t;
    case 17: return s.b - s.t - CAPTION + FRAME;
    case 4: return CAPTION - FRAME;                  /* SM_CYCAPTION */
    case 5: case 6: return 1;                        /* SM_CXBORDER */
    case 7: case 8: return 3;                        /* SM_CXFIXEDFRAME */
    case 32: case 33: case 92: return FRAME / 2;     /* SM_CXSIZEFRAME, SM_CXPADDEDBORDER */
    case 11: case 12: return 32;                     /* SM_CXICON */
    case 49: case 50: return 16;                     /* SM_CXSMICON */
    case 36: case 37: case 68: case 69: return 4;    /* SM_CXDOUBLECLK, SM_CXDRAG */
    case 30: case 31: return 36;                     /* SM_CXSIZE */
    case 80: return 1;                               /* SM_CMONITORS */
    case 81: return 1;                               /* SM_SAMEDISPLAYFORMAT */
    case 43: return 3;                               /* SM_CMOUSEBUTTONS */
  }
  return 0;
}
API int GetSystemMetricsForDpi(int i, uint32_t dpi) { return (int)(GetSystemMetrics(i) * (int64_t)dpi / 96); }
API uint32_t GetDpiForWindow(H h) { return IsWindow(h) ? dpi : 0; }
API HRESULT GetDpiForMonitor(H m, int type, uint32_t *x, uint32_t *y) { (void)type; if (m != MONITOR) return E_INVALIDARG; *x = *y = dpi; return S_OK; }
static H processctx = -1; static __thread H threadctx;
API BOOL SetProcessDpiAwarenessContext(H ctx) { processctx = ctx; return 1; }
API H GetThreadDpiAwarenessContext(void) { return threadctx ? threadctx : processctx; }
API H SetThreadDpiAwarenessContext(H ctx) { H old = GetThreadDpiAwarenessContext(); threadctx = ctx; return old; }

/* ---- gdi32: regions ------------------------------------------------------------------------- */
typedef struct Rgn { int n; RECT r[64]; } Rgn; /* a region is its list of rectangles; handle = 0x80000 + 4 * index */
static Rgn *rgns[1024];
static Rgn *rgn(H h) { intptr_t i = (h - 0x80000) / 4; return h >= 0x80000 && h % 4 == 0 && i < 1024 ? rgns[i] : NULL; }
static int rgntype(Rgn *g) { return g->n == 0 ? 1 : g->n == 1 ? 2 : 3; }
API H CreateRectRgn(int l, int t, int r, int b) {
  LOCK; int i = 0; while (i < 1024 && rgns[i]) i++;
  if (i < 1024) { rgns[i] = calloc(1, sizeof(Rgn)); if (r > l && b > t) rgns[i]->r[rgns[i]->n++] = (RECT){l, t, r, b}; }
  UNLOCK; return i < 1024 ? 0x80000 + 4 * i : 0;
}
API int CombineRgn(H hd, H ha, H hb, int mode) {
  Rgn *d = rgn(hd), *a = rgn(ha), *b = rgn(hb);
  if (!d || !a) return 0;
  if (mode == 5) { *d = *a; return rgntype(d); }              /* RGN_COPY */
  if (mode != 2 || !b || a->n + b->n > 64) return 0;          /* otherwise only RGN_OR */
  Rgn t = *a; memcpy(t.r + t.n, b->r, b->n * sizeof(RECT)); t.n += b->n; *d = t;
  return rgntype(d);
}
API BOOL DeleteObject(H h) { Rgn *g = rgn(h); if (!g) return 0; LOCK; free(g); rgns[(h - 0x80000) / 4] = NULL; UNLOCK; return 1; }
API int SetWindowRgn(H h, H g, BOOL redraw) { (void)redraw; if (!IsWindow(h)) return 0; DeleteObject(g); return 1; }

/* ---- kernel32 ------------------------------------------------------------------------------- */
typedef struct { uint32_t kind, id; } KHandle; /* kind 1 process, 2 thread; handle = 0x40000 + 4 * index */
static KHandle khs[1024];
static int pidknown(uint32_t pid) {
  if (kill((pid_t)pid, 0) == 0 || errno == EPERM) return 1;
  LOCK; int k = 0; for (int i = 0; i < nz && !k; i++) k = z[i]->pid == pid; UNLOCK; return k;
}
static int tidowner(uint32_t tid) {
  char p[64]; struct stat st; snprintf(p, sizeof p, "/proc/self/task/%u", tid);
  if (!stat(p, &st)) return getpid();
  LOCK; int r = 0; for (int i = 0; i < nz && !r; i++) if (z[i]->tid == tid) r = z[i]->pid; UNLOCK; return r;
}
static KHandle *kh(H h, uint32_t kind) {
  intptr_t i = (h - 0x40000) / 4; KHandle *k = h >= 0x40000 && h % 4 == 0 && i < 1024 ? &khs[i] : NULL;
  return k && k->kind && (!kind || k->kind == kind) ? k : NULL;
}
static H newkh(uint32_t kind, uint32_t id) {
  LOCK; int i = 0; while (i < 1024 && khs[i].kind) i++;
  if (i < 1024) khs[i] = (KHandle){kind, id};
  UNLOCK; return i < 1024 ? 0x40000 + 4 * i : 0;
}
API uint32_t GetCurrentThreadId(void) { return tid_self(); }
API uint32_t GetCurrentProcessId(void) { return getpid(); }
API H OpenProcess(uint32_t access, BOOL inherit, uint32_t pid) { (void)access; (void)inherit; ensure(); if (!pid || !pidknown(pid)) { errno = 87; return 0; } return newkh(1, pid); }
API H OpenThread(uint32_t access, BOOL inherit, uint32_t tid) { (void)access; (void)inherit; ensure(); if (!tidowner(tid)) { errno = 87; return 0; } return newkh(2, tid); }
API uint32_t GetProcessIdOfThread(H h) { KHandle *k = kh(h, 2); return k ? (uint32_t)tidowner(k->id) : 0; }
/* No system DLL is there to be loaded (uxtheme's dark menus stay off). */
API void *LoadLibraryW(const WCHAR *name) { (void)name; errno = 126; return NULL; }
API void *GetProcAddress(void *module, const char *name) { (void)module; (void)name; errno = 127; return NULL; }
API BOOL CloseHandle(H h) { KHandle *k = kh(h, 0); if (!k) return 0; k->kind = 0; return 1; }
static uint64_t seen_at = 0;
API BOOL GetProcessTimes(H h, int64_t *creation, int64_t *exit, int64_t *kernel, int64_t *user) {
  KHandle *k = kh(h, 1); if (!k || !pidknown(k->id)) return 0;
  /* FILETIME: 100 ns since 1601. A real process: its start from /proc; a table process: when the stand-in started. */
  /* The boot time as the kernel keeps it (/proc/stat's btime), so that one process has one start on every call. */
  long long boot = 0; char p[64], buf[1024]; FILE *f = fopen("/proc/stat", "r");
  if (f) { while (fgets(buf, sizeof buf, f)) if (sscanf(buf, "btime %lld", &boot) == 1) break; fclose(f); }
  int64_t start = seen_at; snprintf(p, sizeof p, "/proc/%u/stat", k->id); f = fopen(p, "r");
  if (f) {
    size_t n = fread(buf, 1, sizeof buf - 1, f); buf[n] = 0; fclose(f);
    char *s = strrchr(buf, ')'); unsigned long long ticks = 0; int field = 2;
    for (; s && *s && field < 22; s++) if (*s == ' ') { field++; if (field == 22) ticks = strtoull(s + 1, NULL, 10); }
    start = boot + (int64_t)(ticks / sysconf(_SC_CLK_TCK));
  }
  *creation = (start + 11644473600LL) * 10000000LL; *exit = 0; *kernel = 0; *user = 0;
  return 1;
}
API uint32_t WaitForSingleObject(H h, uint32_t ms) {
  KHandle *k = kh(h, 0); if (!k) return 0xFFFFFFFF;
  for (uint32_t waited = 0;; waited += 10) {
    if (k->kind == 1 ? !pidknown(k->id) : !tidowner(k->id)) return 0;
    if (ms != 0xFFFFFFFF && waited >= ms) return 0x102; /* WAIT_TIMEOUT */
    usleep(10000);
  }
}
API uint32_t MsgWaitForMultipleObjects(uint32_t n, H *handles, BOOL all, uint32_t ms, uint32_t mask) {
  (void)all; (void)mask; ensure();
  for (uint32_t waited = 0;; waited += 10) {
    for (uint32_t i = 0; i < n; i++) if (WaitForSingleObject(handles[i], 0) == 0) return i;
    LOCK; Q *q = queue(tid_self()); int input = q->head != NULL; UNLOCK;
    if (input) return n;
    if (waited >= ms) return 0x102;
    if (waited >= 100) return n;
    usleep(10000);
  }
}
API BOOL QueryFullProcessImageNameW(H h, uint32_t flags, WCHAR *buf, uint32_t *size) {
  (void)flags; KHandle *k = kh(h, 1); char path[1024] = ""; if (!k) return 0;
  LOCK; for (int i = 0; i < nz && !*path; i++) if (z[i]->pid == k->id) snprintf(path, sizeof path, "%s", z[i]->path); UNLOCK;
  if (!*path) { char p[64]; snprintf(p, sizeof p, "/proc/%u/exe", k->id); ssize_t n = readlink(p, path, sizeof path - 1); if (n <= 0) return 0; path[n] = 0; }
  *size = to16(path, buf, *size); return 1;
}
typedef struct { uint8_t ac, battery, percent, saver; uint32_t life, full; } SYSTEM_POWER_STATUS;
API BOOL GetSystemPowerStatus(SYSTEM_POWER_STATUS *s) { *s = (SYSTEM_POWER_STATUS){1, 128, 255, 0, 0xFFFFFFFF, 0xFFFFFFFF}; return 1; } /* on mains, no battery */

/* ---- dwmapi: composition does not run here -------------------------------------------------- */
API HRESULT DwmSetWindowAttribute(H h, uint32_t a, const void *v, uint32_t n) { (void)h; (void)a; (void)v; (void)n; return DWM_E_COMPOSITIONDISABLED; }
API HRESULT DwmGetWindowAttribute(H h, uint32_t a, void *v, uint32_t n) { (void)h; (void)a; (void)v; (void)n; return DWM_E_COMPOSITIONDISABLED; }
API HRESULT DwmRegisterThumbnail(H dst, H src, H *thumb) { (void)dst; *thumb = 0; ensure(); LOCK; thumbsrc = src; writestate(); UNLOCK; return DWM_E_COMPOSITIONDISABLED; }
API HRESULT DwmUnregisterThumbnail(H thumb) { (void)thumb; return E_INVALIDARG; }
API HRESULT DwmUpdateThumbnailProperties(H thumb, const void *p) { (void)thumb; (void)p; return E_INVALIDARG; }
API HRESULT DwmQueryThumbnailSourceSize(H thumb, void *size) { (void)thumb; (void)size; return E_INVALIDARG; }

/* ---- combase / CoreMessaging: no WinRT classes are registered here -------------------------- */
typedef struct { uint32_t magic; int len; WCHAR s[]; } HStr;
API HRESULT WindowsCreateString(const WCHAR *s, uint32_t n, HStr **out) {
  if (!n) { *out = NULL; return S_OK; }
  HStr *h = malloc(sizeof *h + (n + 1) * 2); h->magic = 0x48535452; h->len = n; memcpy(h->s, s, n * 2); h->s[n] = 0; *out = h; return S_OK;
}
API HRESULT WindowsDeleteString(HStr *h) { if (h && h->magic == 0x48535452) { h->magic = 0; free(h); } return S_OK; }
API HRESULT RoActivateInstance(HStr *cls, void **out) { (void)cls; *out = NULL; return CLASS_NOT_REG; }
API HRESULT RoGetActivationFactory(HStr *cls, const GUID *iid, void **out) { (void)cls; (void)iid; *out = NULL; return CLASS_NOT_REG; }
typedef struct { int32_t size, threadType, apartmentType; } DispatcherQueueOptions;  /* passed by value */
API HRESULT CreateDispatcherQueueController(DispatcherQueueOptions options, void **out) { (void)options; *out = NULL; return E_NOT_SUPPORTED; }

/* ---- COM objects ---------------------------------------------------------------------------- */
enum { K_NONE, K_TASKBAR, K_SHELL, K_PINS, K_VIEWS, K_VIEW, K_LINK, K_WALL, K_VDM, K_STORE, K_DESKS, K_DESK };
typedef struct Link { char path[1024], args[1024], dir[1024], desc[1024], icon[1024], file[1024]; int iconidx, show; uint16_t hotkey; } Link;
typedef struct Com { void **vt, **vt2; int ref, kind, init; H h; char iid[40]; Link *link; } Com;
static const char *ids[][4] = {
  [K_NONE] = {0},
  [K_TASKBAR] = {"56FDF342-FD6D-11D0-958A-006097C9A090", "602D4995-B13A-429B-A66E-1935E44F4317"},
  [K_SHELL] = {"6D5140C1-7436-11CE-8034-00AA006009FA"},
  [K_VIEW] = {"372E1D3B-38D3-42E4-A15B-8AB2B178F513"},
  [K_LINK] = {"000214F9-0000-0000-C000-000000000046"},
  [K_WALL] = {"B92B56A9-8B55-4E14-9A89-0199BBB6F93B"},
  [K_VDM] = {"A5CD92FF-29BE-454C-8D04-D82879FB3F1B"},
  [K_STORE] = {"886D8EEB-8CF2-4446-8D02-CDBA1DBDCF99"},
  [K_DESKS] = {"F31574D6-B682-4CDC-BD56-1827860ABEC6"},
  [K_DESK] = {"FF72FFDD-BE7E-43FC-9C03-AD81681E88E4"},
};
#define OF2(p) ((Com *)((char *)(p) - offsetof(Com, vt2)))
static HRESULT qi(Com *o, const GUID *iid, void **pp) {
  *pp = NULL;
  if (is(iid, "00000000-0000-0000-C000-000000000046") || (*o->iid && is(iid, o->iid))) *pp = &o->vt;
  for (int i = 0; i < 4 && !*pp && ids[o->kind][i]; i++) if (is(iid, ids[o->kind][i])) *pp = &o->vt;
  if (!*pp && o->vt2 && (is(iid, "0000010B-0000-0000-C000-000000000046") || is(iid, "0000010C-0000-0000-C000-000000000046"))) *pp = &o->vt2;
  if (!*pp) return E_NOINTERFACE;
  __sync_fetch_and_add(&o->ref, 1); return S_OK;
}
static uint32_t addref(Com *o) { return __sync_add_and_fetch(&o->ref, 1); }
static uint32_t release(Com *o) { int r = __sync_sub_and_fetch(&o->ref, 1); if (!r) { free(o->link); free(o); } return r; }
static HRESULT qi2(void *p, const GUID *iid, void **pp) { return qi(OF2(p), iid, pp); }
static uint32_t addref2(void *p) { return addref(OF2(p)); }
static uint32_t release2(void *p) { return release(OF2(p)); }
static HRESULT notimpl(void) { return E_NOTIMPL; }
static Com *newcom(int kind, void **vt);
#define N (void *)notimpl
#define IUNK (void *)qi, (void *)addref, (void *)release

/* TaskbarList: ITaskbarList2 */
static HRESULT tb_init(Com *o) { o->init = 1; return S_OK; }
static HRESULT tb_add(Com *o, H h) { if (!o->init) return E_UNEXPECTED; LOCK; int ok = find(h) || isx(h); if (ok) { baradd(h); writestate(); } UNLOCK; return ok ? S_OK : E_INVALIDARG; }
static HRESULT tb_del(Com *o, H h) { if (!o->init) return E_UNEXPECTED; LOCK; barremove(h); if (taskActive == h) taskActive = 0; writestate(); UNLOCK; return S_OK; }
static HRESULT tb_act(Com *o, H h) { if (!o->init) return E_UNEXPECTED; LOCK; taskActive = h; writestate(); UNLOCK; return S_OK; }
static HRESULT tb_full(Com *o, H h, BOOL on) { (void)h; (void)on; return o->init ? S_OK : E_UNEXPECTED; }
static void *vt_taskbar[] = {IUNK, tb_init, tb_add, tb_del, tb_act, tb_act, tb_full};

/* ImmersiveShell: IServiceProvider giving the pinned-apps service and the view collection */
static void *vt_pins[], *vt_views[], *vt_desks[];
static HRESULT sh_query(Com *o, const GUID *service, const GUID *riid, void **pp) {
  (void)o; Com *s;
  if (is(service, "B5A399E7-1C87-46B8-88E9-FC5747B171BD")) s = newcom(K_PINS, vt_pins);
  else if (is(service, "1841C6D7-4F9D-42C0-AF41-8747538F10E5")) s = newcom(K_VIEWS, vt_views);
  else if (is(service, "C5E0CDCA-7B6E-41B2-9FC4-D93975CC467B")) s = newcom(K_DESKS, vt_desks);
  else { *pp = NULL; return E_NOINTERFACE; }
  guidstr(riid, s->iid); *pp = s; return S_OK;
}
static void *vt_shell[] = {IUNK, sh_query};
/* IApplicationViewCollection: one view object per window */
static void *vt_view[] = {IUNK};
static HRESULT vw_forhwnd(Com *o, H h, Com **out) {
  (void)o; ensure(); LOCK; Win *w = any(h); UNLOCK;
  if (!w) { *out = NULL; return ELEMENT_NOT_FOUND; }
  *out = newcom(K_VIEW, vt_view); (*out)->h = h; return S_OK;
}
static void *vt_views[] = {IUNK, N, N, N, vw_forhwnd, N, N, N, N, N, N, N};
/* IVirtualDesktopPinnedApps */
static char pinnedapps[64][256]; static int npinnedapps;
static int appidx(const WCHAR *id) { char s[256]; to8(id, s, sizeof s); for (int i = 0; i < npinnedapps; i++) if (!strcmp(pinnedapps[i], s)) return i; return -1; }
static HRESULT pn_isapp(Com *o, const WCHAR *id, BOOL *r) { (void)o; LOCK; *r = appidx(id) >= 0; UNLOCK; return S_OK; }
static HRESULT pn_pinapp(Com *o, const WCHAR *id) { (void)o; LOCK; if (appidx(id) < 0 && npinnedapps < 64) to8(id, pinnedapps[npinnedapps++], 256); UNLOCK; return S_OK; }
static HRESULT pn_unpinapp(Com *o, const WCHAR *id) { (void)o; LOCK; int i = appidx(id); if (i >= 0) memcpy(pinnedapps[i], pinnedapps[--npinnedapps], 256); UNLOCK; return S_OK; }
static Win *viewwin(Com *v) { return v && v->vt == vt_view ? any(v->h) : NULL; }
static HRESULT pn_isview(Com *o, Com *v, BOOL *r) { (void)o; LOCK; Win *w = viewwin(v); if (w) *r = w->pinned; UNLOCK; return w ? S_OK : E_INVALIDARG; }
static HRESULT pin(Com *v, int on) {
  LOCK; Win *w = viewwin(v);
  if (w && w->pinned != on) {
    int was = ondesk(w); w->pinned = on;
    if (!w->x11 && was != ondesk(w)) raise_ev(was ? 0x8017 : 0x8018, w);
    writestate();
  }
  UNLOCK; return w ? S_OK : E_INVALIDARG;
}
static HRESULT pn_pinview(Com *o, Com *v) { (void)o; return pin(v, 1); }
static HRESULT pn_unpinview(Com *o, Com *v) { (void)o; return pin(v, 0); }
static void *vt_pins[] = {IUNK, pn_isapp, pn_pinapp, pn_unpinapp, pn_isview, pn_pinview, pn_unpinview};
/* IVirtualDesktopManagerInternal (Windows 10): FindDesktop gives a desktop object (its number in h), MoveViewToDesktop takes any program's window there */
static void *vt_desk[] = {IUNK};
static HRESULT ds_find(Com *o, const GUID *id, Com **out) {
  (void)o; GUID g = *id; int d = (int)g.d1 - 1; GUID want = deskguid(d < 0 ? 0 : d);
  if (d < 0 || d >= 64 || memcmp(&g, &want, sizeof g)) { *out = NULL; return ELEMENT_NOT_FOUND; }
  *out = newcom(K_DESK, vt_desk); (*out)->h = (H)(intptr_t)d; return S_OK;
}
static HRESULT ds_move(Com *o, Com *v, Com *d) {
  (void)o; if (!d || d->vt != vt_desk) return E_INVALIDARG;
  LOCK; Win *w = viewwin(v); if (w && w->desk != (int)(intptr_t)d->h) { todesk(w, (int)(intptr_t)d->h); writestate(); } UNLOCK;
  return w ? S_OK : E_INVALIDARG;
}
static void *vt_desks[] = {IUNK, N, ds_move, N, N, N, N, N, N, N, ds_find};

/* VirtualDesktopManager: IVirtualDesktopManager */
static HRESULT vd_oncur(Com *o, H h, BOOL *r) { (void)o; ensure(); LOCK; Win *w = any(h); if (w) *r = ondesk(w); UNLOCK; return w ? S_OK : ELEMENT_NOT_FOUND; }
static HRESULT vd_id(Com *o, H h, GUID *g) { (void)o; ensure(); LOCK; Win *w = any(h); if (w) *g = w->pinned ? (GUID){0xC2DDEA68, 0x66F2, 0x4CF9, {0x82, 0x64, 0x1B, 0xFD, 0x00, 0xFB, 0xBB, 0xAC}} : deskguid(w->desk); UNLOCK; return w ? S_OK : ELEMENT_NOT_FOUND; } /* pinned: on every desktop */
static HRESULT vd_move(Com *o, H h, const GUID *g) {
  (void)o; LOCK; Win *w = any(h); HRESULT hr = !w ? ELEMENT_NOT_FOUND : !w->x11 ? E_ACCESSDENIED : S_OK; /* only the caller's own windows */
  if (hr == S_OK) w->desk = (int)g->d1 - 1;
  UNLOCK; return hr;
}
static void *vt_vdm[] = {IUNK, vd_oncur, vd_id, vd_move};

/* DesktopWallpaper: IDesktopWallpaper, one monitor */
static const char *monid = "\\\\?\\DISPLAY#STANDIN#1";
static int ismon(const WCHAR *id) { char s[128]; to8(id, s, sizeof s); return !strcmp(s, monid); }
static HRESULT wp_set(Com *o, const WCHAR *mon, const WCHAR *path) { (void)o; if (mon && !ismon(mon)) return E_INVALIDARG; LOCK; to8(path, wallpaper, sizeof wallpaper); writestate(); UNLOCK; return S_OK; }
static HRESULT wp_get(Com *o, const WCHAR *mon, WCHAR **out) { (void)o; if (mon && !ismon(mon)) return E_INVALIDARG; LOCK; *out = dup16(wallpaper); UNLOCK; return S_OK; }
static HRESULT wp_monat(Com *o, uint32_t i, WCHAR **out) { (void)o; if (i) { *out = NULL; return E_INVALIDARG; } *out = dup16(monid); return S_OK; }
static HRESULT wp_count(Com *o, uint32_t *n) { (void)o; *n = 1; return S_OK; }
static HRESULT wp_rect(Com *o, const WCHAR *mon, RECT *r) { (void)o; if (!mon || !ismon(mon)) return E_INVALIDARG; screen(r); return S_OK; }
static HRESULT wp_setbg(Com *o, uint32_t c) { (void)o; bgcolor = c; return S_OK; }
static HRESULT wp_getbg(Com *o, uint32_t *c) { (void)o; *c = bgcolor; return S_OK; }
static HRESULT wp_setpos(Com *o, int p) { (void)o; wallpos = p; return S_OK; }
static HRESULT wp_getpos(Com *o, int *p) { (void)o; *p = wallpos; return S_OK; }
static void *vt_wall[] = {IUNK, wp_set, wp_get, wp_monat, wp_count, wp_rect, wp_setbg, wp_getbg, wp_setpos, wp_getpos, N, N, N, N, N, N};

/* ShellLink: IShellLinkW + IPersistFile; a link file here is "key=value" lines (README.md) */
static HRESULT getstr(const char *s, WCHAR *buf, int n) { if (!buf || n <= 0) return E_INVALIDARG; to16(s, buf, n); return *s ? S_OK : S_FALSE; }
static HRESULT setstr(char *dst, const WCHAR *s) { to8(s, dst, 1024); return S_OK; }
static HRESULT sl_getpath(Com *o, WCHAR *b, int n, void *fd, uint32_t f) { (void)fd; (void)f; return getstr(o->link->path, b, n); }
static HRESULT sl_getdesc(Com *o, WCHAR *b, int n) { return getstr(o->link->desc, b, n); }
static HRESULT sl_setdesc(Com *o, const WCHAR *s) { return setstr(o->link->desc, s); }
static HRESULT sl_getdir(Com *o, WCHAR *b, int n) { return getstr(o->link->dir, b, n); }
static HRESULT sl_setdir(Com *o, const WCHAR *s) { return setstr(o->link->dir, s); }
static HRESULT sl_getargs(Com *o, WCHAR *b, int n) { return getstr(o->link->args, b, n); }
static HRESULT sl_setargs(Com *o, const WCHAR *s) { return setstr(o->link->args, s); }
static HRESULT sl_gethot(Com *o, uint16_t *k) { *k = o->link->hotkey; return S_OK; }
static HRESULT sl_sethot(Com *o, uint16_t k) { o->link->hotkey = k; return S_OK; }
static HRESULT sl_getshow(Com *o, int *s) { *s = o->link->show; return S_OK; }
static HRESULT sl_setshow(Com *o, int s) { o->link->show = s; return S_OK; }
static HRESULT sl_geticon(Com *o, WCHAR *b, int n, int *i) { *i = o->link->iconidx; return getstr(o->link->icon, b, n); }
static HRESULT sl_seticon(Com *o, const WCHAR *s, int i) { o->link->iconidx = i; return setstr(o->link->icon, s); }
static HRESULT sl_setrel(Com *o, const WCHAR *s, uint32_t r) { (void)o; (void)s; (void)r; return S_OK; }
static HRESULT sl_resolve(Com *o, H h, uint32_t f) { (void)h; (void)f; struct stat st; return *o->link->path && !stat(o->link->path, &st) ? S_OK : S_FALSE; }
static HRESULT sl_setpath(Com *o, const WCHAR *s) { return setstr(o->link->path, s); }
static void *vt_link[] = {IUNK, sl_getpath, N, N, sl_getdesc, sl_setdesc, sl_getdir, sl_setdir, sl_getargs, sl_setargs,
                          sl_gethot, sl_sethot, sl_getshow, sl_setshow, sl_geticon, sl_seticon, sl_setrel, sl_resolve, sl_setpath};
static HRESULT pf_class(void *p, GUID *g) { (void)p; memset(g, 0, sizeof *g); g->d1 = 0x00021401; g->d4[0] = 0xC0; g->d4[7] = 0x46; return S_OK; }
static HRESULT pf_dirty(void *p) { (void)p; return S_FALSE; }
static HRESULT pf_load(void *p, const WCHAR *file, uint32_t mode) {
  (void)mode; Link *l = OF2(p)->link; char name[1024], line[1200]; to8(file, name, sizeof name);
  FILE *f = fopen(name, "r"); if (!f) return (HRESULT)0x80070002;  /* file not found */
  if (!fgets(line, sizeof line, f) || strncmp(line, "[Shortcut]", 10)) { fclose(f); return E_FAIL; }
  while (fgets(line, sizeof line, f)) {
    line[strcspn(line, "\r\n")] = 0; char *v = strchr(line, '='); if (!v) continue; *v++ = 0;
    if (!strcmp(line, "Path")) snprintf(l->path, 1024, "%s", v);
    else if (!strcmp(line, "Arguments")) snprintf(l->args, 1024, "%s", v);
    else if (!strcmp(line, "WorkingDirectory")) snprintf(l->dir, 1024, "%s", v);
    else if (!strcmp(line, "Description")) snprintf(l->desc, 1024, "%s", v);
    else if (!strcmp(line, "IconLocation")) snprintf(l->icon, 1024, "%s", v);
    else if (!strcmp(line, "IconIndex")) l->iconidx = atoi(v);
    else if (!strcmp(line, "ShowCmd")) l->show = atoi(v);
    else if (!strcmp(line, "HotKey")) l->hotkey = atoi(v);
  }
  fclose(f); snprintf(l->file, 1024, "%s", name); return S_OK;
}
static HRESULT pf_save(void *p, const WCHAR *file, BOOL remember) {
  Link *l = OF2(p)->link; char name[1024]; if (file) to8(file, name, sizeof name); else snprintf(name, sizeof name, "%s", l->file);
  FILE *f = fopen(name, "w"); if (!f) return E_ACCESSDENIED;
  fprintf(f, "[Shortcut]\nPath=%s\nArguments=%s\nWorkingDirectory=%s\nDescription=%s\nIconLocation=%s\nIconIndex=%d\nShowCmd=%d\nHotKey=%d\n",
          l->path, l->args, l->dir, l->desc, l->icon, l->iconidx, l->show, l->hotkey);
  fclose(f); if (remember && file) snprintf(l->file, 1024, "%s", name); return S_OK;
}
static HRESULT pf_done(void *p, const WCHAR *file) { (void)p; (void)file; return S_OK; }
static HRESULT pf_cur(void *p, WCHAR **out) { *out = dup16(OF2(p)->link->file); return *OF2(p)->link->file ? S_OK : S_FALSE; }
static void *vt_persist[] = {qi2, addref2, release2, pf_class, pf_dirty, pf_load, pf_save, pf_done, pf_cur};

/* Property store of a window (SHGetPropertyStoreForWindow) */
typedef struct { GUID fmt; uint32_t pid; } PKEY;
typedef struct { uint16_t vt, r1, r2, r3; int64_t v; int64_t v2; } PROPVARIANT;
static PStore *pslot(Win *w, const PKEY *k) { for (int i = 0; i < w->nps; i++) if (!memcmp(&w->ps[i].fmt, &k->fmt, sizeof(GUID)) && w->ps[i].pid == k->pid) return &w->ps[i]; return NULL; }
static HRESULT ps_count(Com *o, uint32_t *n) { LOCK; Win *w = any(o->h); *n = w ? w->nps : 0; UNLOCK; return w ? S_OK : E_FAIL; }
static HRESULT ps_at(Com *o, uint32_t i, PKEY *k) {
  LOCK; Win *w = any(o->h); int ok = w && i < (uint32_t)w->nps; if (ok) { k->fmt = w->ps[i].fmt; k->pid = w->ps[i].pid; } UNLOCK;
  return ok ? S_OK : E_INVALIDARG;
}
static HRESULT ps_get(Com *o, const PKEY *k, PROPVARIANT *v) {
  LOCK; Win *w = any(o->h); PStore *s = w ? pslot(w, k) : NULL;
  memset(v, 0, sizeof *v);
  if (s) { v->vt = s->vt; if (s->vt == 31) v->v = (int64_t)(intptr_t)dup16(s->str); else v->v = s->raw; }
  UNLOCK; return w ? S_OK : E_FAIL;
}
static void putprop(Win *w, const PKEY *k, const PROPVARIANT *v) {
  PStore *s = pslot(w, k);
  if (v->vt == 0) { if (s) { free(s->str); *s = w->ps[--w->nps]; } return; }  /* VT_EMPTY removes it */
  if (!s) { if (w->nps >= 16) return; s = &w->ps[w->nps++]; memset(s, 0, sizeof *s); s->fmt = k->fmt; s->pid = k->pid; }
  free(s->str); s->str = NULL; s->vt = v->vt; s->raw = v->v;
  if (v->vt == 31) { char b[1024]; to8((const WCHAR *)(intptr_t)v->v, b, sizeof b); s->str = strdup(b); }
}
static HRESULT ps_set(Com *o, const PKEY *k, const PROPVARIANT *v) {
  if (v->vt != 0 && v->vt != 31 && v->vt != 11 && v->vt != 19 && v->vt != 3) return (HRESULT)0x80030102; /* STG_E_INVALIDPARAMETER: plain values only */
  LOCK; Win *w = any(o->h); if (w) { putprop(w, k, v); if (!w->x11) writestate(); } UNLOCK;
  return w ? S_OK : E_FAIL;
}
static HRESULT ps_commit(Com *o) { (void)o; return S_OK; }
static void *vt_store[] = {IUNK, ps_count, ps_at, ps_get, ps_set, ps_commit};
static void setid(Win *w, const char *id) {
  PKEY k = {{0x9F4C2855, 0x9F79, 0x4B39, {0xA8, 0xD0, 0xE1, 0xD4, 0x2D, 0xE1, 0xD5, 0xF3}}, 5};
  PROPVARIANT v = {31, 0, 0, 0, (int64_t)(intptr_t)dup16(id), 0}; putprop(w, &k, &v); free((void *)(intptr_t)v.v);
}

static Com *newcom(int kind, void **vt) { Com *o = calloc(1, sizeof *o); o->kind = kind; o->vt = vt; o->ref = 1; return o; }
static void *vt_none[] = {IUNK};
API HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t ctx, const GUID *riid, void **pp) {
  (void)outer; (void)ctx; ensure(); Com *o;
  if (is(clsid, "56FDF344-FD6D-11D0-958A-006097C9A090")) o = newcom(K_TASKBAR, vt_taskbar);
  else if (is(clsid, "C2F03A33-21F5-47FA-B4BB-156362A2F239")) o = newcom(K_SHELL, vt_shell);
  else if (is(clsid, "00021401-0000-0000-C000-000000000046")) { o = newcom(K_LINK, vt_link); o->vt2 = vt_persist; o->link = calloc(1, sizeof(Link)); o->link->show = 1; }
  else if (is(clsid, "C2CF3110-460E-4FC1-B9D0-8A1C0C9CC4BD")) o = newcom(K_WALL, vt_wall);
  else if (is(clsid, "AA509086-5CA9-4C25-8F95-589D3C07B48A")) o = newcom(K_VDM, vt_vdm);
  else o = newcom(K_NONE, vt_none);  /* an unknown class: IUnknown only, so a cast to its interface fails */
  HRESULT hr = qi(o, riid, pp); release(o); return hr;
}
API HRESULT SHGetPropertyStoreForWindow(H h, const GUID *riid, void **pp) {
  ensure(); *pp = NULL; if (!IsWindow(h)) return E_INVALIDARG;
  Com *o = newcom(K_STORE, vt_store); o->h = h;
  HRESULT hr = qi(o, riid, pp); release(o); return hr;
}
API HRESULT PropVariantClear(PROPVARIANT *v) { if (v && (v->vt == 31 || v->vt == 30)) free((void *)(intptr_t)v->v); if (v) memset(v, 0, sizeof *v); return S_OK; }
API void *CoTaskMemAlloc(size_t n) { return malloc(n); }
API void CoTaskMemFree(void *p) { free(p); }
API HRESULT CoInitializeEx(void *r, uint32_t m) { (void)r; (void)m; return S_OK; }
API HRESULT CoInitialize(void *r) { (void)r; return S_OK; }
API void CoUninitialize(void) {}

__attribute__((constructor)) static void start(void) { struct timespec t; clock_gettime(CLOCK_REALTIME, &t); seen_at = t.tv_sec; }

/* Names the code imports without the W suffix (CharSet Ansi/None) for calls that carry no strings. */
ALIAS(GetMessage, GetMessageW)
ALIAS(PeekMessage, PeekMessageW)
ALIAS(PostThreadMessage, PostThreadMessageW)
ALIAS(DispatchMessage, DispatchMessageW)
ALIAS(PostMessage, PostMessageW)
ALIAS(SendMessage, SendMessageW)
ALIAS(SendMessageTimeout, SendMessageTimeoutW)
ALIAS(GetWindowLong, GetWindowLongW)
ALIAS(GetClassLongPtr, GetClassLongPtrW)
ALIAS(GetMonitorInfo, GetMonitorInfoW)
ALIAS(GetWindowTextLength, GetWindowTextLengthW)
