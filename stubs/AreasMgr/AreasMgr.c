/* Stand-in for the native areas manager AreasMgr.dll of the scan application, which is not in this
   suite. SAInit hands it the "AreasManager" configuration node; SAConfigure opens its dialog for
   the areas of the selected page. The native recognition areas and their dialog are not rebuilt:
   SAInit keeps nothing, SAConfigure changes nothing and reports that (0). */
void SAInit(void *configNode)
{
}

int SAConfigure(void *parent, void *stock, int selDoc, int selPage)
{
	return 0;
}
