/*
 * Stand-in for the SSD layer SanMiddle.dll (with its engine.dll) and the drives behind it, so that
 * BelleTia runs off Windows; it is not the real layer. Built with gcc as libSanMiddle.so, it exports
 * every function that NativeMethods declares. The drives come from the text file that the
 * environment variable SANMIDDLE_DRIVES names, one drive a line:
 *     type;drive number;port;capacity in bytes;model;serial;firmware revision
 * and a line "wll=1" sets the write filter flag. A firmware image is a text file holding
 * IMAGE_MAGIC and the revision that it brings; flashing one stores that revision in the file.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_DRIVES 16
#define IMAGE_MAGIC "SANMIDDLE-STANDIN-IMAGE"

typedef struct {
    char Model_Name[41];
    char Serial_Num[21];
    char FW_Rev[9];
    unsigned long long Capacity;
} id_info;

typedef struct {
    int devType;
    int driveNum;
    char port[16];
    id_info idInfo;
} device_list;

typedef void (*progress_callback)(int result, int percent);

static device_list drives[MAX_DRIVES];
static int drive_count;
static int wll_flag;
static int selected = -1;

static void save_drives(void)
{
    int i;
    FILE *f = fopen(getenv("SANMIDDLE_DRIVES"), "w");
    if (!f)
        return;
    for (i = 0; i < drive_count; i++)
        fprintf(f, "%d;%d;%s;%llu;%s;%s;%s\n", drives[i].devType, drives[i].driveNum, drives[i].port,
                drives[i].idInfo.Capacity, drives[i].idInfo.Model_Name, drives[i].idInfo.Serial_Num,
                drives[i].idInfo.FW_Rev);
    if (wll_flag)
        fputs("wll=1\n", f);
    fclose(f);
}

int DeviceScan(void)
{
    char line[256];
    const char *name = getenv("SANMIDDLE_DRIVES");
    FILE *f = name ? fopen(name, "r") : NULL;

    drive_count = 0;
    wll_flag = 0;
    selected = -1;
    if (!f)
        return 0;
    while (drive_count < MAX_DRIVES && fgets(line, sizeof line, f)) {
        device_list *d = &drives[drive_count];
        line[strcspn(line, "\r\n")] = 0;
        memset(d, 0, sizeof *d);
        if (strcmp(line, "wll=1") == 0)
            wll_flag = 1;
        else if (sscanf(line, "%d;%d;%15[^;];%llu;%40[^;];%20[^;];%8[^;]", &d->devType, &d->driveNum, d->port,
                        &d->idInfo.Capacity, d->idInfo.Model_Name, d->idInfo.Serial_Num, d->idInfo.FW_Rev) == 7)
            drive_count++;
    }
    fclose(f);
    return drive_count;
}

device_list *GetDeviceInfo(int index)
{
    return (index >= 0 && index < drive_count) ? &drives[index] : NULL;
}

int SelectDevicebyDriveNum(int devType, int driveNum)
{
    int i;
    for (i = 0; i < drive_count; i++)
        if (drives[i].devType == devType && drives[i].driveNum == driveNum) {
            selected = i;
            return 0;
        }
    return -1;
}

void UnselectDevice(void) { selected = -1; }

int CheckWllLog(void) { return wll_flag; }

/* The drive reports its revision with each pair of characters swapped. */
int GetInternalFWVersion(char *version)
{
    int i;
    const char *rev;
    if (selected < 0)
        return 0;
    rev = drives[selected].idInfo.FW_Rev;
    for (i = 0; i + 1 < (int)strlen(rev); i += 2) {
        version[i] = rev[i + 1];
        version[i + 1] = rev[i];
    }
    version[i] = 0;
    return 1;
}

int UpdateFirmwareInWindows(const char *fwPath, progress_callback callback)
{
    char path[1024], magic[64] = "", revision[16] = "";
    int percent, valid;
    char *c;
    FILE *f;

    if (selected < 0)
        return 1;
    /* The caller joins Windows paths with a backslash. */
    snprintf(path, sizeof path, "%s", fwPath);
    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    f = fopen(path, "r");
    if (!f)
        return 2;
    valid = fscanf(f, "%63s %15s", magic, revision) == 2 && strcmp(magic, IMAGE_MAGIC) == 0 && strlen(revision) == 8;
    fclose(f);
    if (!valid)
        return 3;
    for (percent = 0; percent < 100; percent += 10)
        callback(4, percent);
    strcpy(drives[selected].idInfo.FW_Rev, revision);
    save_drives();
    callback(4, 100);
    return 0;
}

int OpenMiddelLayer(const char *installedPath, const char *serverURL, const char *company) { return 0; }
void CloseMiddelLayer(void) { selected = -1; }
void ShowDebugLog(unsigned char flag) { }
int GetSystemInformation(void *sysInfo) { return 0; }
int UpdateSmartXml(void) { return 0; }
int GetDiskInfo(void *diskInfo) { return 0; }
double GetLifePercentage(void) { return 0; }
int GetHealthStatus(void) { return 0; }
double GetTemperature(void) { return 0; }
int GetUSBDrives(void *usbDrives) { return 0; }
int FirmwareUpdateCheck(char *newVersion, char *releaseNote) { return 0; }
int DownloadFirmware(const char *destPath, progress_callback callback) { return 0; }
int CreateISOImage(const char *isoFile, const char *fwPath) { return 0; }
int CreateUSBBootFFU(int driveNumber, const char *fwPath) { return 0; }
int UpdateFirmwareMediaLess(const char *fwPath, char *uuid) { return 0; }
int IsFFUSupport(int method) { return 0; }
int GenerateReport(const char *reportFile) { return 0; }
int GenerateMSINFOReport(const char *reportFile) { return 0; }
int IsSupportSecureErase(void) { return 0; }
int GetSecurityEraseStatus(void) { return 0; }
int SecureErase(int flag, const char *password, int isUserPassword) { return 0; }
int IsSupportSanitize(void) { return 0; }
int Sanitize(void) { return 0; }
int PSIDRevert(const char *psidLabel) { return 0; }
int CreateUSBBootSanitize(int driveNumber) { return 0; }
int CreateUSBBootSE(int driveNumber) { return 0; }
int CreateUSBBootPSID(int driveNumber) { return 0; }
int UpdateDeviceMapping(void) { return 0; }
int GetDeviceMappingInfo(const char *model, void *info) { return 0; }
int GetNewFeature(char *info) { return 0; }
int GetSMARTInfo(void *info) { return 0; }
int SmartSelfTest(int flag, progress_callback callback) { return 0; }
int IsSupportTCG(void) { return 0; }
int IsSupporteDrive(void) { return 0; }
int IsActivatedSecurityDrive(void) { return 0; }
int RemoveMediaLess(const char *uuid) { return 0; }
int OpenPerfMonitor(void) { return 0; }
void ClosePerfMonitor(void) { }
int GetPerfMonitorData(void *data) { return 0; }
int IsSystemDrive(void) { return 0; }
