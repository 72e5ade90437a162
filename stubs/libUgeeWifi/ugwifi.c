/* Stand-in for the Wi-Fi writing pads' SDK libUgeeWifi (a device library that is not served),
 * exporting the functions 006's WritePadInterop declares. ugWifiStartup(port) listens on
 * 127.0.0.1:port (stubs/padlink), where each line a connection sends is one pad's event:
 *   online MAC UID NAME MAXX MAXY PRESSURE   a pad connects (device callback)
 *   offline MAC                              it leaves (device callback)
 *   pen MAC X Y PRESSURE                     a pen sample (data callback, CIT_PEN)
 *   key MAC KEY                              a key (CIT_PK)
 *   answer MAC INDEX MASK                    an answer key: question INDEX, choice bits MASK (CIT_ANS_KEY)
 * What the program sends to the pads goes back as "MAC command args" lines ("*" for all pads).
 * The callbacks get the records laid out as 006 reads them. */
#include "../padlink/padlink.h"
#include <pthread.h>
#include <stddef.h>
#include <stdio.h>
#include <string.h>

enum { OK = 0, NOT_INIT = 2101, NETWORK_FAIL = 3001, MAX_PADS = 256 };
enum { CIT_PEN = 0, CIT_PK = 1, CIT_DEVNAME = 4, CIT_DEVBARCODE = 6, CIT_ANS_KEY = 8 };

/* A pad, as the device callback hands it (DevInfoModel.GetData reads it). */
typedef struct {
    int type;
    char mac[20], uid[20], name[20], number[20];
    char barcode[16];
    unsigned char connected, shakehand;
    short maxX, maxY, pressure;
} ug_client;
_Static_assert(offsetof(ug_client, connected) == 100 && offsetof(ug_client, maxX) == 102, "client layout");

/* One input from a pad, as the data callback hands it (WritePadManager.DataCallBack reads it). */
typedef struct {
    ug_client *client;
    int type;
    short x, y, pressure, reserved;
    int key;
} ug_data;

typedef int (*ug_callback)(void *);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static ug_callback dev_callback, data_callback;
static ug_client pads[MAX_PADS];
static int npads, tablet_type = -1, sleep_minutes, heart_seconds, max_clients;

static void copy_field(char *dst, size_t size, const char *src, size_t length)
{
    memset(dst, 0, size);
    memcpy(dst, src, strnlen(src, length < size ? length : size - 1));
}

/* The program passes macs as the bytes of the string with no terminator; a pad's mac ends there. */
static ug_client *find(const unsigned char *mac)
{
    for (int i = 0; mac && i < npads; i++)
        if (strncmp(pads[i].mac, (const char *)mac, strlen(pads[i].mac)) == 0)
            return &pads[i];
    return NULL;
}

/* A copy of the pad the program names, or 0 when it is not known. */
static int find_copy(const unsigned char *mac, ug_client *copy)
{
    pthread_mutex_lock(&lock);
    ug_client *pad = find(mac);
    if (pad)
        *copy = *pad;
    pthread_mutex_unlock(&lock);
    return pad != NULL;
}

/* Passes one command on to the pad the program names (all pads for a NULL mac). */
#define TELL(who, fmt, ...)                                                                 \
    do {                                                                                    \
        ug_client to_;                                                                      \
        const char *name_ = (who) == NULL ? "*" : find_copy((who), &to_) ? to_.mac : "?"; \
        padlink_tell("%s " fmt, name_, __VA_ARGS__);                                      \
    } while (0)

static int data_event(ug_client *pad, int type, int x, int y, int pressure, int key)
{
    ug_callback cb = data_callback;
    ug_data data = { pad, type, (short)x, (short)y, (short)pressure, 0, key };
    return cb ? cb(&data) : -1;
}

/* One event from a pad; input from a pad that is not connected is dropped. */
static void pad_line(char *line)
{
    char cmd[16], mac[20], uid[20], name[20];
    int a = 0, b = 0, c = 0;
    if (sscanf(line, "%15s %19s", cmd, mac) != 2)
        return;
    int online = strcmp(cmd, "online") == 0, offline = strcmp(cmd, "offline") == 0;
    pthread_mutex_lock(&lock);
    ug_client *pad = find((const unsigned char *)mac), copy;
    if (pad && strlen(pad->mac) != strlen(mac))
        pad = NULL;
    if (online && sscanf(line, "%*s %*s %19s %19s %d %d %d", uid, name, &a, &b, &c) == 5) {
        if (!pad && npads < MAX_PADS)
            pad = &pads[npads++];
        if (pad) {
            memset(pad, 0, sizeof *pad);
            copy_field(pad->mac, sizeof pad->mac, mac, sizeof mac);
            copy_field(pad->uid, sizeof pad->uid, uid, sizeof uid);
            copy_field(pad->name, sizeof pad->name, name, sizeof name);
            pad->type = tablet_type;
            pad->connected = pad->shakehand = 1;
            pad->maxX = (short)a, pad->maxY = (short)b, pad->pressure = (short)c;
        }
    } else if (pad && offline)
        pad->connected = pad->shakehand = 0;
    if (pad)
        copy = *pad;
    pthread_mutex_unlock(&lock);
    if (!pad || (!copy.connected && !offline))
        return;
    ug_callback cb = dev_callback;
    if (online || offline) {
        if (cb)
            cb(&copy);
    } else if (strcmp(cmd, "pen") == 0 && sscanf(line, "%*s %*s %d %d %d", &a, &b, &c) == 3)
        data_event(&copy, CIT_PEN, a, b, c, 0);
    else if (strcmp(cmd, "key") == 0 && sscanf(line, "%*s %*s %i", &a) == 1)
        data_event(&copy, CIT_PK, 0, 0, 0, a);
    else if (strcmp(cmd, "answer") == 0 && sscanf(line, "%*s %*s %d %i", &a, &b) == 2)
        data_event(&copy, CIT_ANS_KEY, 0, 0, 0, ((a & 0xFF) << 16) | (b & 0xFF));
}

