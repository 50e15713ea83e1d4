/* Stand-in support for the drive stand-in: lets Mono open a pseudo-terminal as a SerialPort.
 * Mono's serial code sets and reads the modem lines (DTR, RTS) with ioctl, which a pty refuses;
 * this LD_PRELOAD library answers those calls as a port with no modem lines would.
 *   gcc -shared -fPIC -o serialshim.so serialshim.c -ldl
 *   LD_PRELOAD=$PWD/serialshim.so mono program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result < 0 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return result;
}
