/* Stand-in for the five Windows calls LOLRecorder.Main makes (kernel32/user32), for Mono on Linux.
   Built by 002_LOLRecorder/LOLRecorder.csproj into libwinapi.so and mapped by the dllmap in its app.config.
   Mono reads errno as the last error after a SetLastError call, so CreateMutex sets errno. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

/* One holder per name across processes: an flock on /tmp/<name>.mutex, held while the process lives. */
void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
	char path[512];
	snprintf(path, sizeof path, "/tmp/%s.mutex", name ? name : "unnamed");
	int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
	if (fd < 0)
		return NULL;
	if (flock(fd, LOCK_EX | LOCK_NB) != 0)
	{
		close(fd);
		errno = ERROR_ALREADY_EXISTS;
		return (void *)1;
	}
	errno = 0;
	return (void *)(intptr_t)(fd + 1);
}

int WaitMessage(void)
{
	usleep(10000);
	return 1;
}

void *FindWindow(const char *className, const char *windowName)
{
	return NULL;
}

int ShowWindow(void *hwnd, int cmdShow)
{
	return 0;
}

int SetForegroundWindow(void *hwnd)
{
	return 0;
}
