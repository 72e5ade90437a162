/* Stand-in for the USB access point's SDK USBAPController (a device library that is not served),
 * exporting the functions 007's WritePadInterop declares. connectDevice() opens the "access point":
 * it listens on 127.0.0.1 at the port in the environment variable USBAP_PORT (6001 when unset;
 * stubs/padlink), where each line a connection sends is one pad's event:
 *   online MAC LENGTH WIDTH PRESSURE     a pad joins (BTA4 state callback); LENGTH, WIDTH and
 *                                        PRESSURE are its ranges, told by getA4DeviceInfo
 *   offline MAC                          it leaves (BTA4 state callback with state 0)
 *   pen MAC X Y PRESSURE                 a pen sample (pen data callback)
 *   button MAC VALUE SCREEN MODE         buttons (button callback)
 * A pad is let in only while routing runs and its mac is authorized (addAuthorizedMacAddr); one
 * that is not gets "MAC refused". What the program sends to the pads goes back as
 * "MAC command args" lines. MACs are 17 characters (AA-BB-CC-DD-EE-FF). */
#include "../padlink/padlink.h"
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { MAC = 17, MAX_PADS = 256 };

typedef void (*state_callback)(const char *mac, int state, int rssi);
typedef void (*values_callback)(const char *mac, int a, int b, int c);
typedef void (*break_callback)(void);
typedef void (*detect_callback)(const char *detail, int code);

typedef struct {
    char mac[MAC + 1];
    int online, length, width, pressure;
} pad;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static state_callback bta4_state, online_state;
static values_callback pen_data, button, data_range;
static break_callback break_connected;
static detect_callback ap_detection;
static char authorized[MAX_PADS][MAC + 1];
static pad pads[MAX_PADS];
static int nauthorized, npads, routing;

/* The program passes a mac as the first byte of its characters, not always with a terminator. */
static void read_mac(char *dst, const unsigned char *src)
{
    memcpy(dst, src, MAC);
    dst[MAC] = 0;
    dst[strnlen(dst, MAC)] = 0;
}

static int is_authorized(const char *mac)
{
    for (int i = 0; i < nauthorized; i++)
        if (strcmp(authorized[i], mac) == 0)
            return 1;
    return 0;
}

static pad *find(const char *mac)
{
    for (int i = 0; i < npads; i++)
        if (strcmp(pads[i].mac, mac) == 0)
            return &pads[i];
    return NULL;
}

static void pad_line(char *line)
{
    char cmd[16], mac[MAC + 1];
    int a = 0, b = 0, c = 0;
    if (sscanf(line, "%15s %17s", cmd, mac) != 2)
        return;
    int online = strcmp(cmd, "online") == 0, offline = strcmp(cmd, "offline") == 0;
    pthread_mutex_lock(&lock);
    int let_in = routing && is_authorized(mac);
    pad *p = find(mac);
    if (let_in && online && sscanf(line, "%*s %*s %d %d %d", &a, &b, &c) == 3) {
        if (!p && npads < MAX_PADS)
            p = &pads[npads++];
        if (p) {
            strcpy(p->mac, mac);
            p->online = 1, p->length = a, p->width = b, p->pressure = c;
        }
    } else if (p && offline)
        p->online = 0;
    let_in = let_in && p && (p->online || offline);
    pthread_mutex_unlock(&lock);
    if (!let_in) {
        padlink_tell("%s refused", mac);
        return;
    }
    if (online || offline) {
        if (bta4_state)
            bta4_state(mac, online, 0);
    } else if (strcmp(cmd, "pen") == 0 && sscanf(line, "%*s %*s %d %d %d", &a, &b, &c) == 3) {
        if (pen_data)
            pen_data(mac, a, b, c);
    } else if (strcmp(cmd, "button") == 0 && sscanf(line, "%*s %*s %i %d %d", &a, &b, &c) == 3) {
        if (button)
            button(mac, a, b, c);
    }
}

void SetCallBackForBTA4State(state_callback callback) { bta4_state = callback; }
void SetCallBackForPenData(values_callback callback) { pen_data = callback; }
void SetCallBackForButtonV3(values_callback callback) { button = callback; }
void SetCallBackForOnlineDeviceState(state_callback callback) { online_state = callback; }
void SetCallBackForDataRange(values_callback callback) { data_range = callback; }
void SetCallBackForBreakConnected(break_callback callback) { break_connected = callback; }
void SetCallBackForAPDetection(detect_callback callback) { ap_detection = callback; }

/* The results are positive for success. */
int connectDevice(void)
{
    const char *port = getenv("USBAP_PORT");
    int ok = padlink_start(port ? atoi(port) : 6001, pad_line) == 0;
    if (ap_detection)
        ap_detection(ok ? "access point connected" : "no access point", ok ? 0 : -1);
    return ok;
}

int disconnectDevice(void)
{
    if (!padlink_running())
        return 0;
    padlink_stop();
    pthread_mutex_lock(&lock);
    npads = routing = 0;
    pthread_mutex_unlock(&lock);
    if (break_connected)
        break_connected();
    return 1;
}

int startRouting(void)
{
    routing = 1;
    return 1;
}

/* Stopping the routing lets every pad go. */
int stopRouting(void)
{
    pthread_mutex_lock(&lock);
    routing = npads = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}

int addAuthorizedMacAddr(const unsigned char *macAddr)
{
    char mac[MAC + 1];
    read_mac(mac, macAddr);
    pthread_mutex_lock(&lock);
    int ok = is_authorized(mac) || nauthorized < MAX_PADS;
    if (!is_authorized(mac) && ok)
        strcpy(authorized[nauthorized++], mac);
    pthread_mutex_unlock(&lock);
    return ok;
}

int deleteAuthorizedMacAddr(const unsigned char *macAddr)
{
    char mac[MAC + 1];
    int found = 0;
    read_mac(mac, macAddr);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nauthorized; i++)
        if (strcmp(authorized[i], mac) == 0) {
            strcpy(authorized[i], authorized[--nauthorized]);
            found = 1;
            break;
        }
    pthread_mutex_unlock(&lock);
    return found;
}

int turnonMultiChoiceV3(const unsigned char *macAddr, int *screenNum, int *mode, int *value)
{
    char mac[MAC + 1];
    read_mac(mac, macAddr);
    padlink_tell("%s question %d %d %d", mac, *screenNum, *mode, *value);
    return padlink_running();
}

int setMonitorNumV2(const unsigned char *macAddr, int *value)
{
    char mac[MAC + 1];
    read_mac(mac, macAddr);
    padlink_tell("%s monitor %d", mac, *value);
    return padlink_running();
}

int turnoffMultiChoiceV3(const unsigned char *macAddr)
{
    char mac[MAC + 1];
    read_mac(mac, macAddr);
    padlink_tell("%s end", mac);
    return padlink_running();
}

/* Each pad that is in reports itself through the online-state callback; gives their count. */
int getOnlineDeviceState(void)
{
    pad copy[MAX_PADS];
    int n = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < npads; i++)
        if (pads[i].online)
            copy[n++] = pads[i];
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n && online_state; i++)
        online_state(copy[i].mac, 1, 0);
    return n;
}

/* The pad tells its ranges through the data-range callback. */
int getA4DeviceInfo(const unsigned char *macAddr)
{
    char mac[MAC + 1];
    read_mac(mac, macAddr);
    pthread_mutex_lock(&lock);
    pad *p = find(mac), copy;
    int ok = p && p->online;
    if (ok)
        copy = *p;
    pthread_mutex_unlock(&lock);
    if (ok && data_range)
        data_range(mac, copy.length, copy.width, copy.pressure);
    return ok;
}
