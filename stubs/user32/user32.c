/*
 * Stand-in for the three clipboard-viewer calls of Windows' user32.dll that ClipboardViewer makes
 * (SetClipboardViewer, SendMessage, ChangeClipboardChain). Off Windows, App.config maps user32.dll
 * to this libuser32.so. SetClipboardViewer keeps the window and starts a thread on its own X
 * connection that waits for XFixes notices of a new owner of CLIPBOARD; on each it posts
 * WM_DRAWCLIPBOARD to that window the way Mono's WinForms takes posted messages (a ClientMessage
 * of type _SWF_PostMessageAtom holding hwnd, message, wParam and lParam).
 */
#include <X11/Xlib.h>
#include <X11/extensions/Xfixes.h>
#include <pthread.h>
#include <stdint.h>

#define WM_DRAWCLIPBOARD 0x308

static long s_hwndViewer;

static void *WatchClipboard(void *_arg)
{
    Display *display = XOpenDisplay(NULL);
    int nEventBase, nErrorBase;
    XEvent event;
    Atom clipboard, postMessage;

    if (display == NULL || !XFixesQueryExtension(display, &nEventBase, &nErrorBase))
        return NULL;
    clipboard = XInternAtom(display, "CLIPBOARD", False);
    postMessage = XInternAtom(display, "_SWF_PostMessageAtom", False);
    XFixesSelectSelectionInput(display, DefaultRootWindow(display), clipboard,
        XFixesSetSelectionOwnerNotifyMask);

    for (;;) {
        XNextEvent(display, &event);
        if (event.type == nEventBase + XFixesSelectionNotify) {
            XEvent msg = { 0 };
            msg.xclient.type = ClientMessage;
            msg.xclient.display = display;
            msg.xclient.window = (Window)s_hwndViewer;
            msg.xclient.message_type = postMessage;
            msg.xclient.format = 32;
            msg.xclient.data.l[0] = s_hwndViewer;
            msg.xclient.data.l[1] = WM_DRAWCLIPBOARD;
            msg.xclient.data.l[2] = 0;
            msg.xclient.data.l[3] = 0;
            XSendEvent(display, (Window)s_hwndViewer, False, NoEventMask, &msg);
            XFlush(display);
        }
    }
    return NULL;
}

/* Returns the next viewer in the chain: there is none here. */
int SetClipboardViewer(int hWndNewViewer)
{
    pthread_t thread;

    s_hwndViewer = hWndNewViewer;
    if (pthread_create(&thread, NULL, WatchClipboard, NULL) == 0)
        pthread_detach(thread);
    return 0;
}

/* Messages go only down the chain, and the chain ends here, so a window of 0 gets nothing. */
intptr_t SendMessage(intptr_t hwnd, int wMsg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

int ChangeClipboardChain(intptr_t hWndRemove, intptr_t hWndNewNext)
{
    return 1;
}
