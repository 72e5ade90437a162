/* Part of the writing pads' device stand-ins (stubs/libUgeeWifi, stubs/USBAPController): the pads
 * are played over 127.0.0.1 by whoever connects (a test, or a person trying the program), one text
 * line an event; what the program sends to the pads goes back to every connection as a line. */
#ifndef PADLINK_H
#define PADLINK_H
#pragma GCC visibility push(hidden)

/* Listens on 127.0.0.1:port and hands each line received to on_line, on the link's own thread.
 * Returns 0, or -1 when the port cannot be had. */
int padlink_start(int port, void (*on_line)(char *line));
/* Stops listening and closes the connections. */
void padlink_stop(void);
int padlink_running(void);
/* Sends one line (a newline is added; newlines inside become spaces) to every connection. */
void padlink_tell(const char *fmt, ...) __attribute__((format(printf, 1, 2)));

#pragma GCC visibility pop
#endif
