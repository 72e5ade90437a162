/* Stand-in for the multi-screen aid application (the group-teaching big-screen program), a host
 * program. MultiScreenManager starts it from the path in the registry value
 * HKLM\SOFTWARE\K12\GroupTeachingPath (under Mono, Mono's registry) and ends it by its process
 * name; this stand-in only runs until then. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
