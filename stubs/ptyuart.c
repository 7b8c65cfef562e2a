/* Stand-in for what a serial adapter has and a pseudo-terminal lacks: an LD_PRELOAD library for
 * the program's process. A pty has no modem lines, so it refuses the ioctls that Mono's
 * SerialPort.Open sends for DTR and RTS (ENOTTY); and it keeps 8 data bits without parity, so
 * setting 7 data bits with even parity fails (EINVAL) once nothing else changes. Where the real
 * call fails so, these requests succeed. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}

int tcsetattr(int fd, int actions, const struct termios *wanted)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    struct termios now, asked = *wanted;
    int result;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    result = real_tcsetattr(fd, actions, wanted);
    if (result == -1 && errno == EINVAL && tcgetattr(fd, &now) == 0) {
        now.c_cflag &= ~(CSIZE | PARENB | PARODD);
        asked.c_cflag &= ~(CSIZE | PARENB | PARODD);
        if (now.c_iflag == asked.c_iflag && now.c_oflag == asked.c_oflag && now.c_cflag == asked.c_cflag &&
            now.c_lflag == asked.c_lflag && cfgetospeed(&now) == cfgetospeed(&asked))
            return 0;
    }
    return result;
}
