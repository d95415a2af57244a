/* Stand-in for the native configuration library IXConfig_Scan.dll of the scan client, which is
   not in this suite. ConfigImporter calls DisableBlocking before it creates its named mutexes;
   here there is no mutex blocking to turn off, so the call reports success (non-zero). */
int DisableBlocking(int nMagicId)
{
	return 1;
}
