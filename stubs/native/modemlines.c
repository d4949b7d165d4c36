/*
 * Stand-in for the line settings a real serial port takes and a pseudo-terminal refuses, so
 * Mono's SerialPort opens the pty of the simulated unit (stubs/unit). Loaded with
 * LD_PRELOAD=libmodemlines.so; on anything but a pty slave it only passes calls on to libc.
 *
 * - Modem lines: SerialPort.Open sets DTR/RTS through libMonoPosixHelper's set_signal
 *   (ioctl TIOCMGET, TIOCMSET; get_signals reads TIOCMGET). A pty answers "Inappropriate
 *   ioctl for device". Here they work on a kept set of bits (DSR, CTS, CD on).
 * - Data bits and parity: a pty keeps CS8 without parity. When a port is opened again with
 *   7 data bits or parity, the pty already holds what it would end with, and libc's
 *   tcsetattr reports that as "Invalid argument". Here a pty is asked for CS8, no parity.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;

/* Unix98 pty slaves have majors 136 to 143. */
static int is_pty(int fd)
{
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode)
        && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    int *arg = va_arg(ap, int *);
    va_end(ap);

    if ((request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
        && is_pty(fd)) {
        if (request == TIOCMGET) *arg = lines;
        else if (request == TIOCMSET) lines = *arg;
        else if (request == TIOCMBIS) lines |= *arg;
        else lines &= ~*arg;
        return 0;
    }
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    return real_ioctl(fd, request, arg);
}

int tcsetattr(int fd, int actions, const struct termios *t)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    struct termios pty = *t;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    if (!is_pty(fd))
        return real_tcsetattr(fd, actions, t);
    pty.c_cflag = (pty.c_cflag & ~(CSIZE | PARENB)) | CS8;
    return real_tcsetattr(fd, actions, &pty);
}
