/* Stand-in for BingSvc.exe, the per-user background program that BingService copies into
 * LocalApplicationData\Microsoft\BingSvc and starts. The real program can't be had here:
 * this one starts and exits. It is a native program, which Mono starts from the copy's
 * Windows-style path as it stands. */
int main(void)
{
    return 0;
}