int ugWifiInit(int type)
{
    tablet_type = type;
    return OK;
}

int ugWifiClean(void)
{
    pthread_mutex_lock(&lock);
    npads = 0;
    pthread_mutex_unlock(&lock);
    return OK;
}

int ugWifiStartup(int port)
{
    if (tablet_type < 0)
        return NOT_INIT;
    return padlink_start(port, pad_line) == 0 ? OK : NETWORK_FAIL;
}

int ugWifiShutdown(void)
{
    if (!padlink_running())
        return NOT_INIT;
    padlink_stop();
    return OK;
}

int ugWifiRegisterDevCallback(ug_callback callback)
{
    dev_callback = callback;
    return OK;
}

int ugWifiRegisterDataCallback(ug_callback callback)
{
    data_callback = callback;
    return OK;
}

static int started(void)
{
    return padlink_running() ? OK : NOT_INIT;
}

int ugWifiSendCommand(const unsigned char *cmd, int length, void *client)
{
    char hex[512] = "";
    for (int i = 0; i < length && i < 255; i++)
        sprintf(hex + 2 * i, "%02x", cmd[i]);
    TELL(client ? (const unsigned char *)((ug_client *)client)->mac : NULL, "command %s", hex);
    return started();
}

int ugWifiSetSleepTimeout(int minutes)
{
    sleep_minutes = minutes;
    return OK;
}

int ugWifiSetMaxClient(int count)
{
    max_clients = count;
    return OK;
}

int ugWifiSetHeartInterval(int seconds)
{
    heart_seconds = seconds;
    return OK;
}

int ugWifiSendStudentInfo(const unsigned char *uid, const unsigned char *name, int noLow, int noHigh, int length)
{
    (void)uid;
    padlink_tell("* student %d %d %.*s", noLow, noHigh, length, (const char *)name);
    return started();
}

int ugWifiSendSchoolInfo(const unsigned char *uid, const unsigned char *name, int length)
{
    (void)uid;
    padlink_tell("* school %.*s", length, (const char *)name);
    return started();
}

int ugWifiServerConfig(const unsigned char *ip, int length, unsigned short port)
{
    padlink_tell("* server %.*s %u", length, (const char *)ip, port);
    return started();
}

int ugWifiNetWorkConfig(const unsigned char *ssid, const unsigned char *password, int ssidLength, int passwordLength)
{
    (void)password, (void)passwordLength;
    padlink_tell("* network %.*s", ssidLength, (const char *)ssid);
    return started();
}

/* Names a pad; with no length the name ends at a zero byte or after 19 bytes. */
int ugWifiSetDevInfo(const unsigned char *mac, const unsigned char *name, int length)
{
    char text[20];
    copy_field(text, sizeof text, (const char *)name, length > 0 ? (size_t)length : sizeof text);
    pthread_mutex_lock(&lock);
    ug_client *pad = find(mac);
    if (pad)
        copy_field(pad->name, sizeof pad->name, text, sizeof text);
    pthread_mutex_unlock(&lock);
    if (!pad)
        return NOT_INIT;
    TELL(mac, "name %s", text);
    return OK;
}

/* The pad answers with its name, or its barcode, through the data callback. */
static int ask(const unsigned char *mac, int type)
{
    ug_client copy;
    return find_copy(mac, &copy) ? (data_event(&copy, type, 0, 0, 0, 0), OK) : NOT_INIT;
}

int ugWifiGetDevName(const unsigned char *mac)
{
    return ask(mac, CIT_DEVNAME);
}

int ugWifiGetBarcode(const unsigned char *mac)
{
    return ask(mac, CIT_DEVBARCODE);
}

int ugWifiSetTabletMode(int mode, const unsigned char *mac)
{
    TELL(mac, "mode %d", mode);
    return started();
}

int ugWifiSetAnsType(int type, int index, const unsigned char *mac)
{
    TELL(mac, "anstype %d %d", type, index);
    return started();
}

int ugWifiSetAnsStatus(int state, const unsigned char *mac)
{
    TELL(mac, "ansstatus %d", state);
    return started();
}

int ugWifiSetAnsResponse(const unsigned char *mac, int type)
{
    TELL(mac, "response %d", type);
    return started();
}

int ugWifiSetDisplayInfos(const unsigned char *info, int length, const unsigned char *mac)
{
    TELL(mac, "display %.*s", (int)strnlen((const char *)info, length > 0 ? (size_t)length : 0), (const char *)info);
    return started();
}

int ugWifiSingleAnswer(int type, int index, const unsigned char *mac)
{
    TELL(mac, "single %d %d", type, index);
    return started();
}

/* The questions go as INDEX:TYPE pairs. */
int ugWifiMultiAnswer(const int *types, const int *indexes, int count, const unsigned char *mac)
{
    char list[1024] = "";
    size_t n = 0;
    for (int i = 0; i < count && n < sizeof list - 32; i++)
        n += snprintf(list + n, sizeof list - n, "%s%d:%d", i ? "," : "", indexes[i], types[i]);
    TELL(mac, "multi %s", list);
    return started();
}

int ugWifiCommonAnswerState(int state, const unsigned char *mac)
{
    TELL(mac, "common %d", state);
    return started();
}
