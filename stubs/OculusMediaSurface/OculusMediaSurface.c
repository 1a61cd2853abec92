/* Stand-in of the native video plug-in that MoviePlayer imports: every function does nothing and returns 0. */
void OVR_Media_Surface_Init(void) {}
void OVR_Media_Surface_SetEventBase(int eventBase) {}
void *OVR_Media_Surface_GetObject(void) { return 0; }
void *OVR_Media_Surface_GetNativeTexture(void) { return 0; }
void OVR_Media_Surface_SetTextureParms(int texWidth, int texHeight) {}
