/* Part of the writing pads' device stand-ins: the loopback link that plays the pads (padlink.h). */
#include "padlink.h"
#include <arpa/inet.h>
#include <netinet/in.h>
#include <poll.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

enum { MAX_PEERS = 16, LINE = 4096 };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int listener = -1, peers[MAX_PEERS], npeers;
static char pending[MAX_PEERS][LINE];
static size_t used[MAX_PEERS];
static volatile int running;
static pthread_t thread;
static void (*handler)(char *line);

static void drop(int i)
{
    close(peers[i]);
    npeers--;
    peers[i] = peers[npeers];
    memcpy(pending[i], pending[npeers], used[npeers]);
    used[i] = used[npeers];
}

static void *serve(void *arg)
{
    (void)arg;
    while (running) {
        struct pollfd fds[MAX_PEERS + 1];
        int n = 0;
        fds[n++] = (struct pollfd){ listener, POLLIN, 0 };
        pthread_mutex_lock(&lock);
        for (int i = 0; i < npeers; i++)
            fds[n++] = (struct pollfd){ peers[i], POLLIN, 0 };
        pthread_mutex_unlock(&lock);
        if (poll(fds, n, 100) <= 0)
            continue;
        for (int f = 1; f < n; f++) {
            if (!fds[f].revents)
                continue;
            int i = f - 1;
            ssize_t got = recv(fds[f].fd, pending[i] + used[i], LINE - 1 - used[i], 0);
            if (got <= 0) {
                pthread_mutex_lock(&lock);
                drop(i);
                pthread_mutex_unlock(&lock);
                break;
            }
            used[i] += got;
            pending[i][used[i]] = 0;
            char *start = pending[i], *end;
            while ((end = strchr(start, '\n')) != NULL) {
                *end = 0;
                if (end > start && end[-1] == '\r')
                    end[-1] = 0;
                handler(start);
                start = end + 1;
            }
            used[i] -= start - pending[i];
            memmove(pending[i], start, used[i]);
            if (used[i] == LINE - 1)
                used[i] = 0;
        }
        if (fds[0].revents & POLLIN) {
            int peer = accept(listener, NULL, NULL);
            pthread_mutex_lock(&lock);
            if (peer >= 0 && npeers < MAX_PEERS) {
                used[npeers] = 0;
                peers[npeers++] = peer;
            } else if (peer >= 0)
                close(peer);
            pthread_mutex_unlock(&lock);
        }
    }
    return NULL;
}

int padlink_start(int port, void (*on_line)(char *line))
{
    if (running)
        return 0;
    struct sockaddr_in addr = { .sin_family = AF_INET, .sin_port = htons((unsigned short)port) };
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    int one = 1;
    listener = socket(AF_INET, SOCK_STREAM, 0);
    if (listener < 0)
        return -1;
    setsockopt(listener, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (bind(listener, (struct sockaddr *)&addr, sizeof addr) != 0 || listen(listener, 8) != 0) {
        close(listener);
        listener = -1;
        return -1;
    }
    handler = on_line;
    running = 1;
    pthread_create(&thread, NULL, serve, NULL);
    return 0;
}

void padlink_stop(void)
{
    if (!running)
        return;
    running = 0;
    if (!pthread_equal(thread, pthread_self()))
        pthread_join(thread, NULL);
    pthread_mutex_lock(&lock);
    while (npeers > 0)
        drop(0);
    close(listener);
    listener = -1;
    pthread_mutex_unlock(&lock);
}

int padlink_running(void)
{
    return running;
}

void padlink_tell(const char *fmt, ...)
{
    char line[LINE];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(line, sizeof line - 1, fmt, ap);
    va_end(ap);
    if (n < 0)
        return;
    if (n > (int)sizeof line - 2)
        n = sizeof line - 2;
    for (int i = 0; i < n; i++)
        if (line[i] == '\n' || line[i] == '\r')
            line[i] = ' ';
    line[n++] = '\n';
    pthread_mutex_lock(&lock);
    for (int i = 0; i < npeers; i++)
        send(peers[i], line, n, MSG_NOSIGNAL);
    pthread_mutex_unlock(&lock);
}
