/* Stand-in for the modem-control lines of real serial hardware, loaded with LD_PRELOAD:
   a pseudo-terminal refuses TIOCMGET/BIS/BIC/SET with ENOTTY, so Mono could not open it; here they succeed. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    int (*real)(int, unsigned long, void *) = dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);

    if (r == -1 && errno == ENOTTY && request >= TIOCMGET && request <= TIOCMSET) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
