/* Stand-in helper for testing without the ISP board: an LD_PRELOAD library, not part of the tool.
 * Mono's SerialPort sets DTR/RTS with TIOCM* ioctls, which a pseudo-terminal does not have, so
 * Open() fails with "Inappropriate ioctl for device". This wraps ioctl: when TIOCMGET, TIOCMSET,
 * TIOCMBIS or TIOCMBIC fails with ENOTTY it pretends success (TIOCMGET reports DSR, CTS and CD plus
 * the DTR/RTS last set). Every other call passes through unchanged.
 * Build: gcc -shared -fPIC -o ptyfix.so ptyfix.c -ldl
 * Use:   LD_PRELOAD=$PWD/stubs/board/ptyfix.so mono program.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real(fd, request, arg);
    if (rc == -1 && errno == ENOTTY && arg != 0) {
        int *bits = (int *)arg;
        switch (request) {
        case TIOCMGET: *bits = modem | TIOCM_DSR | TIOCM_CTS | TIOCM_CD; return 0;
        case TIOCMSET: modem = *bits & (TIOCM_DTR | TIOCM_RTS); return 0;
        case TIOCMBIS: modem |= *bits & (TIOCM_DTR | TIOCM_RTS); return 0;
        case TIOCMBIC: modem &= ~*bits; return 0;
        }
    }
    return rc;
}
