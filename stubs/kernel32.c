/*
 * Stand-in for the two kernel32 functions that BelleTia calls, for Mono off Windows, where
 * App.config maps kernel32 onto this library (libkernel32.so). Mono finds libSanMiddle.so beside
 * the exe without a search folder, and unloads nothing by handle, so both only report success.
 */
int SetDllDirectory(const char *pathName) { return 1; }
int FreeLibrary(void *module) { return 1; }
