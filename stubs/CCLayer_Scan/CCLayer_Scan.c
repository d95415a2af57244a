/* Stand-in for the native logging layers CCLayer_Scan.dll (ANSI) and CCLayerU_Scan.dll (Unicode)
   of the scan client, which are not in this suite; built once under each name. The processing
   script switches their logging to silent; these layers log nothing, so there is nothing to switch. */
void SetLogSilentModeA(int silentMode)
{
}

void SetLogSilentModeW(int silentMode)
{
}
