/*
 * Stand-in for the Win32 calls (kernel32.dll, user32.dll, netapi32.dll) that the system
 * information libraries import, so that they run under Mono off Windows: the dllmap entries in
 * each library's .config point those DLLs at this library. It is not Windows: it answers from
 * these environment variables, and where one is unset the call fails as it can on Windows, so the
 * code's own fallbacks run.
 *
 *   GetVersionEx              WIN32_OS_VERSION (major.minor, e.g. 5.1; unset: the call fails),
 *                             WIN32_OS_BUILD, WIN32_CSD_VERSION, WIN32_SERVICE_PACK (major.minor),
 *                             WIN32_SUITE_MASK (e.g. 0x100), WIN32_PRODUCT_TYPE (1 workstation,
 *                             2 domain controller, 3 server). The platform is Win32 NT.
 *   IsProcessorFeaturePresent WIN32_PROCESSOR_FEATURES: the present features' numbers, e.g. 8,10,12.
 *   GetDiskFreeSpaceEx        WIN32_DRIVE_C (for drive C:, and so on): the folder whose file
 *                             system stands for the drive; its figures come from statvfs.
 *   NetGetJoinInformation     WIN32_JOIN_NAME and WIN32_JOIN_STATUS (0 unknown, 1 unjoined,
 *                             2 workgroup, 3 domain; unset: the call fails).
 *   GetTickCount64            WIN32_TICK_COUNT (milliseconds since the start; unset: the time
 *                             since this machine booted).
 */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>
#include <time.h>

typedef struct {
    int32_t dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    char szCSDVersion[128];
    uint16_t wServicePackMajor, wServicePackMinor, wSuiteMask;
    uint8_t wProductType, wReserved;
} OSVERSIONINFOEX;

#define VER_PLATFORM_WIN32_NT 2
#define ERROR_NOT_SUPPORTED 50

static const char *variable(const char *name, const char *fallback)
{
    const char *value = getenv(name);
    return value ? value : fallback;
}

int GetVersionEx(OSVERSIONINFOEX *info)
{
    const char *version = getenv("WIN32_OS_VERSION");
    unsigned major = 0, minor = 0;
    if (version == NULL || info->dwOSVersionInfoSize < (int32_t)offsetof(OSVERSIONINFOEX, wServicePackMajor))
        return 0;
    sscanf(version, "%u.%u", &major, &minor);
    info->dwMajorVersion = major;
    info->dwMinorVersion = minor;
    info->dwBuildNumber = atoi(variable("WIN32_OS_BUILD", "0"));
    info->dwPlatformId = VER_PLATFORM_WIN32_NT;
    snprintf(info->szCSDVersion, sizeof info->szCSDVersion, "%s", variable("WIN32_CSD_VERSION", ""));
    if (info->dwOSVersionInfoSize >= (int32_t)sizeof(OSVERSIONINFOEX)) {
        major = minor = 0;
        sscanf(variable("WIN32_SERVICE_PACK", "0.0"), "%u.%u", &major, &minor);
        info->wServicePackMajor = major;
        info->wServicePackMinor = minor;
        info->wSuiteMask = strtoul(variable("WIN32_SUITE_MASK", "0"), NULL, 0);
        info->wProductType = atoi(variable("WIN32_PRODUCT_TYPE", "0"));
        info->wReserved = 0;
    }
    return 1;
}

int IsProcessorFeaturePresent(int feature)
{
    char features[256];
    snprintf(features, sizeof features, "%s", variable("WIN32_PROCESSOR_FEATURES", ""));
    for (char *item = strtok(features, ", "); item != NULL; item = strtok(NULL, ", "))
        if (atoi(item) == feature)
            return 1;
    return 0;
}

int GetDiskFreeSpaceEx(const char *directory, uint64_t *freeBytesAvailable, uint64_t *totalBytes, uint64_t *totalFreeBytes)
{
    char name[] = "WIN32_DRIVE_?";
    const char *folder;
    struct statvfs fs;
    if (directory == NULL || directory[0] == '\0')
        return 0;
    name[sizeof name - 2] = directory[0];
    folder = getenv(name);
    if (folder == NULL || statvfs(folder, &fs) != 0)
        return 0;
    *freeBytesAvailable = (uint64_t)fs.f_bavail * fs.f_frsize;
    *totalBytes = (uint64_t)fs.f_blocks * fs.f_frsize;
    *totalFreeBytes = (uint64_t)fs.f_bfree * fs.f_frsize;
    return 1;
}

/* The name is an 8-bit string, as Mono's Marshal.PtrToStringAuto reads it off Windows. */
int NetGetJoinInformation(const void *server, char **nameBuffer, int *status)
{
    const char *joined = getenv("WIN32_JOIN_STATUS");
    (void)server;
    *nameBuffer = NULL;
    *status = 0;
    if (joined == NULL)
        return ERROR_NOT_SUPPORTED;
    *nameBuffer = strdup(variable("WIN32_JOIN_NAME", ""));
    *status = atoi(joined);
    return 0;
}

uint64_t GetTickCount64(void)
{
    const char *ticks = getenv("WIN32_TICK_COUNT");
    struct timespec now;
    if (ticks != NULL)
        return strtoull(ticks, NULL, 10);
    clock_gettime(CLOCK_BOOTTIME, &now);
    return (uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000;
}

int NetApiBufferFree(void *buffer)
{
    free(buffer);
    return 0;
}
