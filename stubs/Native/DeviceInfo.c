/*
 * Stand-in of the DeviceInfo library: reports the COM number of the remote controller's serial
 * port. There is none (-1) unless the environment variable DEVICEINFO_SERIAL_PORT names one.
 */
#include <stdlib.h>

int GetBrirerelSerialPort(void)
{
    const char *port = getenv("DEVICEINFO_SERIAL_PORT");
    if (port == NULL || *port == '\0')
    {
        return -1;
    }
    return atoi(port);
}
