/* Stand-in support, not part of the program: an LD_PRELOAD library that lets Mono's SerialPort
   open a pseudo-terminal. The DTR/RTS and custom-rate ioctls that a pty answers with ENOTTY
   succeed (TIOCMGET reports 0, TIOCGSERIAL a zeroed struct); tcsetattr passes the termios on
   without parity, which a pty cannot carry, and tcgetattr reports the parity that was asked. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <termios.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

static tcflag_t parity[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list list;
    va_start(list, request);
    void *arg = va_arg(list, void *);
    va_end(list);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg);
    if (result == 0 || errno != ENOTTY)
        return result;
    if (request == TIOCMGET)
        *(int *)arg = 0;
    else if (request == TIOCGSERIAL)
        memset(arg, 0, sizeof(struct serial_struct));
    else if (request != TIOCMSET && request != TIOCSSERIAL)
        return result;
    return 0;
}

int tcsetattr(int fd, int actions, const struct termios *asked)
{
    static int (*real)(int, int, const struct termios *);
    struct termios plain = *asked;
    if (!real)
        real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    plain.c_cflag &= ~(PARENB | PARODD);
    int result = real(fd, actions, &plain);
    if (result == 0 && fd >= 0 && fd < 1024)
        parity[fd] = asked->c_cflag & (PARENB | PARODD);
    return result;
}

int tcgetattr(int fd, struct termios *termios)
{
    static int (*real)(int, struct termios *);
    if (!real)
        real = (int (*)(int, struct termios *))dlsym(RTLD_NEXT, "tcgetattr");
    int result = real(fd, termios);
    if (result == 0 && fd >= 0 && fd < 1024)
        termios->c_cflag |= parity[fd];
    return result;
}
