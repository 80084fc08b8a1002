/*
 * Stand-in for the Windows DLLs user32, wininet and winmm on Linux.
 *
 * The client P/Invokes a handful of Win32 calls; under Mono on Linux those
 * DLLs do not exist. native.targets builds this file into libuser32.so and
 * copies it to libwininet.so and libwinmm.so beside the program, where Mono
 * finds them for [DllImport("user32.dll")] etc. Every call reports success.
 *
 * Strings arrive as char*: Mono marshals CharSet.Ansi and CharSet.Auto
 * strings as UTF-8 on non-Windows systems.
 */
#include <stdint.h>
#include <stdio.h>

/* user32 */
int ReleaseCapture(void) { return 1; }

int SendMessage(intptr_t hWnd, int msg, int wParam, int lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

int FlashWindow(intptr_t hWnd, int invert)
{
    (void)hWnd; (void)invert;
    return 1;
}

/* wininet */
int InternetSetCookie(const char *url, const char *name, const char *data)
{
    (void)url; (void)name; (void)data;
    return 1;
}

/* winmm: sound is a device; printing its command is the stand-in. */
unsigned mciSendString(const char *command, char *ret, unsigned len, unsigned hwnd)
{
    (void)ret; (void)len; (void)hwnd;
    printf("mciSendString: %s\n", command ? command : "");
    fflush(stdout);
    return 0;
}
