/*
 * A native host of RiderLib: calls the RiderLib_* entry points of the published
 * DradeNor.RiderLib.so. Run it from a folder that holds the data at LorneRo/Rider, the data
 * folder RiderLib takes when nobody sets FileSystem.AppDataRoot.
 */
#include <stdint.h>
#include <stdio.h>
#include <unistd.h>

typedef void (*RiderLibCallback)(int handle, const uint16_t *message);

/* One callback a RiderConnection event, in the order RiderConnection declares them. */
typedef struct
{
    RiderLibCallback GameConnected;
    RiderLibCallback GameDisconnected;
    RiderLibCallback GameFailure;
    RiderLibCallback PlatformConnected;
    RiderLibCallback PlatformDisconnected;
    RiderLibCallback PlatformFailure;
    RiderLibCallback MotionProfileFailure;
    RiderLibCallback PlatformMotionLimitsFailure;
} EventHandlers;

int RiderLib_Create(EventHandlers *handlers);
void RiderLib_Destroy(int handle);
int RiderLib_GetStatusGame(int handle);
int RiderLib_GetStatusPlatform(int handle);
int RiderLib_ConnectGame(int handle, const uint16_t *gameConfigDirectory);
int RiderLib_GetAvailablePlatforms(int handle, uint16_t *buffer, int capacity);
int RiderLib_GetDetectedPlatforms(int handle, uint16_t *buffer, int capacity);
int RiderLib_ConnectAnyPlatform(int handle);
void RiderLib_TerminateGame(int handle);
void RiderLib_TerminatePlatform(int handle);

/* Prints a UTF-16 string whose characters are all ASCII. */
static void print_utf16(const uint16_t *text)
{
    for (; *text; text++)
        putchar(*text < 128 ? (char)*text : '?');
}

static void print_event(const char *name, int handle, const uint16_t *message)
{
    printf("event %s, handle %d: ", name, handle);
    print_utf16(message);
    printf("\n");
    fflush(stdout);
}

#define HANDLER(name) \
    static void on_##name(int handle, const uint16_t *message) { print_event(#name, handle, message); }
HANDLER(GameConnected)
HANDLER(GameDisconnected)
HANDLER(GameFailure)
HANDLER(PlatformConnected)
HANDLER(PlatformDisconnected)
HANDLER(PlatformFailure)
HANDLER(MotionProfileFailure)
HANDLER(PlatformMotionLimitsFailure)

/* RiderLib keeps the table's address, so it lives as long as the program. */
static EventHandlers handlers = {
    on_GameConnected, on_GameDisconnected, on_GameFailure,
    on_PlatformConnected, on_PlatformDisconnected, on_PlatformFailure,
    on_MotionProfileFailure, on_PlatformMotionLimitsFailure,
};

static void print_platforms(const char *name, int (*list)(int, uint16_t *, int), int handle)
{
    uint16_t buffer[1024];
    int length = list(handle, buffer, 1024);
    printf("%s platforms: ", name);
    if (length <= 1024)
        print_utf16(buffer);
    printf("\n");
}

int main(void)
{
    int handle = RiderLib_Create(&handlers);
    printf("handle %d\n", handle);
    print_platforms("Available", RiderLib_GetAvailablePlatforms, handle);
    print_platforms("Detected", RiderLib_GetDetectedPlatforms, handle);
    printf("ConnectGame: %d\n", RiderLib_ConnectGame(handle, u"LorneRo/Rider/Games/Game1"));
    printf("ConnectAnyPlatform: %d\n", RiderLib_ConnectAnyPlatform(handle));
    fflush(stdout);

    sleep(1);
    printf("StatusGame: %d, StatusPlatform: %d\n", RiderLib_GetStatusGame(handle), RiderLib_GetStatusPlatform(handle));
    fflush(stdout);

    RiderLib_TerminateGame(handle);
    RiderLib_TerminatePlatform(handle);
    RiderLib_Destroy(handle);
    return 0;
}
