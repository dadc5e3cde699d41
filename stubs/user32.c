/* Stand-in for Windows' user32.dll, so that the two programs run off Windows (see README).
 * Built into libuser32.so, which Mono finds for [DllImport("user32.dll")] on LD_LIBRARY_PATH.
 * It holds the three functions they call; each does nothing and returns success. */

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

int DestroyIcon(void *handle)
{
    return 1;
}
