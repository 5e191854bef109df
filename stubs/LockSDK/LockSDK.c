/*
 * Stand-in for the Kamsec door-lock encoder library CustomLibraries\LockSDK.dll (a device that can't
 * be had here), written from the callers in KamsecDeviceInterface.cs. It exports the nine functions
 * the program imports (cdecl, ANSI strings) and keeps in memory the card it was last asked to write:
 * serial, room, check-in and check-out. Every call returns 1 on success; a read, cancel or lost card
 * with no written guest card returns 0. Output buffers are StringBuilders of capacity 16 (the card
 * serial of a new card, the system serial and card code) or 100, so no output is longer than that.
 * build.sh compiles it with gcc into libLockSDK.so; a dllmap beside the DeviceInterfaces dll maps it.
 */
#include <stdio.h>
#include <string.h>

#define SHORT_OUT 16
#define LONG_OUT 100

static int lockType;
static int openPort;
static int serialCounter;
static int hasCard;
static char cardSerial[SHORT_OUT];
static char cardRoom[LONG_OUT];
static char cardCheckin[LONG_OUT];
static char cardCheckout[LONG_OUT];
static char systemCode[LONG_OUT];
static char systemSerial[SHORT_OUT];
static char systemCardCode[SHORT_OUT];

/* Copies at most size - 1 characters and always ends the copy. */
static void copy(char *target, const char *source, size_t size)
{
    if (target == NULL)
        return;
    snprintf(target, size, "%s", source == NULL ? "" : source);
}

/* A new card serial, as the encoder reads it from a fresh card. */
static void nextSerial(char *target)
{
    snprintf(target, SHORT_OUT, "%08X", 0x4B000000 + ++serialCounter);
}

int TP_Configuration(int iLockType)
{
    if (iLockType <= 0)
        return 0;
    lockType = iLockType;
    return 1;
}

int TP_MakeGuestCard(char *cardSnr, const char *roomNo, const char *checkinTime, const char *checkoutTime, int iFlags)
{
    if (lockType == 0 || roomNo == NULL || roomNo[0] == '\0')
        return 0;
    nextSerial(cardSerial);
    copy(cardRoom, roomNo, LONG_OUT);
    copy(cardCheckin, checkinTime, LONG_OUT);
    copy(cardCheckout, checkoutTime, LONG_OUT);
    hasCard = 1;
    copy(cardSnr, cardSerial, SHORT_OUT);
    return 1;
}

int TP_CancelCard(char *cardSnr)
{
    if (!hasCard)
        return 0;
    hasCard = 0;
    copy(cardSnr, cardSerial, LONG_OUT);
    return 1;
}

int TP_ReadGuestCard(char *cardSnr, char *roomNo, char *checkinTime, char *checkoutTime)
{
    if (!hasCard)
        return 0;
    copy(cardSnr, cardSerial, LONG_OUT);
    copy(roomNo, cardRoom, LONG_OUT);
    copy(checkinTime, cardCheckin, LONG_OUT);
    copy(checkoutTime, cardCheckout, LONG_OUT);
    return 1;
}

/* Writes a lost card over the guest card: it names the lost card's serial and room for the locks. */
int LS_MakeLostCard(char *cardSnr, char *lostRom, int iReplaceNo)
{
    if (!hasCard)
        return 0;
    hasCard = 0;
    copy(cardSnr, cardSerial, LONG_OUT);
    copy(lostRom, cardRoom, LONG_OUT);
    return 1;
}

int LS_OpenPort(int port)
{
    if (port <= 0)
        return 0;
    openPort = port;
    return 1;
}

int LS_ClosePort(int port)
{
    if (port != openPort)
        return 0;
    openPort = 0;
    return 1;
}

/* Reads the system serial and card code from the authorization card of an initialized system. */
int LS_ReadSystemPas(const char *fctCode, char *sn, char *cardCode)
{
    if (openPort == 0 || systemCardCode[0] == '\0' || fctCode == NULL || strcmp(fctCode, systemCode) != 0)
        return 0;
    copy(sn, systemSerial, SHORT_OUT);
    copy(cardCode, systemCardCode, SHORT_OUT);
    return 1;
}

/* Writes the authorization card of the system with the factory code and serial (a new serial when none is given). */
int LS_SystemInitialization(const char *fctCode, const char *sn)
{
    if (openPort == 0 || fctCode == NULL || fctCode[0] == '\0')
        return 0;
    copy(systemCode, fctCode, LONG_OUT);
    if (sn == NULL || sn[0] == '\0')
        nextSerial(systemSerial);
    else
        copy(systemSerial, sn, SHORT_OUT);
    nextSerial(systemCardCode);
    return 1;
}
