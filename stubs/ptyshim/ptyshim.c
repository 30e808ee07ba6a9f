/* Stand-in for a real serial port's modem lines, preloaded with LD_PRELOAD: Mono's SerialPort sets
   DTR and RTS with the modem-line ioctls, which a pseudo-terminal refuses. On a pty those four calls
   succeed here, keeping the lines' state; every other call goes on unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

static int modem_lines;

static int is_pty(int fd)
{
    struct stat st;
    /* Pseudo-terminal slaves (/dev/pts/N) have the character device majors 136 to 143. */
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);

    if ((request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) && is_pty(fd)) {
        if (request == TIOCMGET)
            *(int *)arg = modem_lines;
        else if (request == TIOCMSET)
            modem_lines = *(int *)arg;
        else if (request == TIOCMBIS)
            modem_lines |= *(int *)arg;
        else
            modem_lines &= ~*(int *)arg;
        return 0;
    }
    if (!next_ioctl)
        next_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    return next_ioctl(fd, request, arg);
}
