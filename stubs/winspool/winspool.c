/*
 * Stand-in for the Windows print spooler's Local Port monitor (winspool.drv): OpenPrinter on
 * ",XcvMonitor Local Port", ClosePrinter, and XcvData with "AddPort" or "DeletePort". It keeps
 * this process's ports and reports through pdwStatus: 0 on success, ERROR_ALREADY_EXISTS when an
 * added port exists, ERROR_UNKNOWN_PORT when a deleted port does not.
 * Built with: cc -shared -fPIC -o libwinspool.drv.so winspool.c
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_ALREADY_EXISTS 183
#define ERROR_UNKNOWN_PORT 1796

typedef int BOOL;

static const char MONITOR_NAME[] = ",XcvMonitor Local Port";
static int monitor_handle;
static pthread_mutex_t ports_lock = PTHREAD_MUTEX_INITIALIZER;
static uint16_t **ports;
static size_t port_count;

/* Compares a UTF-16 string with an ASCII one. */
static int utf16_equals_ascii(const uint16_t *text, const char *ascii)
{
    while (*ascii && *text == (uint16_t)(unsigned char)*ascii) {
        text++;
        ascii++;
    }
    return *text == 0 && *ascii == 0;
}

static size_t utf16_length(const uint16_t *text, size_t max)
{
    size_t length = 0;
    while (length < max && text[length] != 0)
        length++;
    return length;
}

static int utf16_equals(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) {
        a++;
        b++;
    }
    return *a == *b;
}

static long find_port(const uint16_t *name)
{
    for (size_t i = 0; i < port_count; i++)
        if (utf16_equals(ports[i], name))
            return (long)i;
    return -1;
}

BOOL OpenPrinter(const char *printerName, void **phPrinter, void *printerDefaults)
{
    (void)printerDefaults;
    if (printerName == NULL || strcmp(printerName, MONITOR_NAME) != 0) {
        *phPrinter = NULL;
        return 0;
    }
    *phPrinter = &monitor_handle;
    return 1;
}

BOOL ClosePrinter(void *hPrinter)
{
    return hPrinter == &monitor_handle;
}

BOOL XcvData(void *hXcv, const uint16_t *pszDataName, const uint8_t *pInputData, uint32_t cbInputData,
             void **pOutputData, uint32_t cbOutputData, uint32_t *pcbOutputNeeded, uint32_t *pdwStatus)
{
    (void)cbOutputData;
    *pOutputData = NULL;
    *pcbOutputNeeded = 0;
    if (hXcv != &monitor_handle) {
        *pdwStatus = ERROR_INVALID_HANDLE;
        return 0;
    }

    /* The port name is a NUL-terminated UTF-16 string of at most cbInputData bytes. */
    size_t length = pInputData == NULL ? 0 : utf16_length((const uint16_t *)pInputData, cbInputData / 2);
    uint16_t *name = calloc(length + 1, sizeof(uint16_t));
    if (name == NULL) {
        *pdwStatus = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (length > 0)
        memcpy(name, pInputData, length * sizeof(uint16_t));

    pthread_mutex_lock(&ports_lock);
    long index = find_port(name);
    if (utf16_equals_ascii(pszDataName, "AddPort")) {
        if (index >= 0) {
            *pdwStatus = ERROR_ALREADY_EXISTS;
            free(name);
        } else {
            uint16_t **grown = realloc(ports, (port_count + 1) * sizeof(uint16_t *));
            if (grown == NULL) {
                *pdwStatus = ERROR_INVALID_PARAMETER;
                free(name);
            } else {
                ports = grown;
                ports[port_count++] = name;
                *pdwStatus = ERROR_SUCCESS;
            }
        }
    } else if (utf16_equals_ascii(pszDataName, "DeletePort")) {
        if (index < 0) {
            *pdwStatus = ERROR_UNKNOWN_PORT;
        } else {
            free(ports[index]);
            ports[index] = ports[--port_count];
            *pdwStatus = ERROR_SUCCESS;
        }
        free(name);
    } else {
        *pdwStatus = ERROR_INVALID_PARAMETER;
        free(name);
    }
    pthread_mutex_unlock(&ports_lock);
    return 1;
}
