/*
 * Stand-in for kernel32.dll on Linux (Mono): the three Windows functions that DatabaseLibrary
 * imports. DatabaseLibrary.dll.config maps kernel32.dll to the libkernel32.so built from this
 * file (src/DatabaseLibrary.csproj runs gcc on it).
 *
 * GetTickCount and GetTickCount64 are real: milliseconds since the machine started.
 * SetSystemTime does not touch this shared machine's clock: it writes the time it was asked
 * to set to standard error and reports success.
 */
#include <stdint.h>
#include <stdio.h>
#include <time.h>

typedef struct {
    int16_t year, month, day_of_week, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

uint64_t GetTickCount64(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_BOOTTIME, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u;
}

uint32_t GetTickCount(void)
{
    return (uint32_t)GetTickCount64();
}

int SetSystemTime(const SYSTEMTIME *time)
{
    fprintf(stderr, "SetSystemTime: %04d-%02d-%02d %02d:%02d:%02d.%03d UTC\n",
            time->year, time->month, time->day, time->hour, time->minute, time->second,
            time->milliseconds);
    return 1;
}
