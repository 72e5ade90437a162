/* Stand-in for the Intel media SDK's screen encoder sample_encode_ts_udp.exe, a host program.
 * LivingManager runs it from the program's UDP folder as
 *   sample_encode_ts_udp.exe h264 ... -b KBITS ... -f FPS -g GOP -w W -h H -dstw DW -dsth DH -o "udp://..." ...
 * and ends it by its process name. Debian's ffmpeg does the work: it grabs the X display
 * ($DISPLAY), scales it to DW x DH, encodes H.264 (headers on every key frame, so a pad that
 * joins late can decode) and sends MPEG-TS to the -o address; ffmpeg is ended with this process. */
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/prctl.h>
#include <sys/wait.h>
#include <unistd.h>

static const char *arg(int argc, char **argv, const char *name, const char *fallback)
{
    for (int i = 1; i + 1 < argc; i++)
        if (strcmp(argv[i], name) == 0)
            return argv[i + 1];
    return fallback;
}

int main(int argc, char **argv)
{
    const char *out = arg(argc, argv, "-o", NULL);
    if (out == NULL) {
        fprintf(stderr, "sample_encode_ts_udp: no -o address\n");
        return 2;
    }
    const char *display = getenv("DISPLAY") ? getenv("DISPLAY") : ":0";
    char scale[64], rate[32];
    snprintf(scale, sizeof scale, "scale=%s:%s", arg(argc, argv, "-dstw", "1280"), arg(argc, argv, "-dsth", "720"));
    snprintf(rate, sizeof rate, "%sk", arg(argc, argv, "-b", "128"));
    pid_t child = fork();
    if (child == 0) {
        prctl(PR_SET_PDEATHSIG, SIGTERM);
        execlp("ffmpeg", "ffmpeg", "-nostdin", "-loglevel", "error", "-f", "x11grab",
               "-framerate", arg(argc, argv, "-f", "25"), "-i", display, "-vf", scale,
               "-c:v", "libx264", "-preset", "ultrafast", "-tune", "zerolatency", "-x264-params", "repeat-headers=1", "-b:v", rate,
               "-g", arg(argc, argv, "-g", "25"), "-f", "mpegts", out, (char *)NULL);
        perror("sample_encode_ts_udp: ffmpeg");
        _exit(127);
    }
    int status = 0;
    waitpid(child, &status, 0);
    return WIFEXITED(status) ? WEXITSTATUS(status) : 1;
}
