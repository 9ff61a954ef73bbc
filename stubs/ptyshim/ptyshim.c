/*
 * Stand-in for the modem-control lines of a real serial port: an LD_PRELOAD library that lets
 * Mono's System.IO.Ports.SerialPort open a pseudo-terminal (used by the device stand-ins and the
 * tests). A pty has no RTS/DTR lines, so the TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC ioctls fail there
 * and Mono gives up; on a pty this library answers them with success (no lines set) instead.
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <unistd.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = NULL;
    va_list ap;
    void *arg;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    /* Only a terminal that refuses the modem-control ioctls (a pty) is answered here. */
    if (result == -1 && errno == ENOTTY && isatty(fd)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
